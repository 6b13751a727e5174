/*
 * Sets the font size of a legacy Text, a TextMeshProUGUI, or both on the same object from the
 * height of one cell in its Handler's grid. It registers itself with that handler when enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Layout
{
    public class LayoutGridTextElement : LayoutGridBaseElement
    {
        public float RelativeHeight;

        [System.Obsolete]
        private UnityEngine.UI.Text _text;

        private TMPro.TextMeshProUGUI _textPro;

        public override void Recalculate()
        {
            if (this.Handler == null)
            {
                return;
            }

            RectTransform gridRect = this.Handler.GetComponent<RectTransform>();

            if (gridRect == null)
            {
                return;
            }

            // Example: a handler 600 high with 12 rows gives 50, and a RelativeHeight of 0.5 then
            // gives a font size of 25 after truncation.
            float newHeight = gridRect.rect.size.y / this.Handler.VerticalCells;

            // The components are looked up on each call, so one added later is picked up on the
            // next recalculation.
            _text = this.GetComponent<UnityEngine.UI.Text>();
            _textPro = this.GetComponent<TMPro.TextMeshProUGUI>();

            if (_text != null)
            {
                _text.fontSize = (int)(newHeight * this.RelativeHeight);
            }

            if (_textPro != null)
            {
                _textPro.fontSize = (int)(newHeight * this.RelativeHeight);
            }
        }

        public override void RegisterToHandler()
        {
            if (this.Handler == null)
            {
                return;
            }

            // Each element is added once, and its handler is removed before being added so it is
            // attached only one time.
            if (!this.Handler.RegisteredElements.Contains(this))
            {
                this.Handler.RegisteredElements.Add(this);
                this.Handler.LayoutChanged -= this.Recalculate;
                this.Handler.LayoutChanged += this.Recalculate;
            }
        }

        public void OnEnable()
        {
            this.RegisterToHandler();
        }
    }
}
