/*
 * Colours a settings tab's icon and background from its Toggle state and from pointer or selection
 * focus. Selecting a tab, or hovering it when the mouse is disabled, also switches the toggle on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.Components.Settings {
    public class SettingsTabsComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler, IPointerClickHandler
    {
        private Toggle _toggle;
        public Image Icon;

        public Image Background;

        void Start()
        {
            _toggle = GetComponent<Toggle>();
            // The toggle's listener receives the new isOn value as isFocused, so a tab turning on
            // is drawn as focused.
            _toggle.onValueChanged.AddListener(OnValueChanged);
            OnValueChanged(_toggle != null && _toggle.isOn);
        }

        /// <summary>
        /// Only acts when the mouse is disabled and the tab is off. Hovering then turns the tab on
        /// in the same way that selection does.
        /// </summary>
        public void OnHover()
        {
            if (!_toggle.isOn && !RootController.Instance.IsMouseEnabled)
            {
                _toggle.isOn = true;
                _toggle.onValueChanged.Invoke(true);
            }
        }

        /// <summary>
        /// Icon: focused gives 168 grey; unfocused gives 114 when the tab is on and 229 when off.
        /// Background: 229 when on, 114 when off. For example, an on tab that loses the pointer
        /// shows a 114 icon on a 229 background.
        /// </summary>
        private void OnValueChanged(bool isFocused)
        {
            var isSelected = _toggle != null && _toggle.isOn;
            Icon.color = isFocused ? new Color32(168, 168, 168, 255) :
                (isSelected ? new Color32(114, 114, 114, 255) : new Color32(229, 229, 229, 255));
            Background.color = isSelected ? new Color32(229, 229, 229, 255) : new Color32(114, 114, 114, 255);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnValueChanged(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            OnValueChanged(false);
        }

        /// <summary>
        /// Selection both highlights the tab and switches it on, so moving through the menu changes
        /// tabs. Nothing happens when the tab is already on.
        /// </summary>
        public void OnSelect(BaseEventData eventData)
        {
            OnValueChanged(true);
            if (_toggle == null)
            {
                return;
            }
            if (_toggle.isOn == false)
            {
                _toggle.isOn = true;
                _toggle.onValueChanged.Invoke(true);
            }
        }

        public void OnDeselect(BaseEventData eventData)
        {
            OnValueChanged(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnValueChanged(true);
        }
    }
}
