/*
 * Watches whether this RectTransform has left the vertical span of a mask rectangle, raising
 * OnOutFocus once when it leaves and OnInFocus once when it comes back. Both rectangles' world
 * corners are re-read every frame, so moving either the element or the mask is picked up.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Components
{
    public class OutOfMaskBehaviourComponent : MonoBehaviour
    {

        /// <summary>
        /// Starts true, so nothing fires until the element is first found outside the mask.
        /// </summary>
        private bool _isVisible = true;
        public RectTransform ParentMask;
        private RectTransform _rectTransform;

        private Vector3[] _maskCorner;
        private Vector3[] _corners;
        public UnityEvent OnOutFocus;
        public UnityEvent OnInFocus;

        private void Start()
        {
            _rectTransform = transform as RectTransform;
            _maskCorner = GetCorners(ParentMask);
        }

        private void Update()
        {
            if (OnInFocus == null && OnOutFocus == null)
            {
                return;
            }

            _corners = GetCorners(_rectTransform);
            _maskCorner = GetCorners(ParentMask);

            // World corners run bottom-left, top-left, top-right, bottom-right, so index 0 gives
            // the bottom and 1 the top: the element counts as out only when it is fully above or
            // fully below the mask, and any partial overlap counts as visible.
            if (_corners[0].y > _maskCorner[1].y || _corners[1].y < _maskCorner[0].y)
            {
                if (!_isVisible)
                {
                    return;
                }

                if (OnOutFocus != null)
                {
                    OnOutFocus.Invoke();
                }

                _isVisible = false;
            }
            else if(!_isVisible)
            {
                if (OnInFocus != null)
                {
                    OnInFocus.Invoke();
                }

                _isVisible = true;
            }
        }

        private Vector3[] GetCorners(RectTransform tr)
        {
            var r = new Vector3[4];
            tr.GetWorldCorners(r);
            return r;
        }
    }
}
