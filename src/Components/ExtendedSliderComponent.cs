/*
 * A Slider that shows or hides its border fill images according to its value. It also reports when
 * the user starts and stops dragging, through the IsDragged flag and two events.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class ExtendedSliderComponent : Slider, IBeginDragHandler, IEndDragHandler
    {
        #region Variables
        [SerializeField] private Image _borderBackgroundLeft;
        [SerializeField] private Image _borderBackgroundRight;
        [SerializeField] private Image _borderFillLeft;
        [SerializeField] private Image _borderFillRight;
        #endregion

        public bool IsDragged = false;

        #region Events
        public event Action OnBeginDrag;
        public event Action OnEndDrag;
        #endregion

        #region Unity callbacks
        protected override void Start()
        {
            onValueChanged.AddListener(UpdateBorders);
            UpdateBorders(value);
        }
        #endregion

        #region Internal methods
        private void UpdateBorders(float newValue)
        {
            // The values are compared exactly, so with a 0 to 1 range the right fill appears only
            // at full value. The left fill appears as soon as the value leaves 0.
            _borderFillRight?.gameObject.SetActive(newValue == 1.0f);
            _borderFillLeft?.gameObject.SetActive(newValue != 0.0f);
        }
        #endregion

        #region IBeginDragHandler implementation
        /// <summary>
        /// Implemented explicitly so these handlers do not clash with the public events of the same
        /// names.
        /// </summary>
        void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
        {
            IsDragged = true;
            OnBeginDrag?.Invoke();
        }
        #endregion

        #region IEndDragHandler implementation
        void IEndDragHandler.OnEndDrag(PointerEventData eventData)
        {
            IsDragged = false;
            OnEndDrag?.Invoke();
        }
        #endregion
    }
}
