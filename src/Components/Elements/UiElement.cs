/*
 * Plain data describing UI elements. The base type holds caption, ID, type, icon, a visibility
 * predicate and a click action, and the subclasses add dropdown values, a toggle value, or a
 * slider range and value.
 */
using System;

namespace Assets.Scripts.Components.Elements
{
    public class UiElement
    {
        public Action OnClickAction;
        /// <summary>
        /// Defaults to a predicate that always returns true.
        /// </summary>
        public Func<bool> IsVisible = () => true;
        public string ID { get; set; }
        public UiElementTypes Type { get; set; }
        public string Caption { get; set; }
        public string Icon { get; set; }
    }

    public class DropdownUiElement : UiElement
    {
        public string PopupTitle { get; set; }
        public System.Collections.Generic.Dictionary<string, object> DropdownValuesDictionary;
        public string DefaultSelectedKey { get; set; }
        public Action<string> OnValueChangedAction;
        public bool IsLabelBeforeButtonEnabled;
    }

    public class ToggleUiElement : UiElement
    {
        public bool Value;
        public Action<bool> OnValueChanged;
    }

    public class SliderUiElement : UiElement
    {
        public float Value;
        public float MinValue;
        public float MaxValue;
        /// <summary>
        /// Copied to Slider.wholeNumbers by SliderComponent.
        /// </summary>
        public bool IntValuesOnly;
        public Action<float> OnValueChanged;
    }
}
