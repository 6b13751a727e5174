/*
 * Lays out children in a grid whose column count follows the available width and whose height
 * grows with the number of rows. Each layout pass computes target cell positions scaled by
 * progress, records them, then puts the children back where they were. FixedUpdate raises progress
 * toward 1 and UpdateChild moves the children between the recorded old and new positions. So
 * changes in layout are shown as an animation instead of a jump.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Layout child layout elements in a fluid grid like fashion.
    /// </summary>
    public class FluidGridLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Which of the four corners that the first cell should be placed in.
        /// </summary>
        public enum Corner
        {
            UpperLeft = 0,
            UpperRight = 1,
            LowerLeft = 2,
            LowerRight = 3
        }

        /// <summary>
        /// Which of the two axes to primarily align cells along.
        /// </summary>
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        /// <summary>
        /// Animation factor from 0 to 1. Target positions are multiplied by it, so at 0 every cell
        /// sits at the origin on both axes.
        /// </summary>
        public float progress
        {
            get { return m_Progress; }
            set { SetProperty(ref m_Progress, value); }
        }

        [SerializeField]
        protected FluidGridLayoutGroup.Corner m_StartCorner = FluidGridLayoutGroup.Corner.UpperLeft;

        public FluidGridLayoutGroup.Corner startCorner
        {
            get
            {
                return this.m_StartCorner;
            }
            set
            {
                base.SetProperty<FluidGridLayoutGroup.Corner>(ref this.m_StartCorner, value);
            }
        }

        [SerializeField]
        protected FluidGridLayoutGroup.Axis m_StartAxis = FluidGridLayoutGroup.Axis.Horizontal;

        public FluidGridLayoutGroup.Axis startAxis
        {
            get
            {
                return this.m_StartAxis;
            }
            set
            {
                base.SetProperty<FluidGridLayoutGroup.Axis>(ref this.m_StartAxis, value);
            }
        }

        /// <summary>
        /// The size to use for each cell in the grid.
        /// </summary>
        [SerializeField]
        protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField]
        protected float m_Progress = 0;

        public Vector2 cellSize
        {
            get
            {
                return this.m_CellSize;
            }
            set
            {
                base.SetProperty<Vector2>(ref this.m_CellSize, value);
            }
        }

        [SerializeField]
        protected Vector2 m_Spacing = Vector2.zero;

        public Vector2 spacing
        {
            get
            {
                return this.m_Spacing;
            }
            set
            {
                base.SetProperty<Vector2>(ref this.m_Spacing, value);
            }
        }




        /// <summary>
        /// Protected so instances are made by Unity as a component rather than constructed
        /// directly.
        /// </summary>
        protected FluidGridLayoutGroup()
        { }

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();

            // The minimum width is one cell plus padding, so a single column always fits.
            SetLayoutInputForAxis(padding.horizontal + cellSize.x, 0, 1, 0);
        }

        public override void CalculateLayoutInputVertical()
        {
            // The 0.001 keeps rounding from losing a column. With width 330, padding 10, spacing
            // 10 and cell 100, (330−10+10+0.001)/110 is about 3.00001, giving 3 columns.
            int column = Mathf.FloorToInt((float)((rectTransform.rect.size.x - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
            if (column < 1)
                column = 1;
            // With 7 children and 3 columns this gives 3 rows, so the minimum height is padding +
            // 3 cells + 2 spacings.
            int minRows = Mathf.CeilToInt((float)rectChildren.Count / column);
            float minHeight = padding.vertical + cellSize.y * minRows + spacing.y * (minRows - 1);
            SetLayoutInputForAxis(minHeight, 0, 1, 1);
        }

        public override void SetLayoutHorizontal()
        {
            SetCellsAlongAxis(0);
        }

        public override void SetLayoutVertical()
        {
            SetCellsAlongAxis(1);
        }

        /// <summary>
        /// Per-child anchored positions before and after the latest layout pass, indexed like
        /// rectChildren.
        /// </summary>
        Vector2[] oldPosition = new Vector2[1];
        Vector2[] newPosition = new Vector2[1];

        private void SetCellsAlongAxis(int axis)
        {
            // Is called on game start
            if (rectChildren.Count > oldPosition.Length)
            {
                // More children than tracked slots restarts the animation from 0 and grows both
                // arrays. The arrays never shrink.
                progress = 0;
                oldPosition = new Vector2[rectChildren.Count];
                newPosition = new Vector2[rectChildren.Count];
            }
            

            // Compute the column of elements
            int column = Mathf.FloorToInt((float)((rectTransform.rect.size.x - padding.horizontal + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
            if (column < 1)
                column = 1;
            int rowCount = Mathf.CeilToInt((float)rectChildren.Count / (float)column);

            // The number of cells along the axis being laid out: columns for X, rows for Y.
            int cellCountOnAxis = axis == 0 ? column : rowCount;
            int cellsPerMainAxis = startAxis == Axis.Horizontal ? column : rowCount;

            // The corner enum packs right as odd and lower as 2 or 3. LowerRight (3) gives cornerX
            // 1 and cornerY 1.
            int cornerX = (int)startCorner % 2;
            int cornerY = (int)startCorner / 2;

            int cornerOnMainAxis = axis == 0 ? cornerX : cornerY;
            
            float requiredSpaceWithoutPadding = cellCountOnAxis * cellSize[axis] + (cellCountOnAxis - 1) * spacing[axis];
            float startOffset = GetStartOffset(axis, requiredSpaceWithoutPadding);

            for (int i = 0; i < rectChildren.Count; i++)
            {
                // With horizontal start and 3 per row, child 4 gets index 4%3=1 on X and 4/3=1 on
                // Y.
                int positionOnMainAxis = ((axis == (int)startAxis) ? (i % cellsPerMainAxis) : (i / cellsPerMainAxis));

                // Mirrors the index when the start corner is on the far side, so index 0 of 3
                // becomes 2.
                if (cornerOnMainAxis == 1)
                    positionOnMainAxis = cellCountOnAxis - 1 - positionOnMainAxis;

                oldPosition[i][axis] = rectChildren[i].anchoredPosition[axis];
                // The whole offset, padding and alignment included, is scaled by progress, so at
                // 0.5 each cell is halfway from the origin to its final place.
                SetChildAlongAxis(rectChildren[i], axis, (startOffset + (cellSize[axis] + spacing[axis]) * positionOnMainAxis) * progress, cellSize[axis]);
                newPosition[i][axis] = rectChildren[i].anchoredPosition[axis];

                // Undoes what SetChildAlongAxis just moved. Visible motion comes only from
                // UpdateChild's interpolation.
                rectChildren[i].anchoredPosition = oldPosition[i];
            }

        }

        private void FixedUpdate()
        {
            if (m_Progress < 1)
            {
                // Writing the field skips SetProperty's dirtying, and UpdateChild marks the layout
                // dirty instead. At 0.1 per second of fixed time, the animation takes about 10
                // seconds.
                m_Progress += Time.fixedDeltaTime * 0.1f;
                UpdateChild();
            }
            else
            {
                // Clamps an overshoot to exactly 1 and applies one last update, after which
                // FixedUpdate does nothing until progress is reset.
                if (progress > 1)
                {
                    progress = 1;
                    UpdateChild();
                }
            }
        }

        private void UpdateChild()
        {
            for (int i = 0; i < rectChildren.Count; i++)
            {
                var x = Mathf.Lerp(oldPosition[i].x, newPosition[i].x, progress);
                var y = Mathf.Lerp(oldPosition[i].y, newPosition[i].y, progress);
                rectChildren[i].anchoredPosition = new Vector2(x, y);
            }

            // Marking dirty triggers a new layout pass, which records fresh old and new positions
            // for the next step.
            SetDirty();
        }
    }
}
