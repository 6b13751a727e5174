/*
 * Builds a UI panel at runtime from a list of UiElement descriptions and tracks the interactive
 * ones for navigation and lookup. A subclass fills _uiElements. InstanciateElements then clears
 * Target and creates one prefab instance per visible element, also adding dropdowns, toggles,
 * buttons and sliders to _selectableElemList. InitNavigation, GetFirstElement, GetLastElement and
 * GetElementComponentFromID all read that list, so they work only after InstanciateElements has
 * run.
 */
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.AutoUI
{
    public abstract class AutoUiView : MonoBehaviour
    {
        public GameObject DropDownPrefab;
        public GameObject HeaderPrefab;
        public GameObject TogglePrefab;
        public GameObject ButtonPrefab;
        public GameObject SliderPrefab;
        public GameObject LabelPrefab;
        protected List<UiElement> _uiElements;
        protected List<ElementComponent> _selectableElemList;
        protected Selectable _first, _last;
        public GameObject Target;

        /// <summary>
        /// Gives each interactive element Unity's automatic navigation, letting the event system
        /// pick neighbours from layout positions.
        /// </summary>
        public virtual void InitNavigation()
        {
            foreach (ElementComponent element in this._selectableElemList)
            {
                element.MainSelectable.navigation = new Navigation()
                {
                    mode = Navigation.Mode.Automatic
                };
            }
        }

        /// <summary>
        /// Returns null when no interactive element was built, for example when every element is
        /// hidden or is a label or header.
        /// </summary>
        public virtual Selectable GetFirstElement()
        {
            var first = this._selectableElemList.FirstOrDefault();
            if (first == null)
                return null;
            return first.MainSelectable;
        }

        public virtual Selectable GetLastElement()
        {
            var last = this._selectableElemList.LastOrDefault();
            if (last == null)
                return null;
            return last.MainSelectable;
        }

        public void InstanciateElements()
        {
            // Starts a fresh list on every call, so repeated calls rebuild the view rather than
            // appending to it.
            this._selectableElemList = new List<ElementComponent>();
            Target.ClearChilds();
            foreach (var uiElement in this._uiElements)
            {
                // Hidden elements get no GameObject at all, not an inactive one.
                if (!uiElement.IsVisible()) continue;
                // Types without a case here produce nothing.
                switch (uiElement.Type)
                {
                    // Labels and headers are display only and stay out of the selectable list, so
                    // navigation and ID lookup never see them.
                    case UiElementTypes.Label:
                        GUIHelper.Instanciate(LabelPrefab, Target).GetComponent<LabelComponent>().UiElement = uiElement;
                        break;

                    case UiElementTypes.Header:
                        GUIHelper.Instanciate(HeaderPrefab, Target).GetComponent<HeaderComponent>().UiElement = uiElement;
                        break;

                    case UiElementTypes.Dropdown:
                        var dropdown = GUIHelper.Instanciate(DropDownPrefab, Target).GetComponent<DropdownElementComponent>();
                        dropdown.UiElement = uiElement;
                        this._selectableElemList.Add(dropdown);
                        break;

                    case UiElementTypes.Toggle:
                        var toggle = GUIHelper.Instanciate(TogglePrefab, Target).GetComponent<ToggleComponent>();
                        toggle.UiElement = uiElement;
                        this._selectableElemList.Add(toggle);
                        break;

                    case UiElementTypes.Button:
                        var button = GUIHelper.Instanciate(ButtonPrefab, Target).GetComponent<ButtonElementComponent>();
                        button.UiElement = uiElement;
                        this._selectableElemList.Add(button);
                        break;

                    case UiElementTypes.Slider:
                        var slider = GUIHelper.Instanciate(SliderPrefab, Target).GetComponent<SliderComponent>();
                        slider.UiElement = uiElement;
                        this._selectableElemList.Add(slider);
                        break;
                }
            }
        }

        /// <summary>
        /// Linear search over interactive elements using ordinal string equality; returns the first
        /// match, or null if none matches.
        /// </summary>
        public ElementComponent GetElementComponentFromID(string id)
        {
            foreach (var elementComponent in this._selectableElemList)
            {
                if (elementComponent.UiElement.ID == id)
                {
                    return elementComponent;
                }
            }
            return null;
        }
    }
}
