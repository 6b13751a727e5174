/*
 * Turns one finger's touch stream into a slide gesture locked to a single axis. The TouchReceiver
 * callbacks wired in Start follow only the first finger down. Once that finger moves at least
 * Radius from where it started, GestureDirection picks Horizontal or Vertical, and from then on
 * each move reports the offset along that axis only. End, finger-out and cancel report the state
 * and the last nonzero-x delta through OnDragEnd, then Reset returns to Idle and frees the finger
 * slot.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Pending means a finger is down but has not yet moved Radius away from its start. Horizontal
    /// and Vertical mean the axis is locked until the touch ends.
    /// </summary>
    public enum SlideTouchRecognizerState
    {
        Idle,
        Pending,
        Vertical,
        Horizontal,
        Ended
    }

    public class SlideTouchReceiver : TouchReceiver
    {
        /// <summary>
        /// Distance, in the screen-pixel units of Touch.position, that a finger must travel before
        /// the gesture picks an axis.
        /// </summary>
        public float Radius = 5f;
        public Action<float> OnVerticalMove;
        public Action<float> OnHorizontalMove;
        public Action<Touch,Vector2, SlideTouchRecognizerState> OnDragEnd;
        public Action OnBeginDrag;

        public SlideTouchRecognizerState CurrState;
        /// <summary>
        /// -1 means no finger is tracked; any other value is the only finger whose events are
        /// handled.
        /// </summary>
        private int _currentFingerId = -1;

        private Vector2 _initialPos;
        private Vector2 _currentMoveVector;
        /// <summary>
        /// Last touch delta with a nonzero x component; OnDragEnd reports it.
        /// </summary>
        private Vector2 _customDelta;
        private bool _resetDelta;

        private void Start()
        {
            Init();
            Reset();

            OnTouchBegin = (touch) =>
            {
                if (_currentFingerId != -1)
                {
                    return; // current recognizer is busy handling another finger
                }

                _currentFingerId = touch.fingerId;

                if (CurrState == SlideTouchRecognizerState.Idle)
                {
                    _initialPos = new Vector2(touch.position.x, touch.position.y);
                }
                CurrState = SlideTouchRecognizerState.Pending;

                // _resetDelta is true after every Reset, so a new touch normally clears the
                // previous drag's delta here.
                if (_resetDelta)
                {
                    _customDelta = Vector2.zero;
                    _resetDelta = false;
                    return;
                }

                _resetDelta = true;
            };

            OnTouchMove = (touch) =>
            {
                if (touch.fingerId != _currentFingerId)
                {
                    return;
                }

                // The sign of start minus current does not affect the axis choice, because
                // GestureDirection compares absolute values.
                _currentMoveVector = _initialPos - touch.position;

                if (touch.deltaPosition.x != 0)
                {
                    _customDelta = touch.deltaPosition;
                }

                // With Radius 5, a touch starting at (100, 100) and moving to (104, 103) is 5
                // away, so it leaves Pending; |-4| ≥ |-3| makes it Horizontal, and
                // OnHorizontalMove receives 104 - 100 = 4. OnBeginDrag fires only on this
                // crossing, because the state then leaves Pending.
                if (CurrState == SlideTouchRecognizerState.Pending && IsOutOfRadiusTrigger(touch.position))
                {
                   SlideTouchRecognizerState d = GestureDirection(_currentMoveVector);

                    if (OnBeginDrag != null)
                    {
                        OnBeginDrag();
                    }

                    if (d != SlideTouchRecognizerState.Ended)
                    {
                        CurrState = d;
                    }
                }

                if (CurrState == SlideTouchRecognizerState.Horizontal && OnHorizontalMove != null)
                {
                    OnHorizontalMove(touch.position.x - _initialPos.x);
                }

                if (CurrState == SlideTouchRecognizerState.Vertical && OnVerticalMove != null)
                {
                    OnVerticalMove(touch.position.y - _initialPos.y);
                }
            };

            OnTouchEnd = (touch) =>
            {
                if (touch.fingerId != _currentFingerId)
                {
                    return;
                }

                // A touch that never left Pending ends without calling OnDragEnd.
                if (CurrState == SlideTouchRecognizerState.Horizontal || CurrState == SlideTouchRecognizerState.Vertical)
                {
                    if (OnDragEnd != null)
                    {
                        OnDragEnd(touch, _customDelta, CurrState);
                    }
                }

                Reset();
            };

            OnFingerOut = (touch) =>
            {
                if (OnDragEnd != null && (CurrState == SlideTouchRecognizerState.Horizontal || CurrState == SlideTouchRecognizerState.Vertical))
                {
                    OnDragEnd(touch, _customDelta, CurrState);
                }

                Reset();
            };

            // Unlike end and finger-out, a cancel reports any state,
            // including Pending.
            onTouchCancelled = (touch) =>
            {
                if (OnDragEnd != null)
                {
                    OnDragEnd(touch,_customDelta, CurrState);
                }

                Reset();
            };

            Reset();
        }

        private void Reset()
        {
            _initialPos = Vector2.zero;
            CurrState = SlideTouchRecognizerState.Idle;
            _currentFingerId = -1;
            _resetDelta = true;
        }

        private bool IsOutOfRadiusTrigger(Vector2 currPos)
        {
            return (currPos - _initialPos).magnitude >= Radius;
        }

        /// <summary>
        /// A tie between the two axes goes to Horizontal.
        /// </summary>
        private SlideTouchRecognizerState GestureDirection(Vector2 currPos)
        {
            return Math.Abs(currPos.x) >= Math.Abs(currPos.y) ? SlideTouchRecognizerState.Horizontal : SlideTouchRecognizerState.Vertical;
        }
    }
}
