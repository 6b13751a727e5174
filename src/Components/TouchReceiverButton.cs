/*
 * Turns raw touch callbacks into short-press and long-press actions. Start initialises the base
 * and assigns the callbacks. Begin records the start position and time. Stationary updates the
 * hold time and the movement and chooses the state. End fires the action for that state. Cancel,
 * finger-out and end all call Reset. OnDirectLongPress fires once while the finger is still held,
 * and OnLongPressAction fires on release. Movement thresholds are scaled by the canvas zoom
 * factor.
 */
using System;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.NavigationHelpers;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class TouchReceiverButton : TouchReceiver
    {
        public TouchButtonState TouchState;
        public Action OnShortPressAction;
        public Action OnLongPressAction;
        public Action OnDirectLongPress;
        /// <summary>
        /// Seconds a touch must be held before it counts as a long press.
        /// </summary>
        public float LongPresTimeTrigger = 0.5f;

        private float _timePressed;
        private float _deltaStationnary;
        private bool _touchStartedOnMe;
        private bool _directLongPressInvoked;
        private Vector2 _initialPosition;

        /// <summary>
        /// Maximum release distance from the start point, in canvas units scaled by zoom: 40 pixels
        /// at zoom 2.
        /// </summary>
        private const float Threshold = 20f;
        private float _totalDisplacement;
        /// <summary>
        /// Becomes true once the movement recorded during stationary callbacks reaches 50 × zoom,
        /// for example 75 at zoom 1.5.
        /// </summary>
        private bool _displacementExceeded => _totalDisplacement < DisplacementThreshold * CanvasScalers.ScreenDensityCanvasScaler.CanvasZoomFactor ? false : true;
        private const float DisplacementThreshold = 50f;

        // Use this for initialization
        void Start()
        {
            Init();
            // The callbacks are assigned here, so they replace anything set before Start.
            TouchState = TouchButtonState.Neutral;
            OnTouchBegin = delegate (Touch touch)
            {
                _touchStartedOnMe = true;
                _initialPosition = touch.position;
                TouchState = TouchButtonState.ShortPressed;
                _timePressed = Time.time;
                _totalDisplacement = 0f;
            };


            OnTouchStationary = delegate (Touch touch)
            {
                // Reset sets _timePressed to -1; if a stationary touch arrives without a begin,
                // timing restarts from now.
                if (Math.Abs(_timePressed + 1) < 0.1f)
                {
                    _timePressed = Time.time;
                }
                _deltaStationnary = Time.time - _timePressed;

                // The movement check runs before the update below, so it uses the distance
                // recorded on the previous stationary callback.
                if (_displacementExceeded)
                {
                    TouchState = TouchButtonState.Neutral;
                    return;
                }
                
                _totalDisplacement = Vector2.Distance(touch.position, _initialPosition);

                // With the default 0.5 s trigger, a touch held 0.6 s becomes LongPressed.
                if (_deltaStationnary > LongPresTimeTrigger)
                {
                    TouchState = TouchButtonState.LongPressed;
                    // The flag limits the direct action to once per touch, until Reset clears it.
                    if (OnDirectLongPress != null && !_directLongPressInvoked)
                    {
                        OnDirectLongPress();
                        _directLongPressInvoked = true;
                    }
                }
                else if (_touchStartedOnMe)
                {
                    TouchState = TouchButtonState.ShortPressed;
                }
                else
                {
                    // A touch that did not begin on this button never produces a press.
                    TouchState = TouchButtonState.Neutral;
                }
            };

            OnTouchEnd = delegate (Touch touch)
            {
                // Releasing more than 20 × zoom from the start cancels the press; at zoom 1,
                // releasing 25 px away gives Neutral.
                if ((touch.position - _initialPosition).magnitude > Threshold * CanvasScalers.ScreenDensityCanvasScaler.CanvasZoomFactor)
                {
                    TouchState = TouchButtonState.Neutral;
                }
                switch (TouchState)
                {
                    case TouchButtonState.ShortPressed:
                        if (OnShortPressAction != null)
                        {
                            OnShortPressAction();
                        }

                        break;
                    case TouchButtonState.LongPressed:
                        if (OnLongPressAction != null)
                        {
                            OnLongPressAction();
                        }

                        break;
                    case TouchButtonState.Neutral:
                        break;
                }

                // Every end resets, so the next touch starts from a clean state.
                Reset();
            };

            onTouchCancelled = delegate (Touch touch)
            {
                Reset();
            };

            OnFingerOut = delegate (Touch touch)
            {
                Reset();
            };
        }

        /// <summary>
        /// _timePressed of -1 is the marker the stationary handler checks for.
        /// </summary>
        void Reset()
        {
            _deltaStationnary = 0;
            _timePressed = -1;
            TouchState = TouchButtonState.Neutral;
            _directLongPressInvoked = false;
            _touchStartedOnMe = false;
            _initialPosition = Vector2.zero;
            _totalDisplacement = 0;
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
