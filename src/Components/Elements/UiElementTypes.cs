/*
 * Kinds of UI element, from headers and labels to dropdowns, toggles, buttons and sliders.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.SlideMenu;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    public enum UiElementTypes
    {
        Header,
        Dropdown,
        Toggle,
        Button,
        Slider,
        Label
    }

}
