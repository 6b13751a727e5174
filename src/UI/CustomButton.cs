using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Button that raises plain events when it gains or loses the selection, and reports clicks
    /// with the index given by SetIndex.
    /// </summary>
    public class CustomButton : Button
    {
        [SerializeField]
        protected Text _text;

        private int _index;

        public event Action OnSelected;
        public event Action OnDeselected;
        public event Action<int> OnClick;

        /// <summary>
        /// Uses the first Text in children when none is assigned.
        /// </summary>
        public void SetText(string text)
        {
            if (_text == null)
            {
                _text = GetComponentInChildren<Text>();
            }
            _text.text = text;
        }

        public void SetIndex(int index)
        {
            _index = index;
        }

        /// <summary>
        /// Drops every OnSelected handler, for buttons that are reused with new content.
        /// </summary>
        public void ResetOnSelected()
        {
            OnSelected = null;
        }

        /// <summary>
        /// Clicks the button from code, with the same checks as a real click.
        /// </summary>
        public void Click()
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
                RaiseClick();
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            if (OnSelected != null)
            {
                OnSelected();
            }
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            if (OnDeselected != null)
            {
                OnDeselected();
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            base.OnPointerClick(eventData);
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                RaiseClick();
            }
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            base.OnSubmit(eventData);
            if (IsActive() && IsInteractable())
            {
                RaiseClick();
            }
        }

        private void RaiseClick()
        {
            if (OnClick != null)
            {
                OnClick(_index);
            }
        }
    }
}
