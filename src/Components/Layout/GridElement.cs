/*
 * Sizes and positions a UI element on a virtual grid laid over a parent RectTransform, in edit
 * mode as well as play mode. Recalculate first runs Configure, which stores the parent's size and
 * the cell size, and then ApplyTransformation, which sets this element's size and world position
 * in cell units. Awake, OnEnable and Update trigger it; Update does so every frame while
 * ForceUpdate is set, and otherwise only after the parent's size changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Layout
{
    [ExecuteInEditMode]
    public class GridElement : MonoBehaviour
    {
        /// <summary>
        /// With the default of true, Update recalculates every frame instead of only after a
        /// resize.
        /// </summary>
        public bool ForceUpdate = true;

        /// <summary>
        /// When set, Update draws debug lines for the grid each frame.
        /// </summary>
        public bool CanDrawGrid;

        public RectTransform Parent;

        public float HorizontalCells;

        public float VerticalCells;

        public bool ScaleOnly;

        /// <summary>
        /// Offset in cells from the parent's position, with x to the right and y downward; it is
        /// ignored when ScaleOnly is set.
        /// </summary>
        public Vector2 RelativePosition;

        public bool IgnoreXAxis;

        public bool IgnoreYAxis;

        /// <summary>
        /// Size in cells; for example, (2, 1) on 100 by 50 cells gives 200 by 50.
        /// </summary>
        public Vector2 RelativeSize;

        public bool IgnoreXAxisScale;

        public bool IgnoreYAxisScale;

        public AspectRatioFitter.AspectMode AspectMode;

        private float _cellSizeX;

        private float _cellSizeY;

        /// <summary>
        /// Parent rect size seen by the last Configure; Update compares against it to detect a
        /// resize.
        /// </summary>
        private Vector2 _lastSize;

        void Awake()
        {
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
            if (this.CanDrawGrid)
            {
                this.DrawGrid();
            }

            if (this.Parent == null)
            {
                return;
            }

            if (this.Parent.rect.size != this._lastSize || this.ForceUpdate)
            {
                this.Recalculate();
            }
        }

        private void DrawGrid()
        {
            this.Configure();

            // Lines start at the parent's world position and step by the cell size, with columns
            // to the right and rows downward.
            Vector3 start = this.Parent.transform.position;

            for (int indexHorizontal = 0; indexHorizontal < this.HorizontalCells; indexHorizontal++)
            {
                Vector3 top = new Vector3(start.x + (indexHorizontal * this._cellSizeX), start.y);
                Vector3 bottom = new Vector3(start.x + (indexHorizontal * this._cellSizeX), start.y - this._lastSize.y);

                UnityEngine.Debug.DrawLine(top, bottom, new Color(0, 1, 0, 0.5f));
            }

            for (int indexVertical = 0; indexVertical < this.VerticalCells; indexVertical++)
            {
                Vector3 left = new Vector3(start.x, start.y - (indexVertical * this._cellSizeY));
                Vector3 right = new Vector3(start.x + this._lastSize.x, start.y - (indexVertical * this._cellSizeY));

                UnityEngine.Debug.DrawLine(left, right, new Color(1, 0, 0, 0.5f));
            }
        }

        private void Configure()
        {
            Vector2 size = this.Parent.rect.size;

            this._lastSize = this.Parent.rect.size;

            // Example: a parent of 800 by 600 with 8 by 6 cells gives 100 by 100. A zero cell
            // count gives an infinite or NaN cell size, and the IsCorrect checks in
            // ApplyTransformation keep such values out of sizeDelta and position.
            this._cellSizeX = this._lastSize.x / this.HorizontalCells;
            this._cellSizeY = this._lastSize.y / this.VerticalCells;
        }

        private void ApplyTransformation()
        {
            RectTransform selfRect = this.GetComponent<RectTransform>();

            // Starting from the current size lets an ignored axis keep its present value.
            float newScaleX = selfRect.sizeDelta.x;
            float newScaleY = selfRect.sizeDelta.y;

            if (!this.IgnoreXAxisScale)
            {
                newScaleX = this._cellSizeX * this.RelativeSize.x;
            }

            if (!this.IgnoreYAxisScale)
            {
                newScaleY = this._cellSizeY * this.RelativeSize.y;
            }

            // HeightControlsWidth copies the width into the height and WidthControlsHeight copies
            // the height into the width; any other mode leaves both as they are.
            switch (this.AspectMode)
            {
                case AspectRatioFitter.AspectMode.HeightControlsWidth:
                    newScaleY = newScaleX;
                    break;
                case AspectRatioFitter.AspectMode.WidthControlsHeight:
                    newScaleX = newScaleY;
                    break;
                default:
                    break;
            }

            LayoutElement layoutElement = this.GetComponent<LayoutElement>();

            // When a LayoutElement is present, the computed size also becomes its minimum, so a
            // layout group will not shrink the element below it.
            if (layoutElement != null)
            {
                layoutElement.minWidth = newScaleX;
                layoutElement.minHeight = newScaleY;
            }

            if (this.IsCorrect(newScaleX) && this.IsCorrect(newScaleY))
            {
                selfRect.sizeDelta = new Vector2(newScaleX, newScaleY);
            }

            if (!this.ScaleOnly)
            {
                Vector3 parent = this.Parent.transform.position;

                float newPositionX;

                if (this.IgnoreXAxis)
                {
                    newPositionX = this.transform.position.x;
                }
                else
                {
                    // Cell size is in the parent's local units, so it is multiplied by the
                    // parent's lossyScale to become a world offset. Example: RelativePosition (3,
                    // 2) with 100 by 100 cells and scale 1 gives parent.x + 300 and parent.y -
                    // 200.
                    newPositionX = parent.x + (this.RelativePosition.x * this._cellSizeX * this.Parent.lossyScale.x);
                }

                float newPositionY;

                if (this.IgnoreYAxis)
                {
                    newPositionY = this.transform.position.y;
                }
                else
                {
                    newPositionY = parent.y - (this.RelativePosition.y * this._cellSizeY * this.Parent.lossyScale.y);
                }

                if (this.IsCorrect(newPositionX) && this.IsCorrect(newPositionY))
                {
                    this.transform.position = new Vector2(newPositionX, newPositionY);
                }
            }
        }

        /// <summary>
        /// Rejects NaN and infinities, which appear when a cell count is zero.
        /// </summary>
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

        /// <summary>
        /// Returns sizeDelta, which equals the element's size only when its anchors meet at one
        /// point.
        /// </summary>
        public Vector2 GetCalculatedSize()
        {
            RectTransform selfRect = this.GetComponent<RectTransform>();

            return selfRect.sizeDelta;
        }

        /// <summary>
        /// Recalculates on re-enable so that an element hidden during a parent resize catches up at
        /// once.
        /// </summary>
        private void OnEnable()
        {
            if (this.Parent == null)
            {
                return;
            }

            this.Recalculate();
        }
    }
}
