/*
 * Sizes a UI Text from the height of cells laid over a parent RectTransform. The cell height is
 * the parent height divided by VerticalCells, and the target font size is that height times
 * RelativeSizeText, truncated. Start fetches the Text, and Update recalculates every frame while
 * ForceUpdate is set or after the parent's size changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Layout
{
    [ExecuteInEditMode]
    public class GridElementText : MonoBehaviour
    {
        public bool ForceUpdate = true;

        /// <summary>
        /// When set, the font size is kept and the text is scaled instead.
        /// </summary>
        public bool UsePercent;

        public RectTransform Parent;

        public float VerticalCells;

        public float RelativeSizeText;

        private float _cellSizeY;

        private Vector2 _lastSize;

        private Text _text;

        void Start()
        {
            this._text = this.GetComponent<Text>();

            if (this.Parent == null)
            {
                return;
            }

            this.Recalculate();
        }

        public void Recalculate()
        {
            this.Configure();

            this.ApplyTransformation();
        }

        void Update()
        {
            if (this.Parent == null)
            {
                return;
            }

            if (this.Parent.rect.size != this._lastSize || this.ForceUpdate)
            {
                this.Recalculate();
            }
        }

        private void Configure()
        {
            this._lastSize = this.Parent.rect.size;

            this._cellSizeY = this._lastSize.y / this.VerticalCells;
        }

        private void ApplyTransformation()
        {
            if (this.UsePercent)
            {
                float widthBefore = LayoutUtility.GetPreferredWidth(this._text.rectTransform);
                float heightBefore = LayoutUtility.GetPreferredHeight(this._text.rectTransform);

                int fontBefore = this._text.fontSize;

                // The target font is applied for a moment and the canvases are forced to update,
                // so the preferred size can be measured at that font. The ratio of the new size to
                // the old becomes the scale, and then the font is restored. Example: a preferred
                // width of 100 before and 150 after gives an x scale of 1.5.
                this._text.fontSize = (int)(_cellSizeY * this.RelativeSizeText);

                Canvas.ForceUpdateCanvases();

                float widthAfter = LayoutUtility.GetPreferredWidth(this._text.rectTransform);
                float heightAfter = LayoutUtility.GetPreferredHeight(this._text.rectTransform);

                // Scaling is skipped when the text had no measurable size, which avoids dividing
                // by zero.
                if (widthBefore > 0f && heightBefore > 0f)
                {
                    this._text.transform.localScale = new Vector3(widthAfter / widthBefore, heightAfter / heightBefore, 1f);
                }

                this._text.fontSize = fontBefore;
            }
            else
            {
                // Clears any scale left by percent mode before setting the font directly.
                this._text.transform.localScale = Vector3.one;
                this._text.fontSize = (int)(_cellSizeY * this.RelativeSizeText);
            }

            Canvas.ForceUpdateCanvases();
        }
    }
}
