/*
 * Toggle element that takes its initial state from a ToggleUiElement and forwards later changes to
 * the element's OnValueChanged.
 */
using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    public class ToggleComponent : ElementComponent
    {
        private ToggleUiElement _toggleUiElement;
        public Toggle Toggle;

        void Start()
        {
            Init();
        }

        public override void Init()
        {
            _toggleUiElement = UiElement as ToggleUiElement;
            if (_toggleUiElement == null)
            {
                return;
            }

            base.Init();

            // isOn is set before the event is replaced, so this initial assignment never reaches
            // the element's OnValueChanged.
            Toggle.isOn = _toggleUiElement.Value;
            Toggle.onValueChanged = new Toggle.ToggleEvent();

            if (_toggleUiElement.OnValueChanged != null)
            {
                Toggle.onValueChanged.AddListener(_toggleUiElement.OnValueChanged.Invoke);
            }
        }

        public override Selectable MainSelectable => Toggle;
    }
}
