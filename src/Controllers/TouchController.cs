/*
 * Turns raw touches into callbacks on TouchReceiver components. On each frame with touches, it
 * follows one finger and raycasts the UI under it through the EventSystem. For every hit tagged
 * "Collider", it passes the touch phase to the TouchReceiver components on that object's parent,
 * if they have focus. Receivers recorded on the previous frame but not hit now get OnFingerOut.
 * The followed finger id and the two per-frame dictionaries are the state kept between frames.
 */
using System.Collections.Generic;
using Assets.Scripts.Components;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Controllers
{
    public class TouchController : MonoBehaviour
    {
        private Ray _raycast;
        private RaycastHit2D[] _hitPoints;
        private TouchReceiver[] _receivers;
        private bool _stopRaycast;

        /// <summary>
        /// Receivers touched on the previous frame. They are compared with _currentTouchs to
        /// detect when the finger leaves a receiver.
        /// </summary>
        private Dictionary<TouchReceiver, Touch> _previousTouchs;
        private Dictionary<TouchReceiver, Touch> _currentTouchs;

        /// <summary>
        /// -1 means no finger is followed; the first touch seen then becomes the followed one until
        /// its phase is Ended or Canceled. Example: fingers 3 and 5 are down and 3 is seen first,
        /// so 5 is ignored until 3 lifts.
        /// </summary>
        private int _currentTouchFingerId = -1;

        public Camera MainCam;

        #region instance

        private static TouchController _instance;
        /// <summary>
        /// Null until Start has run.
        /// </summary>
        public static TouchController Instance { get { return _instance; } }

        #endregion

        void Start()
        {
            _instance = this;
            _currentTouchs = new Dictionary<TouchReceiver, Touch>();

            // Falls back to the root controller's camera when none is assigned in the inspector.
            if(MainCam == null)
            {
                MainCam = RootController.Instance.MainCamera;
            }
        }

        #region iOS raycast

        private List<RaycastResult> _overlayResults;
        private bool _shouldBreak;

        /// <summary>
        /// Runs once every rendered frame. When no touch is present, nothing is
        /// swapped, so OnFingerOut is not raised for receivers that were under the finger.
        /// </summary>
        void Update()
        {
            if (Input.touchCount > 0)
            {
                // The old current set becomes the previous frame's set and a fresh one is filled,
                // so the comparison at the end sees exactly this frame's hits.
                _previousTouchs = _currentTouchs;
                _currentTouchs = new Dictionary<TouchReceiver, Touch>();

                foreach (Touch touch in Input.touches)
                {
                    //Let's task the first one only
                    if (_currentTouchFingerId == -1)
                    {
                        _currentTouchFingerId = touch.fingerId;
                    }

                    if (_currentTouchFingerId != touch.fingerId)
                        continue;

                    _stopRaycast = false;

                    _overlayResults = new List<RaycastResult>();
                    _receivers = null;

                    EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current)
                    {
                        position = touch.position
                    }, _overlayResults);

                    _shouldBreak = false;
                    foreach (RaycastResult result in _overlayResults)
                    {
                        // Only hits tagged "Collider" count.
                        if (result.gameObject.tag != "Collider")
                            continue;
                        if (_shouldBreak)
                            break;
                        if (result.gameObject != null)
                        {
                            // Because _gameObject is now in the button gameobject... there are other way to achieve this but this solution
                            // would suppose a lot of prefab reworking
                            _receivers = result.gameObject.transform.parent.GetComponents<TouchReceiver>();
                            if (_receivers != null && _receivers.Length >= 1)
                            {
                                foreach (TouchReceiver receiver in _receivers)
                                {
                                    if (_shouldBreak)
                                        break;
                                    // A receiver reached through two hits in one frame is
                                    // dispatched only once.
                                    if (receiver != null && !_currentTouchs.ContainsKey(receiver))
                                    {
                                        CheckReceiver(receiver, touch);

                                        if(receiver.StopRaycast)
                                        {
                                            // A receiver with StopRaycast set ends both loops, so
                                            // receivers later in the hit list get nothing this
                                            // frame.
                                            _shouldBreak = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Ending the followed touch frees the id, so the next touch seen becomes the
                    // followed one; its receivers already got OnTouchEnd above.
                    switch (touch.phase)
                    {
                        case TouchPhase.Canceled:
                        case TouchPhase.Ended:
                            ResetTouch();
                            break;
                    }
                }

                // Each receiver that was left receives the Touch it saw on the earlier frame.
                foreach (KeyValuePair<TouchReceiver, Touch> oldReceiver in _previousTouchs)
                {
                    if (!_currentTouchs.ContainsKey(oldReceiver.Key))
                    {
                        if (oldReceiver.Key.OnFingerOut != null)
                        {
                            oldReceiver.Key.OnFingerOut(oldReceiver.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check functions we use in TouchReceiver instance
        /// </summary>
        private void CheckReceiver(TouchReceiver receive, Touch touch)
        {

            // Receivers without focus are not recorded, so one that loses focus under the finger
            // also gets OnFingerOut.
            if (receive != null && receive.HasFocus())
            {
                _currentTouchs.Add(receive, touch);

                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        if (receive.OnTouchBegin != null)
                        {
                            receive.OnTouchBegin(touch);
                        }
                        break;
                    case TouchPhase.Stationary:
                        if (receive.OnTouchStationary != null)
                        {
                            receive.OnTouchStationary(touch);
                        }
                        break;
                    case TouchPhase.Moved:
                        if (receive.OnTouchMove != null)
                        {
                            receive.OnTouchMove(touch);
                        }
                        break;
                    case TouchPhase.Ended:
                        if (receive.OnTouchEnd != null)
                        {
                            receive.OnTouchEnd(touch);
                        }
                        break;
                    case TouchPhase.Canceled:
                        if (receive.onTouchCancelled != null)
                        {
                            receive.onTouchCancelled(touch);
                        }
                        break;
                }
            }
        }

        private void ResetTouch()
        {
            _currentTouchFingerId = -1;
        }

        /// <summary>
        /// Scales a vertical pixel delta to a reference height of 1920 divided by the aspect ratio.
        /// Example: on 1280x720 the ratio is 1.78 and the reference height is 1080, so a 10 px move
        /// gives 15; on 1920x1080 it gives 10.
        /// </summary>
        private float GetYScreenMoveFromTouchMove(float touchDelta)
        {
            float _ratioWidth = (float)Screen.width / (float)Screen.height;
            float _targetWidth = 1920f / _ratioWidth;

            return (touchDelta * _targetWidth) / Screen.height;
        }

        /// <summary>
        /// Scales a horizontal pixel delta to a 1920-wide reference: on a 1280-wide screen a 10 px
        /// move gives 15.
        /// </summary>
        private float GetXScreenMoveFromTouchMove(float touchDelta)
        {
            float _ratioWidth = (float)Screen.width / (float)Screen.height;
            float _targetWidth = 1920f / _ratioWidth;

            return (touchDelta * 1920f) / Screen.width;
        }

        #endregion
    }
}
