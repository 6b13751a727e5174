/*
 * Dropdown element built from a DropdownUiElement: its button opens a popup filled with the
 * element's values, and the popup's selection is forwarded to OnValueChangedAction. A translated
 * label and a gap can be shown before the button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    public class DropdownElementComponent : ButtonElementComponent
    {

        private DropdownUiElement _dropdownUiElement;
        public global::Assets.Scripts.UI.Popup popup;
        public Text Label;
        public GameObject Gap;

        // Start is called before the first frame update
        void Start()
        {
            Init();
        }

        // Update is called once per frame
        void Update()
        {
        }

        public override void Init()
        {
            // The base Init resets the button's click event, so only OnClickAction and the
            // open-popup listener below remain attached.
            base.Init();
            _dropdownUiElement = UiElement as DropdownUiElement;
            if (_dropdownUiElement == null)
            {
                return;
            }

            if(_dropdownUiElement.IsLabelBeforeButtonEnabled)
            {
                Gap.gameObject.SetActive(true);
                Label.gameObject.SetActive(true);
                Label.text = LocalizationComponent.TranslateText(_dropdownUiElement.PopupTitle).Trim();
            }

            // Earlier subscribers are cleared before one is added below, so repeated Init calls
            // leave a single forwarder.
            popup.ClearSelectedValueChangedEvent();
            Button.onClick.AddListener(() =>
            {
                popup.Show(null, true);
            });
            popup.Fill(_dropdownUiElement.DropdownValuesDictionary, _dropdownUiElement.PopupTitle);
            // The default key is set after Fill and before the forwarding handler is attached.
            popup.SetSelectedKey(_dropdownUiElement.DefaultSelectedKey, true);
            popup.SelectedValueChanged += (s) =>
            {
                _dropdownUiElement.OnValueChangedAction(s);
            };
        }
    }
}
