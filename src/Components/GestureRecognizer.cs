/*
 * Turns touch movement into up, down, left and right swipe callbacks. Update follows the first
 * finger it sees, records where and when it went down and its offset since then, and clears that
 * state when any touch ends or is cancelled. While the finger moves, a swipe is judged by speed.
 * At the end or on cancel, if nothing has fired yet, it is judged by distance. Once a move check
 * fires a callback, no further checks run for that touch.
 */
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class GestureRecognizer : TouchReceiver
    {
        #region Members

        /// <summary>
        /// Minimum offset in pixels along the main axis for a swipe judged at touch end.
        /// </summary>
        public float GestureMoveThreshold = 20;
        /// <summary>
        /// Seconds within which a swipe must happen, used by both checks.
        /// </summary>
        public float GestureTimeThreshold = 2;
        /// <summary>
        /// Minimum speed, in pixels per second, for a swipe judged while the finger moves.
        /// </summary>
        public float GestureSpeedThreshold = 100;
        /// <summary>
        /// -1 means no finger is being tracked.
        /// </summary>
        private int _currentTouchFingerId = -1;

        public System.Action OnUpGesture;
        public System.Action OnDownGesture;
        public System.Action OnLeftGesture;
        public System.Action OnRightGesture;

        private float _initialTouchTime;
        private Vector2 _initialTouchPosition;

        public Vector2 FingerMoveVector;

        public float XVelocity;
        public float YVelocity;

        /// <summary>
        /// Becomes true once a move check fires a callback, and blocks later checks until
        /// ResetTouch.
        /// </summary>
        private bool _gestureAlreadyReceived = false;

        #endregion

        #region Methodes

        /// <summary>
        /// The base Init runs first; these handlers are then assigned to the base class's move, end
        /// and cancel callbacks.
        /// </summary>
        void Start()
        {
            Init();

            OnTouchMove = delegate (Touch touch)
            {
                if (!_gestureAlreadyReceived)
                    _gestureAlreadyReceived = CheckGestureMove();
            };

            OnTouchEnd = delegate (Touch touch)
            {
                if (!_gestureAlreadyReceived)
                    CheckGestureOnEnd();
            };

            onTouchCancelled = delegate (Touch touch)
            {
                if (!_gestureAlreadyReceived)
                    CheckGestureOnEnd();
            };
        }

        // Update called once per frame
        void Update()
        {
            if (Input.touchCount > 0)
            {
                foreach (Touch touch in Input.touches)
                {
                    // The first touch found while no finger is tracked becomes the tracked one,
                    // with its start position and time recorded.
                    if (_currentTouchFingerId == -1)
                    {
                        _initialTouchPosition = touch.position;
                        _currentTouchFingerId = touch.fingerId;
                        _initialTouchTime = Time.time;
                    }

                    if (_currentTouchFingerId == touch.fingerId)
                    {
                        FingerMoveVector = touch.position - _initialTouchPosition;
                    }

                    // A touch that ends or is cancelled clears the tracking, whether or not it is
                    // the tracked finger.
                    switch (touch.phase)
                    {
                        case TouchPhase.Canceled:
                            ResetTouch();
                            break;
                        case TouchPhase.Ended:
                            ResetTouch();
                            break;
                    }
                }
            }
        }

        private void ResetTouch()
        {
            _currentTouchFingerId = -1;
            _initialTouchTime = -1;
            _gestureAlreadyReceived = false;
            FingerMoveVector = new Vector2();
        }

        bool CheckGestureMove()
        {
            float duration = Time.time - _initialTouchTime;
            // Speed is judged only between 0.2 seconds and GestureTimeThreshold after the finger
            // went down.
            if (duration < 0.2f || duration > GestureTimeThreshold)
                return false;

            // Vertical wins only when it is strictly larger, so an exact diagonal counts as
            // horizontal. Example: a 60-pixel upward move at 0.3 seconds is 200 pixels per second,
            // above the default 100, so OnUpGesture fires.
            if (Mathf.Abs(FingerMoveVector.x) < Mathf.Abs(FingerMoveVector.y))
            {
                YVelocity = FingerMoveVector.y / duration;
                if (YVelocity > GestureSpeedThreshold)
                {
                    // With no handler the method returns false, so later checks can still run for
                    // the touch.
                    if (OnUpGesture != null)
                    {
                        OnUpGesture();
                        return true;
                    }
                }
                else if (YVelocity < -GestureSpeedThreshold)
                {
                    if (OnDownGesture != null)
                    {
                        OnDownGesture();
                        return true;
                    }
                }
                return false;
            }
            else
            {
                XVelocity = FingerMoveVector.x / duration;
                if (XVelocity < -GestureSpeedThreshold)
                {
                    if (OnLeftGesture != null)
                    {
                        OnLeftGesture();
                        return true;
                    }
                }
                else if (XVelocity > GestureSpeedThreshold)
                {
                    if (OnRightGesture != null)
                    {
                        OnRightGesture();
                        return true;
                    }
                }
                return false;
            }
        }

        bool CheckGestureOnEnd()
        {
            bool ret = false;
            if (Mathf.Abs(FingerMoveVector.x) < Mathf.Abs(FingerMoveVector.y))
            {
                // Judged by distance and time. With the defaults, a move of 30 pixels after 1
                // second passes the 20-pixel and 2-second limits.
                if (FingerMoveVector.y > GestureMoveThreshold && Time.time - _initialTouchTime < GestureTimeThreshold)
                {
                    if (OnUpGesture != null)
                    {
                        OnUpGesture();
                        return true;
                    }
                    // A qualifying swipe with no handler still returns true, but the callers here
                    // ignore the result.
                    ret = true;
                }
                if (FingerMoveVector.y < -GestureMoveThreshold && Time.time - _initialTouchTime < GestureTimeThreshold)
                {
                    if (OnDownGesture != null)
                    {
                        OnDownGesture();
                        return true;
                    }
                    ret = true;
                }
                return ret;
            }
            else
            {
                if (FingerMoveVector.x < -GestureMoveThreshold && Time.time - _initialTouchTime < GestureTimeThreshold)
                {
                    if (OnLeftGesture != null)
                    {
                        OnLeftGesture();
                        return true;
                    }
                    ret = true;
                }
                if (FingerMoveVector.x > GestureMoveThreshold && Time.time - _initialTouchTime < GestureTimeThreshold)
                {
                    if (OnRightGesture != null)
                    {
                        OnRightGesture();
                        return true;
                    }
                    ret = true;
                }
                return ret;
            }
        }

        #endregion
    }
}
