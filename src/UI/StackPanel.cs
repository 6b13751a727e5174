/*
 * Lays children out side by side or top to bottom, each taking a share of the panel in proportion
 * to its LayoutElement minimum width or height. The work is done in the layout-input passes by
 * setting anchors, so the set passes are empty. The summed minimum is written to the panel's own
 * LayoutElement as its preferred size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    [ExecuteInEditMode]
    public class StackPanel : LayoutGroup
    {
        public enum DirectionEnum
        {
            Horizontal,
            Vertical
        }

        public DirectionEnum Direction;


        public override void CalculateLayoutInputHorizontal()
        {
            Refresh();
        }

        public override void CalculateLayoutInputVertical()
        {
            Refresh();
        }

        /// <summary>
        /// The first pass records each child's minimum and the running total that ends at it. For
        /// minimums of 100, 50 and 50 the ends are 100, 150 and 200, so the second horizontal child
        /// spans anchors 0.5 to 0.75. Vertical layout mirrors this from the top, with the first
        /// child spanning 0.5 to 1.
        /// </summary>
        void Refresh()
        {
            var childrenMin = new float[transform.childCount];
            var childrenSize = new float[transform.childCount];

            float total = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i) as RectTransform;
                if(child == null)
                    continue;
                var layout = child.GetComponent<LayoutElement>();
                // Children without a LayoutElement, or marked ignoreLayout, add nothing and keep
                // zeros, which gives them a zero-size span at the left or top edge.
                if(layout == null || layout.ignoreLayout)
                    continue;

                if (Direction == DirectionEnum.Horizontal)
                {
                    total += layout.minWidth;
                    childrenMin[i] = layout.minWidth;
                }
                else
                {
                    total += layout.minHeight;
                    childrenMin[i] = layout.minHeight;
                }
                childrenSize[i] = total;
            }

            var corners = new Vector3[4];
            rectTransform.GetLocalCorners(corners);

            if (Direction == DirectionEnum.Horizontal)
            {
                // Expects a LayoutElement on the panel itself.
                this.rectTransform.GetComponent<LayoutElement>().preferredWidth = total;
            }
            else
            {
                this.rectTransform.GetComponent<LayoutElement>().preferredHeight = total;
            }

            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i).transform as RectTransform;
                if(child == null)
                    continue;

                // A centred pivot and zero offsets make each child fill exactly its anchor span.
                child.pivot = new Vector2(.5f, .5f);
                if (Direction == DirectionEnum.Horizontal)
                {

                    child.anchorMin = new Vector2((childrenSize[i] - childrenMin[i]) / total, 0);
                    child.anchorMax = new Vector2(childrenSize[i] / total, 1);
                }
                else
                {
                    child.anchorMin = new Vector2(0, 1f - childrenSize[i] / total);
                    child.anchorMax = new Vector2(1, 1f - (childrenSize[i] - childrenMin[i]) / total);
                }

                child.offsetMin = new Vector2(0, 0);
                child.offsetMax = new Vector2(0, 0);
                
            }

        }

        public override void SetLayoutHorizontal()
        {
        }

        public override void SetLayoutVertical()
        {
        }

    }
}
