/*
 * Holds a grid's cell counts and the elements laid out in it, and recalculates those elements on
 * Start and whenever its RectTransform's size changes. The resize pass also descends into any
 * element that carries its own handler, so nested grids follow their parent grid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.Layout
{
    [ExecuteInEditMode]
    public class LayoutGridHandler : UIBehaviour
    {
        public int HorizontalCells;

        public int VerticalCells;

        public List<LayoutGridBaseElement> RegisteredElements;

        public event Action LayoutChanged;

        protected override void Start()
        {
            if (this.RegisteredElements == null)
            {
                return;
            }

            foreach (LayoutGridBaseElement element in this.RegisteredElements)
            {
                // Destroyed elements compare equal to null and are skipped.
                if (element == null)
                {
                    continue;
                }

                element.Recalculate();
            }
        }

        protected override void OnRectTransformDimensionsChange()
        {
            this.RecalculateElements();
        }

        public void RecalculateElements()
        {
            foreach (LayoutGridBaseElement element in this.RegisteredElements)
            {
                if (element == null)
                {
                    continue;
                }

                element.Recalculate();

                LayoutGridHandler handler = element.GetComponent<LayoutGridHandler>();

                if (handler != null)
                {
                    handler.RecalculateElements();
                }
            }
        }

        public void UnregisterAll()
        {
            // Replaces the list with an empty one, so elements must register again to be
            // recalculated.
            this.RegisteredElements = new List<LayoutGridBaseElement>();
        }
    }
}
