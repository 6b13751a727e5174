/*
 * Scrolls a UI container so that a chosen child ends up at the container's origin.
 * SetCurrentActiveElement rereads the container's children and takes the chosen child's offsetMin.
 * It then animates the container's anchored position toward the negated offset over
 * AnimationDuration, using ease-in-out curves. A single TweenRectTransform named "goto" is added
 * to the container on first use and reconfigured for every later move.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class IndexFollowComponent : MonoBehaviour
    {
        public float AnimationDuration = 1f;

        public bool MoveOnX = true;
        public bool MoveOnY = true;
        public bool MoveOnZ = true;

        public GameObject ElementContainer;

        /// <summary>
        /// Child RectTransforms of ElementContainer in sibling order; a child that is not a
        /// RectTransform leaves a null entry because of the "as" cast.
        /// </summary>
        private RectTransform[] _elements;

        private int _currentActiveElementIndex;

        private Vector3 _moveToApply;

        private TweenRectTransform _gotoTween;

        public void RefreshElements()
        {
            _elements = new RectTransform[ElementContainer.transform.childCount];

            for (var currentChild = 0; currentChild < ElementContainer.transform.childCount; currentChild++)
                _elements[currentChild] = ElementContainer.transform.GetChild(currentChild) as RectTransform;
        }

        public void SetCurrentActiveElement(int index)
        {
            // Rebuilt on every call, so children added or removed since the last call are counted
            // before the index is checked.
            RefreshElements();
            // An out-of-range index returns early and leaves the current index and any running
            // tween untouched; with 3 children, index 3 or -1 does nothing.
            if (index < 0 || index >= _elements.Length)
                return;

            _currentActiveElementIndex = index;
            _moveToApply = _elements[_currentActiveElementIndex].offsetMin;

            SetTweenForCurrentMove(_moveToApply);

            this.RunTween(_gotoTween.Name);
        }

        private void SetTweenForCurrentMove(Vector3 moveToApply)
        {
            if (_gotoTween == null)
            {
                // Created only once and kept in _gotoTween, so later moves reuse the same
                // component instead of stacking new ones.
                _gotoTween = ElementContainer.AddComponent<TweenRectTransform>();
                _gotoTween.Name = "goto";
            }
            _gotoTween.Duration = AnimationDuration;
            _gotoTween.PosXCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            _gotoTween.PosYCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            _gotoTween.PosZCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            // The start is read at call time, so a move requested mid-animation begins from
            // wherever the container currently is.
            _gotoTween.FromPosition = (ElementContainer.transform as RectTransform).anchoredPosition3D;
            // The target is read from the field _moveToApply. Example: a child offsetMin of (200,
            // -50) with MoveOnX and MoveOnY set gives x = -200 and y = 50; a disabled axis keeps
            // its current value, and z keeps its current value either way.
            _gotoTween.ToPosition = new Vector3(
                                                MoveOnX ? -_moveToApply.x : (ElementContainer.transform as RectTransform).anchoredPosition3D.x,
                                                MoveOnY ? -_moveToApply.y : (ElementContainer.transform as RectTransform).anchoredPosition3D.y,
                                                MoveOnZ ? (ElementContainer.transform as RectTransform).anchoredPosition3D.z : (ElementContainer.transform as RectTransform).anchoredPosition3D.z
                                               );
            _gotoTween.Method = TweenMethod.Manual;
        }
    }
}
