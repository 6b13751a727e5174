using UnityEngine;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// This script set childs Rects anchored Position to top, to match parent rect
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    [ExecuteInEditMode]
    public class SetAnchoredPositionToTop : MonoBehaviour
    {

        readonly Vector3[] _corners = new Vector3[4];

        readonly Vector3[] _parentCorners = new Vector3[4];

        private RectTransform _rectTransform;
        private RectTransform _parentRectTransform;

        void Start()
        {
            _rectTransform = transform as RectTransform;
            _parentRectTransform = transform.parent as RectTransform;

            if (_rectTransform != null)
            {
                // The rect stretches across the parent's width and is anchored to its top edge.
                _rectTransform.anchorMin = new Vector2(0, 1);
                _rectTransform.anchorMax = new Vector2(1, 1);
            }
        }

        /// <summary>
        /// On update check if child height is smaller than container, if so, anchor to top
        /// </summary>
        void Update()
        {
            if (_rectTransform != null)
            {
                if (_parentRectTransform != null)
                {
                    // Local corners let each height be measured in its own rect's units.
                    _rectTransform.GetLocalCorners(_corners);
                    _parentRectTransform.GetLocalCorners(_parentCorners);

                    //if child height is smaller than container, anchor to top
                    if (_corners[1].y - _corners[0].y < _parentCorners[1].y - _parentCorners[0].y)
                    {
                        // A shorter child is put back on the top anchor. A taller one keeps its
                        // position, so it can still be scrolled.
                        _rectTransform.anchoredPosition = new Vector2(0, 0);
                    }
                }
            }
        }
    }
}
