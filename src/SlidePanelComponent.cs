/*
 * Builds a slide panel's rows from a MenuBarPanelContext. Init walks Context.Items in order and
 * skips null entries and those whose IsVisible predicate returns false. For each remaining item it
 * instantiates the prefab for that item's type under Content, hands it the item and this panel as
 * Parent, calls its Init, and keeps it in _elementsInPanel. Context and the prefab fields must be
 * set before Init runs.
 */
using System.Collections.Generic;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.MenuBar;
using UnityEngine;
using UnityEngine.UI;

public class SlidePanelComponent : SlidePanel
{
    #region public parameters
    public GameObject Content;
    public GameObject PanelElementButton;
    public GameObject PanelElementTask;
    public GameObject PanelElementInputField;
    public GameObject PanelElementScanError;
    public GameObject PanelElementToggle;
    public GameObject PanelElementText;
    public GameObject Separator;
    public ViewComponent ParentViewComponent { get; set; }
    #endregion
    #region private parameters
    /// <summary>
    /// Filled by Init with every row it creates, in item order; each Init starts a new list, but
    /// rows already under Content are not removed here.
    /// </summary>
    List<SlideItemButtonComponent> _elementsInPanel;
    #endregion
    #region public properties 
    public MenuBarPanelContext Context { get; set; }

    public Selectable OnLeft { get; set; }
    public Selectable OnRight { get; set; }
    #endregion
    #region unity callbacks
    public override void Init()
    {
        _elementsInPanel = new List<SlideItemButtonComponent>();
        foreach (MenuBarItem item in Context.Items)
        {
            // A null IsVisible counts as visible, so an item needs a predicate only when its
            // display is conditional.
            if (item != null && (item.IsVisible == null || item.IsVisible()))
            {
                switch (item.ItemType)
                {
                    // Plain buttons, sort buttons, task rows and scan-error rows all use
                    // SlideItemButtonComponent and differ in prefab; of these, only sort buttons
                    // also receive a popup.
                    case MenuBarItemTypes.Button:
                        {
                            var component = GUIHelper.Instanciate(PanelElementButton, Content).GetComponent<SlideItemButtonComponent>();
                            component.Context = item;
                            component.Parent = this;
                            component.Init();
                            _elementsInPanel.Add(component);
                        }
                        break;
                    case MenuBarItemTypes.SortButton:
                        {
                            var component = GUIHelper.Instanciate(PanelElementButton, Content).GetComponent<SlideItemButtonComponent>();
                            component.Context = item;
                            component.Parent = this;
                            // The popup is taken from the sort component on the controller
                            // singleton, so that instance and its SortComponent must exist before
                            // a sort button is built.
                            component.Popup = ZappitiController.Instance.SortComponent.Popup;
                            component.Init();
                            _elementsInPanel.Add(component);
                        }
                        break;
                    case MenuBarItemTypes.InputField:
                        {
                            var component = GUIHelper.Instanciate(PanelElementInputField, Content).GetComponent<SlideItemInputComponent>();
                            component.Context = item;
                            component.Parent = this;
                            component.Init();
                            _elementsInPanel.Add(component);
                        }
                        break;
                    case MenuBarItemTypes.Toggle:
                        {
                            var component = GUIHelper.Instanciate(PanelElementToggle, Content).GetComponent<SlideItemToggleComponent>();
                            component.Context = item;
                            component.Parent = this;
                            // The toggle's state is read from the item before the row's Init, so
                            // Init already sees the current value.
                            component.ValueToggle.isOn = item.IsOn();
                            component.Init();
                            _elementsInPanel.Add(component);
                        }
                        break;
                    case MenuBarItemTypes.Tasks:
                        {
                            var component = GUIHelper.Instanciate(PanelElementTask, Content).GetComponent<SlideItemButtonComponent>();
                            component.Context = item;
                            component.Parent = this;
                            component.Init();
                            _elementsInPanel.Add(component);
                        }
                        break;
                    case MenuBarItemTypes.ScrapErrors:
                        {
                            var component = GUIHelper.Instanciate(PanelElementScanError, Content).GetComponent<SlideItemButtonComponent>();
                            component.Context = item;
                            component.Parent = this;
                            component.Init();
                            _elementsInPanel.Add(component);
                        }
                        break;
                    // Item types without a case here create no row and are left out of the panel.
                    default:
                        break;
                }
            }
        }
    }
    #endregion
}
