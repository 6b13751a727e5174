/*
 * Base for the elements of a scroll list. A subclass fills itself from a model in Set.
 * SetNavigation and SetPosition then place the element in the list's keyboard navigation and its
 * layout. SetPosition reads the parent's orientation and padding, so it does nothing until
 * ScrollListParent is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.UI;

namespace Assets.Scripts.Components.ScrollList
{
    public abstract class AbstractScrollListElementComponent<T, TDataContext> : MonoBehaviour
    {
        public int Index { get; set; }
        public ScrollListComponent<T, TDataContext> ScrollListParent { get; set; }
        public T Model { get; set; }

        public abstract void Set(T model, int index, ScrollListComponent<T, TDataContext> parent);

        /// <summary>
        /// Adds each neighbour to every DynamicNavigation found under this element and skips
        /// neighbours already listed, so calling it again with the same neighbours leaves the lists
        /// unchanged.
        /// </summary>
        public void SetNavigation(Selectable up, Selectable down, Selectable left, Selectable right)
        {
            DynamicNavigation[] dynamicNavigations = GetComponentsInChildren<DynamicNavigation>();
            if (dynamicNavigations == null)
                return;
            foreach (var dynamicNavigation in dynamicNavigations)
            {
                if (!dynamicNavigation.OnTop.Contains(up))
                    dynamicNavigation.OnTop.Add(up);
                if (!dynamicNavigation.OnDown.Contains(down))
                    dynamicNavigation.OnDown.Add(down);
                if (!dynamicNavigation.OnLeft.Contains(left))
                    dynamicNavigation.OnLeft.Add(left);
                if (!dynamicNavigation.OnRight.Contains(right))
                    dynamicNavigation.OnRight.Add(right);
            }
        }

        public void SetPosition(int index)
        {
            if (ScrollListParent == null)
                return;
            
            RectTransform rectTransform = GetComponent<RectTransform>();
            if (ScrollListParent.IsVertical)
            {
                // Vertical lists stack downward from the top padding: index 2 with height 50 and
                // top padding 10 gives y = -110, while x is kept.
                rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, (-index * rectTransform.sizeDelta.y) - ScrollListParent.Padding.top);
            }
            else
            {
                // Horizontal lists run rightward from the left padding: index 3 with width 80 and
                // left padding 5 gives x = 245, while y is kept.
                rectTransform.anchoredPosition = new Vector2((index * rectTransform.sizeDelta.x) + ScrollListParent.Padding.left, rectTransform.anchoredPosition.y);
            }
        }

        public abstract void Unfocused();

        public abstract void Focused();
    }
}
