/*
 * Sizes and positions a UI element in cells of the grid defined by its Handler's RectTransform and
 * cell counts. Recalculate pins the pivot and anchors to the top-left, computes the cell size and
 * applies the size through a LayoutElement or else through sizeDelta. Unless ScaleOnly is set, it
 * then places the element by cell offsets from the handler's position. OnEnable registers the
 * element with its Handler once, so the handler can recalculate it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Layout
{
    public class LayoutGridElement : LayoutGridBaseElement
    {
        public bool ScaleOnly;

        public Vector2 RelativePosition;

        public bool IgnoreXAxis;

        public bool IgnoreYAxis;

        public Vector2 RelativeScale;

        public bool IgnoreXAxisScale;

        public bool IgnoreYAxisScale;

        public AspectRatioFitter.AspectMode AspectMode;

        public override void Recalculate()
        {
            RectTransform gridRect = this.Handler.GetComponent<RectTransform>();
            RectTransform rectTransform = this.GetComponent<RectTransform>();

            // Putting the pivot and both anchors at the top-left (0, 1) makes sizeDelta equal the
            // real size and puts transform.position at the element's top-left corner.
            rectTransform.pivot = rectTransform.anchorMax = rectTransform.anchorMin = new Vector2(0, 1);

            // Example: a 1200 by 600 handler with 12 by 6 cells gives 100 by 100 cells, and
            // RelativeScale (3, 0.5) then gives 300 by 50. Zero cell counts give infinite or NaN
            // values, which the IsCorrect check discards.
            float newWidth = gridRect.rect.size.x / this.Handler.HorizontalCells;
            float newHeight = gridRect.rect.size.y / this.Handler.VerticalCells;

            float width = rectTransform.sizeDelta.x;
            float height = rectTransform.sizeDelta.y;

            if (!this.IgnoreXAxisScale)
            {
                width = newWidth * this.RelativeScale.x;
            }

            if (!this.IgnoreYAxisScale)
            {
                height = newHeight * this.RelativeScale.y;
            }

            switch (this.AspectMode)
            {
                case AspectRatioFitter.AspectMode.HeightControlsWidth:
                    height = width;
                    break;
                case AspectRatioFitter.AspectMode.WidthControlsHeight:
                    width = height;
                    break;
                default:
                    break;
            }


            if (this.IsCorrect(width) && this.IsCorrect(height))
            {
                // With a LayoutElement, the size goes into its preferred and minimum values with
                // flexibility set to zero, so a parent layout group keeps it exact. Ignored axes
                // are left untouched there, and sizeDelta is not written.
                var layoutElement = rectTransform.GetComponent<LayoutElement>();
                if (layoutElement != null)
                {
                    if (!this.IgnoreXAxisScale)
                    {
                        layoutElement.preferredWidth = layoutElement.minWidth = width;
                        layoutElement.flexibleWidth = 0;
                    }

                    if (!this.IgnoreYAxisScale)
                    {
                        layoutElement.preferredHeight = layoutElement.minHeight = height;
                        layoutElement.flexibleHeight = 0;
                    }
                }
                else
                {
                    rectTransform.sizeDelta = new Vector2(width, height);
                }
            }

            if (!this.ScaleOnly)
            {
                Vector3 parent = this.Handler.transform.position;

                float newPositionX;

                if (this.IgnoreXAxis)
                {
                    newPositionX = this.transform.position.x;
                }
                else
                {
                    // Offsets are in the handler's local units, so lossyScale converts them to
                    // world units; y is subtracted so that rows grow downward.
                    newPositionX = parent.x + (this.RelativePosition.x * newWidth * gridRect.lossyScale.x);
                }

                float newPositionY;

                if (this.IgnoreYAxis)
                {
                    newPositionY = this.transform.position.y;
                }
                else
                {
                    newPositionY = parent.y - (this.RelativePosition.y * newHeight * gridRect.lossyScale.y);
                }

                if (this.IsCorrect(newPositionX) && this.IsCorrect(newPositionY))
                {
                    this.transform.position = new Vector2(newPositionX, newPositionY);
                }
            }
        }

        private bool IsCorrect(float value)
        {
            if (float.IsNaN(value))
            {
                return false;
            }
            if (float.IsInfinity(value))
            {
                return false;
            }

            return true;
        }

        public override void RegisterToHandler()
        {
            if (this.Handler == null)
            {
                return;
            }

            // Adding only when absent avoids duplicates in the list, and removing the handler
            // before adding it leaves exactly one subscription to LayoutChanged.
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

        /// <summary>
        /// Returns sizeDelta, which is the element's size once Recalculate has set its anchors
        /// together.
        /// </summary>
        public Vector2 GetScale()
        {
            RectTransform rectTransform = this.GetComponent<RectTransform>();

            return rectTransform.sizeDelta;
        }
    }
}
