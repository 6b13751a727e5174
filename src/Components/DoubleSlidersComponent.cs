/*
 * Drives a range picker made of two overlapping sliders on the same scale, with a fill image drawn
 * between their handles. The end slider runs in reverse: its value is maxValue minus the end
 * position, so both handles share one axis that starts on the left. The two change handlers keep
 * the gap between start and end within the minimal and maximal differences. When a drag widens the
 * range too far, they push the other handle; when it narrows the range too far, they stop the
 * dragged handle. Update then stretches the fill across the chosen range.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Tricks: Order hierarchy so that in canvas start slider is at the back, end slider is at the forefront and special fill image is in the middle
    /// </summary>
    public class DoubleSlidersComponent : MonoBehaviour
    {
        #region Variables
        [SerializeField, Range(0f, 30f)] private float _minimalDifference = 5f;
        [SerializeField, Range(5f, 30f)] private float _maximalDifference = 5f;
        public RectTransform SpecialFill = null;
        public Slider StartSlider = null;
        public Slider EndSlider = null;

        /// <summary>
        /// Working positions while a change is being clamped.
        /// </summary>
        private float _sliderStartValue;
        private float _sliderEndValue;

        /// <summary>
        /// The positions last accepted by the change handlers. StartValue, EndValue,
        /// GetExcerptValue and the fill all read these.
        /// </summary>
        private float _lastSliderStartValue;
        private float _lastSliderEndValue;
        #endregion

        #region Events
        public event Action OneSliderValueChanged;
        #endregion

        #region Getters and Setters
        public float StartValue
        {
            get { return _lastSliderStartValue; }
        }

        public float EndValue
        {
            get { return _lastSliderEndValue; }
        }

        private float NormalizedStartValue
        {
            get { return (_lastSliderStartValue / StartSlider.maxValue); }
        }

        private float NormalizedEndValue
        {
            get { return (_lastSliderEndValue / EndSlider.maxValue); }
        }
        #endregion

        #region Unity callbacks
        private void Update()
        {
            UpdateSpecialFillAreaFeedback();
        }

        /// <summary>
        /// The fill is placed relative to its parent's width. With maxValue 100, start 20, end 50
        /// and a parent 400 units wide, it sits at x 80 and is 120 wide.
        /// </summary>
        private void UpdateSpecialFillAreaFeedback()
        {
            RectTransform parentTransform = SpecialFill.parent.GetComponent<RectTransform>();

            SpecialFill.anchoredPosition = new Vector2(
                NormalizedStartValue * parentTransform.sizeDelta.x,
                SpecialFill.anchoredPosition.y
            );

            SpecialFill.sizeDelta = new Vector2(
                (NormalizedEndValue - NormalizedStartValue) * parentTransform.sizeDelta.x,
                SpecialFill.sizeDelta.y
            );
        }
        #endregion

        #region User methods
        /// <summary>
        /// Resets the range to start at 0 with the maximal width. For example, Configure(100, 5,
        /// 30) gives start 0, end 30 and an end slider value of 70.
        /// </summary>
        public void Configure(float maxLength, float minimal, float maximal)
        {
            _minimalDifference = minimal;
            _maximalDifference = maximal;

            StartSlider.maxValue = maxLength;
            EndSlider.maxValue = maxLength;
            _sliderStartValue = _lastSliderStartValue = StartSlider.value = 0;

            _sliderEndValue = _lastSliderEndValue = _sliderStartValue + _maximalDifference;

            StartSlider.value = 0f;
            EndSlider.value = EndSlider.maxValue - _sliderEndValue;
        }

        public float GetExcerptValue()
        {
            return _lastSliderEndValue - _lastSliderStartValue;
        }

        public void OnSliderStartChanged(float value)
        {
            if (OneSliderValueChanged != null)
                OneSliderValueChanged();
            _sliderStartValue = value;
            // Moving right narrows the range: with end 30 and a minimal difference of 5, dragging
            // start to 28 is held back to 25. Moving left, or not moving, widens it, and once the
            // gap passes the maximal difference the end handle is pulled to start plus maximal.
            if (_sliderStartValue - _lastSliderStartValue > 0)
            {
                if (_sliderEndValue - _sliderStartValue <= _minimalDifference)
                {
                    _sliderStartValue = _sliderEndValue - _minimalDifference;
                }
            }
            else
            {
                if (_sliderEndValue - _sliderStartValue > _maximalDifference)
                {
                    _sliderEndValue = _sliderStartValue + _maximalDifference;
                    EndSlider.value = EndSlider.maxValue - _sliderEndValue;
                    _lastSliderEndValue = _sliderEndValue;
                }
            }

            StartSlider.value = _sliderStartValue;
            _lastSliderStartValue = _sliderStartValue;
        }

        public void OnSliderEndChanged(float value)
        {
            if (OneSliderValueChanged != null)
                OneSliderValueChanged();
            // Converts the reversed slider value into a position: maxValue 100 and value 90 give
            // an end of 10.
            _sliderEndValue = EndSlider.maxValue - value;
            // Moving left narrows the range and is stopped at start plus minimal. Moving right
            // past the maximal gap pulls the start handle to end minus maximal.
            if (_sliderEndValue - _lastSliderEndValue < 0)
            {
                if (_sliderEndValue - _sliderStartValue <= _minimalDifference)
                {
                    _sliderEndValue = _sliderStartValue + _minimalDifference;
                }
            }
            else
            {
                if (_sliderEndValue - _sliderStartValue > _maximalDifference)
                {
                    _sliderStartValue = _sliderEndValue - _maximalDifference;
                    StartSlider.value = _sliderStartValue;
                    _lastSliderStartValue = _sliderStartValue;
                }
            }

            EndSlider.value = EndSlider.maxValue - _sliderEndValue;
            _lastSliderEndValue = _sliderEndValue;
        }
        #endregion
    }
}
