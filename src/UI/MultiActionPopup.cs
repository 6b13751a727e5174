using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.PopupComponents;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Popup whose view has one tab per MultiActionTab. A tab shows its action buttons, then the
    /// choices of Items when IsChoicesVisible is set; picking a choice runs the tab's
    /// OnSelectChoiceAction, or selects the choice when the tab has none.
    /// </summary>
    public class MultiActionPopup : Popup
    {
        public MultiActionTab[] MultiActionTabs { get; set; }

        private MultiActionPopupComponent _view;
        private readonly List<MultiActionPopupTabComponent> _tabs = new List<MultiActionPopupTabComponent>();
        private MultiActionTab _currentTab;

        /// <summary>
        /// Keeps selectedKey selected without raising SelectedValueChanged, and rebuilds the open
        /// tab so its choices match Items.
        /// </summary>
        public void Reload(string selectedKey)
        {
            SetSelectedKey(selectedKey, false);
            if (_popupView != null)
            {
                ShowTab(_currentTab);
            }
        }

        protected override void OnClick(GameObject target = null, bool destroyOnCancel = true)
        {
            RootController.Instance.StartCoroutine(ShowMultiActionPopupCoroutine(target, destroyOnCancel));
        }

        /// <summary>
        /// Runs the current tab's choice action instead of selecting, when the tab has one.
        /// </summary>
        protected override void ValueSelected(string selectedItem)
        {
            if (_currentTab != null && _currentTab.OnSelectChoiceAction != null)
            {
                Close();
                _currentTab.OnSelectChoiceAction(selectedItem);
                return;
            }
            base.ValueSelected(selectedItem);
        }

        /// <summary>
        /// Like the base popup, a second call while the view is open closes it.
        /// </summary>
        private IEnumerator ShowMultiActionPopupCoroutine(GameObject target, bool destroyOnCancel)
        {
            if (_popupView != null)
            {
                Close();
                yield break;
            }

            MultiActionPopupComponent view = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<MultiActionPopupComponent>("ContextualViews/PopupWindows/MultiActionPopup",
                target ?? DisplayTarget ?? RootController.Instance.CurrentApplication.Canvas, result => view = result));

            if (view == null)
                yield break;

            _view = view;
            _view.Parent = this;
            _popupView = view.gameObject;
            _viewComponent = _popupView.GetComponent<ViewComponent>();
            if (!destroyOnCancel)
            {
                _viewComponent.DestroyOnCancel = false;
                _viewComponent.DestroyOnFocusOut = false;
            }

            _tabs.Clear();
            foreach (var tab in MultiActionTabs)
            {
                var tabComponent = GUIHelper.Instanciate(_view.MultiActionPopupTabPrefab, _view.TabContainer).GetComponent<MultiActionPopupTabComponent>();
                tabComponent.Init(tab, this);
                var shownTab = tab;
                tabComponent.OnClickButton.onClick.AddListener(() => ShowTab(shownTab));
                _tabs.Add(tabComponent);
            }

            // Moving past the left or right edge of the list switches to the neighbouring tab,
            // wrapping around.
            _view.OnLeft.OnSelected = () => ShowTab(GetNeighbourTab(-1));
            _view.OnRight.OnSelected = () => ShowTab(GetNeighbourTab(1));

            ShowTab(MultiActionTabs.FirstOrDefault(k => k.IsDefaultTab) ?? MultiActionTabs.First());

            if (OnPopupOpen != null)
                OnPopupOpen.Invoke();
        }

        private MultiActionTab GetNeighbourTab(int step)
        {
            int index = System.Array.IndexOf(MultiActionTabs, _currentTab) + step;
            return MultiActionTabs[(int)Mathf.Repeat(index, MultiActionTabs.Length)];
        }

        /// <summary>
        /// Rebuilds the button list for tab and focuses the selected choice, or else the first
        /// button.
        /// </summary>
        private void ShowTab(MultiActionTab tab)
        {
            _currentTab = tab;
            foreach (var tabComponent in _tabs)
            {
                tabComponent.SetTabActive(tabComponent.TabData == tab);
            }
            _view.Header.text = LocalizationComponent.TranslateText(tab.Header ?? Title);

            _view.ClearChilds();
            _buttons.Clear();

            if (tab.ActionElements != null)
            {
                foreach (var element in tab.ActionElements.Where(k => k.IsVisible == null || k.IsVisible()))
                {
                    var action = element.OnClickAction;
                    AddButton(LocalizationComponent.TranslateText(element.Caption), () =>
                    {
                        if (action != null)
                            action();
                    });
                }
            }
            bool hasActions = _buttons.Count > 0;

            GameObject selected = null;
            if (tab.IsChoicesVisible)
            {
                foreach (var item in Items)
                {
                    string key = item.Key;
                    var button = AddButton(item.Value.ToString(), () => ValueSelected(key));
                    if (SelectedKey != null && key == SelectedKey)
                    {
                        selected = button.gameObject;
                    }
                }
            }
            _view.ActionAndChoiceSeparator.SetActive(hasActions && tab.IsChoicesVisible && Items.Any());

            if (selected == null && _buttons.Any())
            {
                selected = _buttons.First().gameObject;
            }
            _viewComponent.SelectedElement = selected;
            if (selected != null && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(selected);
            }
        }

        /// <summary>
        /// Adds one button under the view's container and chains it below the previous one; left
        /// and right lead to the tab switchers.
        /// </summary>
        private Button AddButton(string caption, UnityAction onClick)
        {
            var go = GUIHelper.Instanciate(Prefabs.Instance.PopupValue, _view.ButtonContainer);
            go.GetComponentInChildren<Text>().text = caption;
            var button = go.GetComponent<Button>();
            button.onClick.AddListener(onClick);

            var previous = _buttons.LastOrDefault();
            button.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = previous,
                selectOnLeft = _view.OnLeft.Selectable,
                selectOnRight = _view.OnRight.Selectable
            };
            if (previous != null)
            {
                previous.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = previous.navigation.selectOnUp,
                    selectOnDown = button,
                    selectOnLeft = previous.navigation.selectOnLeft,
                    selectOnRight = previous.navigation.selectOnRight
                };
            }

            _buttons.Add(button);
            return button;
        }
    }
}
