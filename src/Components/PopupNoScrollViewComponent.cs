/*
 * Sizes a popup as a percentage of a reference RectTransform, which by default is the parent's,
 * with each percentage capped at 85%. Start picks the reference when none is assigned and resizes
 * once; Update resizes again each frame while AutoResize is set. Resize writes sizeDelta only when
 * the computed size differs from the cached one. Destruction raises onDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class PopupNoScrollViewComponent : MonoBehaviour
    {
        public GameObject Content;
        public Text title;
        public RectTransform popupRectTransform;
        public UnityEvent onDestroy;
        public float WidthPercentage = 83.3333f;
        public float HeightPercentage = 83.3333f;
        public bool AutoResize = true;

        /// <summary>
        /// Its rect sets the maximum size; if left null, Start takes the parent's RectTransform, so
        /// the parent is expected to carry one.
        /// </summary>
        public RectTransform _resizeModel;
        private float _width;
        private float _height;
        private float _maxWidth;
        private float _maxHeight;

        void Start()
        {
            if (_resizeModel == null)
            {
                _resizeModel = transform.parent.GetComponent<RectTransform>();
            }
            Resize();
        }

        void Update()
        {
            if (!AutoResize) return;

            Resize();
        }

        void Resize()
        {
            _maxWidth = _resizeModel.rect.width;
            _maxHeight = _resizeModel.rect.height;

            // The percentage fields become fractions capped at 0.85, so the defaults of 83.3333 become
            // about 0.833: an 1000 px wide model gives about 833 px.
            var w = _maxWidth * Mathf.Min(WidthPercentage / 100f, 0.85f);
            var h = _maxHeight * Mathf.Min(HeightPercentage / 100f, 0.85f);
            // Comparing against the cached size skips the sizeDelta write on frames where the
            // model's rect has not changed.
            if (w != _width || h != _height)
            {
                _width = w;
                _height = h;
                popupRectTransform.sizeDelta = new Vector2(_width, _height);
            }

        }

        public void Destroy()
        {
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            onDestroy?.Invoke();
        }
    }
}
