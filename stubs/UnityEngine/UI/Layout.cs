// Stands in for the Unity engine: UnityEngine.UI layout components (state only, no layout pass runs).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Holds layout settings without running a layout pass. LayoutElement stores sizes, a
    /// LayoutGroup keeps its collected children and the totals it is handed, and LayoutUtility
    /// reads those with a Text's size to answer size queries.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_MinWidth = -1f;
        [SerializeField] private float m_MinHeight = -1f;
        [SerializeField] private float m_PreferredWidth = -1f;
        [SerializeField] private float m_PreferredHeight = -1f;
        [SerializeField] private float m_FlexibleWidth = -1f;
        [SerializeField] private float m_FlexibleHeight = -1f;

        public virtual bool ignoreLayout { get => this.m_IgnoreLayout; set => this.m_IgnoreLayout = value; }
        public virtual float minWidth { get => this.m_MinWidth; set => this.m_MinWidth = value; }
        public virtual float minHeight { get => this.m_MinHeight; set => this.m_MinHeight = value; }
        public virtual float preferredWidth { get => this.m_PreferredWidth; set => this.m_PreferredWidth = value; }
        public virtual float preferredHeight { get => this.m_PreferredHeight; set => this.m_PreferredHeight = value; }
        public virtual float flexibleWidth { get => this.m_FlexibleWidth; set => this.m_FlexibleWidth = value; }
        public virtual float flexibleHeight { get => this.m_FlexibleHeight; set => this.m_FlexibleHeight = value; }
    }

    /// <summary>
    /// Base of the layout groups. No layout pass calls it by itself; a subclass or caller that
    /// calls the layout methods gets its children placed from the upper left corner.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        private readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        private Vector2 m_TotalMinSize;
        private Vector2 m_TotalPreferredSize;

        public RectOffset padding { get => this.m_Padding; set => this.SetProperty(ref this.m_Padding, value); }
        protected RectTransform rectTransform => this.GetComponent<RectTransform>();
        protected List<RectTransform> rectChildren => this.m_RectChildren;

        /// <summary>
        /// Collects the active children that do not ignore layout.
        /// </summary>
        public virtual void CalculateLayoutInputHorizontal()
        {
            this.m_RectChildren.Clear();
            for (int i = 0; i < this.transform.childCount; i++)
            {
                var rect = this.transform.GetChild(i) as RectTransform;
                if (rect == null || !rect.gameObject.activeInHierarchy)
                {
                    continue;
                }

                LayoutElement element = rect.GetComponent<LayoutElement>();
                if (element == null || !element.enabled || !element.ignoreLayout)
                {
                    this.m_RectChildren.Add(rect);
                }
            }
        }

        public abstract void CalculateLayoutInputVertical();

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        internal float GetTotalSize(int axis, bool preferred)
        {
            return preferred ? this.m_TotalPreferredSize[axis] : this.m_TotalMinSize[axis];
        }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            // totalFlexible is dropped in this stub, unlike Unity's LayoutGroup, which keeps the
            // flexible total too.
            this.m_TotalMinSize[axis] = totalMin;
            this.m_TotalPreferredSize[axis] = totalPreferred;
        }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            // Child alignment and requiredSpaceWithoutPadding are ignored here, so children always
            // start at the left or top padding. Unity offsets them by the alignment within the
            // leftover space.
            return axis == 0 ? this.m_Padding.left : this.m_Padding.top;
        }

        /// <summary>
        /// Places the child at pos from the left (axis 0) or top (axis 1) edge with the given size.
        /// </summary>
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
            {
                return;
            }

            Vector2 anchorMin = rect.anchorMin;
            Vector2 anchorMax = rect.anchorMax;
            anchorMin[axis] = anchorMax[axis] = axis == 0 ? 0f : 1f;
            rect.anchorMin = anchorMin;
            rect.anchorMax = anchorMax;
            Vector2 sizeDelta = rect.sizeDelta;
            sizeDelta[axis] = size;
            rect.sizeDelta = sizeDelta;
            Vector2 position = rect.anchoredPosition;
            position[axis] = axis == 0 ? pos + size * rect.pivot[axis] : -pos - size * (1f - rect.pivot[axis]);
            rect.anchoredPosition = position;
        }

        /// <summary>
        /// Empty here, so property changes mark nothing, whereas Unity queues a layout rebuild.
        /// </summary>
        protected void SetDirty()
        {
        }

        protected void SetProperty<T>(ref T currentValue, T newValue)
        {
            if (!Equals(currentValue, newValue))
            {
                currentValue = newValue;
                this.SetDirty();
            }
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing { get => this.m_Spacing; set => this.SetProperty(ref this.m_Spacing, value); }

        /// <summary>
        /// These overrides are empty, as are GridLayoutGroup's, so children are never sized or
        /// placed, unlike Unity's groups.
        /// </summary>
        public override void CalculateLayoutInputVertical()
        {
        }

        public override void SetLayoutHorizontal()
        {
        }

        public override void SetLayoutVertical()
        {
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing;
        [SerializeField] protected int m_ConstraintCount = 2;

        public Vector2 cellSize { get => this.m_CellSize; set => this.SetProperty(ref this.m_CellSize, value); }
        public Vector2 spacing { get => this.m_Spacing; set => this.SetProperty(ref this.m_Spacing, value); }
        public int constraintCount { get => this.m_ConstraintCount; set => this.SetProperty(ref this.m_ConstraintCount, Math.Max(1, value)); }

        public override void CalculateLayoutInputVertical()
        {
        }

        public override void SetLayoutHorizontal()
        {
        }

        public override void SetLayoutVertical()
        {
        }
    }

    /// <summary>
    /// Has no fit settings and does nothing, unlike Unity's fitter, which resizes its rect.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
    }

    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode
        {
            None,
            WidthControlsHeight,
            HeightControlsWidth,
            FitInParent,
            EnvelopeParent
        }

        [SerializeField] private AspectMode m_AspectMode = AspectMode.None;
        [SerializeField] private float m_AspectRatio = 1f;

        public AspectMode aspectMode { get => this.m_AspectMode; set => this.m_AspectMode = value; }
        public float aspectRatio { get => this.m_AspectRatio; set => this.m_AspectRatio = value; }

        /// <summary>
        /// When enabled, fits (or envelops) the rectangle in its parent at the ratio, as the engine
        /// does; the other modes change nothing.
        /// </summary>
        protected override void OnEnable()
        {
            RectTransform rect = this.transform as RectTransform;
            // Only enabling applies the ratio here. Unity also re-applies it when the rect or a
            // setting changes.
            if (rect == null || (this.m_AspectMode != AspectMode.FitInParent && this.m_AspectMode != AspectMode.EnvelopeParent))
            {
                return;
            }

            Vector2 parent = rect.parent is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
            Vector2 size = Vector2.zero;
            if ((parent.y * this.m_AspectRatio < parent.x) ^ (this.m_AspectMode == AspectMode.FitInParent))
            {
                size.y = parent.x / this.m_AspectRatio - parent.y;
            }
            else
            {
                size.x = parent.y * this.m_AspectRatio - parent.x;
            }

            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.anchoredPosition = Vector2.zero;
            rect.sizeDelta = size;
        }
    }

    /// <summary>
    /// Sizes from the layout sources on an object: its layout groups' totals, a text's estimated
    /// size, and a LayoutElement's values, which override the others when set (not negative).
    /// </summary>
    public static class LayoutUtility
    {
        public static float GetMinWidth(RectTransform rect)
        {
            return GetSize(rect, 0, false);
        }

        public static float GetMinHeight(RectTransform rect)
        {
            return GetSize(rect, 1, false);
        }

        public static float GetPreferredWidth(RectTransform rect)
        {
            return GetSize(rect, 0, true);
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return GetSize(rect, 1, true);
        }

        private static float GetSize(RectTransform rect, int axis, bool preferred)
        {
            float min = 0f;
            float size = 0f;
            foreach (LayoutGroup group in rect.GetComponents<LayoutGroup>())
            {
                if (group.enabled)
                {
                    min = Math.Max(min, group.GetTotalSize(axis, false));
                    size = Math.Max(size, group.GetTotalSize(axis, true));
                }
            }

            // Text is the only other source read here. In Unity, every ILayoutElement on the
            // object, an Image too, adds its sizes.
            Text text = rect.GetComponent<Text>();
            if (text != null && text.enabled)
            {
                size = Math.Max(size, axis == 0 ? text.preferredWidth : text.preferredHeight);
            }

            LayoutElement element = rect.GetComponent<LayoutElement>();
            if (element != null && element.enabled)
            {
                float elementMin = axis == 0 ? element.minWidth : element.minHeight;
                float elementPreferred = axis == 0 ? element.preferredWidth : element.preferredHeight;
                min = elementMin >= 0f ? elementMin : min;
                size = elementPreferred >= 0f ? elementPreferred : size;
            }

            return preferred ? Math.Max(min, size) : min;
        }
    }
}
