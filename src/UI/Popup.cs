/*
 * A selection list backed by a key-to-value dictionary that remembers one selected key and shows
 * its translated value in SelectedValueTarget. A click on the attached Button, or a call to Show,
 * runs ShowPopupCoroutine on RootController, which loads a scrolling popup prefab and fills it
 * through InstanciatePopupChoices with one chained button per item. Picking a button goes through
 * ValueSelected, which closes the popup, stores the selection and raises SelectedValueChanged. A
 * non-null _popupView marks the popup as open, so a second click closes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Assets.Scripts.UI
{
    [ExecuteInEditMode]
    public class Popup : MonoBehaviour
    {
        /// <summary>
        /// Set only while the popup window exists; Fill and Clear test it to decide whether to
        /// rebuild the open list.
        /// </summary>
        protected GameObject _popupView;

        public RectTransform RectTransform;
        public Text SelectedValueTarget;
        private Dictionary<string, object> _items;
        protected ViewComponent _viewComponent;

        public UnityEvent OnPopupOpen;
        public UnityEvent OnPopupClose;

        public string Title { get; set; }

        private bool _isClosed;

        /// <summary>
        /// The getter replaces null with a new empty dictionary, so after Fill(null) or Clear the
        /// list reads as empty and IsEmpty returns true.
        /// </summary>
        public Dictionary<string, object> Items
        {
            get
            {
                if (_items == null)
                    _items = new Dictionary<string, object>();
                return _items;
            }
            set
            {
                _items = value;
            }
        }

        public event Action<string> SelectedValueChanged;

        public GameObject DisplayTarget { get; set; }

        public string SelectedKey { get; private set; }
        public object SelectedValue { get; private set; }

        public void ClearSelectedValueChangedEvent()
        {
            SelectedValueChanged = null;
        }

        /// <summary>
        /// A key that is not in Items falls back to the first pair the dictionary enumerates, so
        /// with {"a":"A","b":"B"} a call with "z" selects "a". A null key, an empty list or a null
        /// value clears the selection.
        /// </summary>
        public void SetSelectedKey(string key, bool hasToTriggerEvent = true)
        {
            object val = null;
            if (Items != null && key != null)
            {
                if (Items.ContainsKey(key))
                {
                    val = Items[key];
                }
                else if (Items.Count > 0)
                {
                    key = Items.FirstOrDefault().Key;
                    val = Items.FirstOrDefault().Value;
                }
            }
            if (val != null)
            {
                SelectedKey = key;
                SelectedValue = val;
            }
            else
            {
                SelectedKey = null;
                SelectedValue = null;
            }
            if (SelectedValueTarget != null)
            {
                if (SelectedValue != null)
                    SelectedValueTarget.text = LocalizationComponent.TranslateText(SelectedValue.ToString());
                else
                    SelectedValueTarget.text = string.Empty;
            }

            // Listeners receive the key, which is null when the selection was cleared; pass
            // hasToTriggerEvent false to change the selection silently.
            if (SelectedValueChanged != null && hasToTriggerEvent)
                SelectedValueChanged(SelectedKey);
        }

        /// <summary>
        /// Replaces every click listener on the sibling Button with OnClick, so a click toggles the
        /// popup, and shows the current value once the label is found.
        /// </summary>
        protected virtual void Start()
        {
            var button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => OnClick());
            }

            if (SelectedValueTarget == null && LookforTextInChildren)
            {
                SelectedValueTarget = GetComponentInChildren<Text>();
            }
            if (RectTransform == null)
                RectTransform = this.transform as RectTransform;
            if (SelectedValueTarget != null)
            {
                if (SelectedValue != null)
                    SelectedValueTarget.text = LocalizationComponent.TranslateText(SelectedValue.ToString());
                else
                    SelectedValueTarget.text = string.Empty;
            }
        }

        /// <summary>
        /// Values are boxed into a new object dictionary. If the popup is open, its view is
        /// destroyed and _popupView cleared before OnClick, so the coroutine builds a new window
        /// with the new items instead of treating the call as a close.
        /// </summary>
        public void Fill<T>(Dictionary<string, T> items, string title = null)
        {
            if (items != null)
            {
                Items = items.ToDictionary(k => k.Key, k => (object)k.Value);
            }
            else
            {
                Items = null;
            }

            if (title != null)
                Title = title;

            if (_popupView != null)
            {
                Destroy(_popupView);
                _popupView = null;
                OnClick();
            }
        }

        public void SetDefaultSelectedKey()
        {
            if (Items.Any())
            {
                SetSelectedKey(Items.Keys.First());
            }
        }

        /// <summary>
        /// Each string serves as both key and value. A repeated string makes Dictionary.Add throw,
        /// and a null array becomes an empty list rather than null.
        /// </summary>
        public void Fill(string[] items, string title)
        {
            var dItems = new Dictionary<string, object>();
            if (items != null)
            {
                foreach (var item in items)
                {
                    dItems.Add(item, item);
                }
            }
            Fill(dItems, title);
        }

        public bool IsEmpty()
        {
            return Items != null && !Items.Any();
        }

        protected virtual void OnClick(GameObject target = null, bool destroyOnCancel = true)
        {                        
            RootController.Instance.StartCoroutine(ShowPopupCoroutine(target, destroyOnCancel));                        
        }

        private IEnumerator ShowPopupCoroutine(GameObject target, bool destroyOnCancel)
        {
            if (_popupView == null)
            {
                PopupWithScrollViewComponent popup = null;
                // The parent is the target argument, else DisplayTarget, else the current
                // application's canvas. The callback hands over the created component, and a null
                // result ends the coroutine with nothing open.
                yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView("ContextualViews/PopupWindows/PopupWithScroll", target ?? DisplayTarget ?? RootController.Instance.CurrentApplication.Canvas,
                     delegate (PopupWithScrollViewComponent result)
                     {
                         popup = result;
                     }));

                if (popup == null)
                    yield break;

                _popupView = popup.gameObject;
                _viewComponent = _popupView.GetComponent<ViewComponent>();
                // With destroyOnCancel false, cancelling or moving focus elsewhere does not
                // destroy the view.
                if (!destroyOnCancel)
                {
                    _popupView.GetComponent<ViewComponent>().DestroyOnCancel = false;
                    _popupView.GetComponent<ViewComponent>().DestroyOnFocusOut = false;
                }
                popup.title.text = this.Title;
                InstanciatePopupChoices(popup);

                if(OnPopupOpen != null)
                    OnPopupOpen.Invoke();
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Each new button links up to the previous one, and the previous one links down to it. For
        /// items A, B and C this gives A down to B, B up to A and down to C, and C up to B, while A
        /// keeps its own selectOnUp. The chain assumes _buttons is empty at the start, which Close
        /// ensures.
        /// </summary>
        protected void InstanciatePopupChoices(PopupWithScrollViewComponent content)
        {
            if (Items == null)
                return;
            int i = 0;
            foreach (var item in Items)
            {
                var go = GUIHelper.Instanciate(Prefabs.Instance.PopupValue, content.Content);
                go.GetComponentInChildren<Text>().text = item.Value.ToString();
                var button = go.GetComponent<Button>();
                string selectedItem = item.Key;
                button.onClick.AddListener(() => ValueSelected(selectedItem));

                button.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = i == 0 ? button.navigation.selectOnUp : _buttons.LastOrDefault(),
                    selectOnDown = button.navigation.selectOnDown,
                    selectOnLeft = button.navigation.selectOnLeft,
                    selectOnRight = button.navigation.selectOnRight,
                };

                var lastButton = _buttons.LastOrDefault();
                if (lastButton != null)
                {
                    lastButton.navigation = new Navigation
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnUp = lastButton.navigation.selectOnUp,
                        selectOnDown = button,
                        selectOnLeft = lastButton.navigation.selectOnLeft,
                        selectOnRight = lastButton.navigation.selectOnRight,
                    };
                }

                if (SelectedKey != null && item.Key == SelectedKey)
                {
                    _popupView.GetComponent<ViewComponent>().SelectedElement = go;
                }

                _buttons.Add(button);
                i++;
            }
        }

        /// <summary>
        /// Closes before updating the selection, so SelectedValueChanged handlers run with
        /// _popupView already null.
        /// </summary>
        protected virtual void ValueSelected(string selectedItem)
        {
            
            Close();            
            this.SetSelectedKey(selectedItem, true);
            if (SelectedValueTarget != null)
            {
                SelectedValueTarget.text = LocalizationComponent.TranslateText(SelectedValue.ToString());
            }
        }

        public bool IsSelectVisible()
        {
            return _popupView != null;
        }

        /// <summary>
        /// Resets the closed flag so that a WaitForClose started after this call waits for the next
        /// Close.
        /// </summary>
        public void Show(GameObject target = null, bool destroyOnCancel = true)
        {
            _isClosed = false;
            OnClick(target, destroyOnCancel);
        }

        public UnityEvent OnCancel = new UnityEvent();

        protected List<Selectable> _buttons = new List<Selectable>();

        public bool LookforTextInChildren = true;

        /// <summary>
        /// OnCancel fires on every destruction of this component, whether or not a choice was made,
        /// and an open popup is closed along with it.
        /// </summary>
        public void OnDestroy()
        {
            if (OnCancel != null)
                OnCancel.Invoke();

            if (_popupView != null)
                Close();
        }

        /// <summary>
        /// With the popup open, this closes it and opens an empty one in its place.
        /// </summary>
        public void Clear()
        {
            Items = null;
            if (_popupView != null)
            {
                Close();
                OnClick();
            }
        }

        /// <summary>
        /// Toggling, ValueSelected, Clear and OnDestroy all close through here, so OnPopupClose
        /// fires on each of those and _buttons is emptied before the next InstanciatePopupChoices.
        /// </summary>
        public void Close()
        {
            if (OnPopupClose != null)
                OnPopupClose.Invoke();

            Destroy(_popupView);
            _buttons.Clear();
            _popupView = null;
            _isClosed = true;
        }

        /// <summary>
        /// Yields one frame at a time until Close has run. Because _isClosed starts false, a wait
        /// begun before the first Show still ends only at a Close.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            while (!_isClosed)
            {
                yield return null;
            }
        }


    }
}
