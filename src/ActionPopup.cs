/*
 * Shows a scrollable popup from a click. OnClick starts ShowPopup, which loads and builds the view
 * if none is open, or calls Close if one is. When the view is built, it gets the title, then the
 * choices, then the action rows, and then OnPopupOpen fires. Action rows follow the order of
 * ActionElements. Headers are plain rows. Buttons call their OnClickAction and are chained through
 * the shared _buttons list, which gives explicit up and down navigation.
 */
using Assets.Scripts;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A multi purpose popup that can contain a choice, a togle and a list of actions
/// Fill Items, ActionElements and optionaly ResultPropertyId for a simple popup
/// </summary>
public class ActionPopup : Popup
{
    /// <summary>
    /// A list of GameObject containing the different actions
    /// </summary>
    public List<UiElement> ActionElements;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnClick(GameObject target = null, bool destroyOnCancel = true)
    {
        // The coroutine is started on RootController.Instance, so its lifetime is tied to that
        // behaviour and not to this popup.
        RootController.Instance.StartCoroutine(ShowPopup(target, destroyOnCancel));
    }

    private System.Collections.IEnumerator ShowPopup(GameObject target = null, bool destroyOnCancel = true)
    {
        // A non-null _popupView means the popup is already open, so a second click closes it
        // instead of opening another.
        if (_popupView == null)
        {
            PopupWithScrollViewComponent popup = null;

            // The parent is target if given, else DisplayTarget, else the current application's
            // canvas. The view arrives through the callback, so popup stays null if loading
            // produced nothing.
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<PopupWithScrollViewComponent>("ContextualViews/PopupWindows/PopupWithScroll", target ?? DisplayTarget ?? RootController.Instance.CurrentApplication.Canvas, (result) => { popup = result; }));

            // _popupView stays null here, so the next click tries to load the view again.
            if (popup == null)
                yield break;

            _popupView = popup.gameObject;
            _viewComponent = _popupView.GetComponent<ViewComponent>();

            // The popup stays open when the user cancels or moves focus outside it, and closes
            // only through Close or an action.
            if (!destroyOnCancel)
            {
                _popupView.GetComponent<ViewComponent>().DestroyOnCancel = false;
                _popupView.GetComponent<ViewComponent>().DestroyOnFocusOut = false;
            }

            popup.title.text = Title;

            // Choices are built before actions. InstanciatePopupActions starts from
            // _buttons.Count, so any buttons already in _buttons continue the same navigation
            // chain.
            InstanciatePopupChoices(popup);

            InstanciatePopupActions(popup);

            OnPopupOpen?.Invoke();
        }
        else
            Close();
    }

    /// <summary>
    /// Instanciate the list of actions
    /// </summary>
    private void InstanciatePopupActions(PopupWithScrollViewComponent content)
    {
        // Nothing is added unless Items and ActionElements are set and at least one element is a
        // Button. A list with only headers yields no rows.
        if (Items == null || ActionElements == null || ActionElements.All(element => element.Type != UiElementTypes.Button))
        {
            return;
        }

        // elementIndex follows _buttons.Count, so the first new button keeps its own up link only
        // when no buttons exist yet.
        var elementIndex = _buttons.Count;

        foreach (var element in ActionElements)
        {
            // Hidden elements add no row, and the chain still links across them, because linking
            // always uses the last button added.
            if (!element.IsVisible())
                continue;

            switch (element.Type)
            {
                // Header rows never enter _buttons, so up and down navigation skips over them.
                case UiElementTypes.Header:
                    var header = GUIHelper.Instanciate(Prefabs.Instance.PopupHeader, content.Content);
                    header.GetComponentInChildren<Text>().text = element.Caption;
                    break;
                case UiElementTypes.Button:
                    var listElement = GUIHelper.Instanciate(Prefabs.Instance.PopupValue, content.Content);
                    listElement.GetComponentInChildren<Text>().text = element.Caption;

                    var button = listElement.GetComponent<Button>();
                    button.onClick.AddListener(element.OnClickAction.Invoke);

                    // Set the Selection Navigation.
                    button.navigation = new Navigation
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnUp = elementIndex == 0 ? button.navigation.selectOnUp : _buttons.LastOrDefault(),
                        selectOnDown = button.navigation.selectOnDown,
                        selectOnLeft = button.navigation.selectOnLeft,
                        selectOnRight = button.navigation.selectOnRight,
                    };

                    // This makes the chain two-way. For buttons A, B and C: B.up = A, A.down = B,
                    // C.up = B, B.down = C. A keeps its own up link and C keeps its own down link.
                    var selectable = _buttons.LastOrDefault();
                    if (selectable != null)
                    {
                        selectable.navigation = new Navigation
                        {
                            mode = Navigation.Mode.Explicit,
                            selectOnUp = selectable.navigation.selectOnUp,
                            selectOnDown = button,
                            selectOnLeft = selectable.navigation.selectOnLeft,
                            selectOnRight = selectable.navigation.selectOnRight
                        };
                    }

                    _buttons.Add(button);
                    elementIndex++;
                    break;
            }
        }
    }
}
