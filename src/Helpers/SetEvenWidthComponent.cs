/*
 * Keeps a LayoutElement's minWidth at this RectTransform's width rounded to an even whole number:
 * 101.4 rounds to 101 and becomes 102.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Helpers
{
    public class SetEvenWidthComponent : UIBehaviour
    {
        private LayoutElement _layoutElement;
        private RectTransform _rectTransform;
        private void Update()
        {
            // Returns until Start has cached both components.
            if (_rectTransform == null)
            {
                return;
            }
            if (_layoutElement == null)
            {
                return;
            }
            int roundedWidth = Mathf.RoundToInt(_rectTransform.sizeDelta.x);
            // Skips the write when the rounded width already equals the rounded minWidth.
            if (roundedWidth == Mathf.RoundToInt(_layoutElement.minWidth))
            {
                return;
            }

            if (roundedWidth % 2 == 1)
            {
                _layoutElement.minWidth = roundedWidth + 1;
            }
            else
            {
                _layoutElement.minWidth = roundedWidth;
            }
        }

        protected override void Start()
        {
            // Adds a LayoutElement when none exists.
            _layoutElement = gameObject.GetComponent<LayoutElement>() ?? gameObject.AddComponent<LayoutElement>();
            _rectTransform = gameObject.GetComponent<RectTransform>();
        }
    }
}
