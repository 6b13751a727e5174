/*
 * Confines controller and keyboard UI navigation to the selectables under a target object, then
 * gives them explicit links to each other. DefaultComputeNavigation collects the target's enabled,
 * non-Scrollbar child selectables into shared static lists. InitSelectables then makes every other
 * selectable non-interactable and forces the collected ones interactable. This ensures Unity's
 * FindSelectableOn lookups, which pass over non-interactable candidates, land only inside the
 * target. The interactable flags recorded along the way are restored afterwards, so only
 * navigation stays changed.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Helpers
{
    public class NavigationComponent : MonoBehaviour
    {
        /// <summary>
        /// Static state shared by a single DefaultComputeNavigation run; each run overwrites it.
        /// </summary>
        static List<Selectable> _selectables;
        static List<Selectable> _wasInteractibles;
        static List<Selectable> _wasNotInteractibles;

        private bool _first = true;

        private void Start()
        {
        }

        public static void DefaultComputeNavigation(GameObject Target)
        {
            // The true argument includes inactive children; the target itself, Scrollbars and
            // disabled components are left out.
            _selectables = Target.GetComponentsInChildren<Selectable>(true).ToList().Where(s => s.gameObject != Target && s.GetType() != typeof(Scrollbar) && s.enabled).ToList();

            InitSelectables(Target);

            foreach (var current in _selectables)
                SetNavigationFor(current, current.FindSelectableOnUp(), current.FindSelectableOnDown(), current.FindSelectableOnLeft(), current.FindSelectableOnRight());

            // Restores the flags recorded by InitSelectables: those switched off go back on, and
            // collected ones that started disabled go back off.
            foreach (var c in _wasInteractibles)
                c.interactable = true;
            foreach (var c in _wasNotInteractibles)
                c.interactable = false;
        }

        private static void SetNavigationFor(Selectable selectable, Selectable onUp, Selectable onDown, Selectable onLeft, Selectable onRight)
        {
            // A neighbour outside the collected set, or a null one, becomes null, so navigation
            // never leaves the target's subtree.
            selectable.navigation = new Navigation
                                    {
                                        mode = Navigation.Mode.Explicit,
                                        selectOnUp = _selectables.Contains(onUp) ? onUp : null,
                                        selectOnDown = _selectables.Contains(onDown) ? onDown : null,
                                        selectOnLeft = _selectables.Contains(onLeft) ? onLeft : null,
                                        selectOnRight = _selectables.Contains(onRight) ? onRight : null,
                                    };
        }

        public void OnDestroy()
        {
        }

        private static Selectable GetFirstElement(GameObject Target)
        {
            foreach (var selectable in _selectables)
            {
                var partComponent = selectable.GetComponent<SelectablePartComponent>();

                if (partComponent == null || partComponent != Target.GetComponent<SelectablePartComponent>())
                    if (selectable.GetType() != typeof(Scrollbar))
                        return selectable;
            }
            return null;
        }

        private static void InitSelectables(GameObject Target)
        {
            _wasInteractibles = new List<Selectable>();
            _wasNotInteractibles = new List<Selectable>();
            var selectablesToRemove = new List<Selectable>();

            // allSelectables covers the active, enabled selectables in the scene, so objects in
            // other views are reached here as well.
            foreach (var selectable in Selectable.allSelectables)
            {
                if (!_selectables.Contains(selectable) || selectable.GetType() == typeof(Scrollbar))
                {
                    if (selectable.interactable)
                        _wasInteractibles.Add(selectable);
                    selectable.interactable = false;
                }
                else
                {
                    if (!selectable.interactable)
                        _wasNotInteractibles.Add(selectable);
                    selectable.interactable = true;
                    // A collected selectable with mode None keeps it; Unity's neighbour search
                    // skips None candidates, so it is never chosen as anyone's neighbour.
                    if (selectable.navigation.mode != Navigation.Mode.None)
                        selectable.navigation = new Navigation {mode = Navigation.Mode.Automatic};
                }

                var viewComponent = selectable.GetComponent<ViewComponent>();

                if (viewComponent != null)
                {
                    // A selectable carrying a ViewComponent for another target has its child
                    // selectables switched off below. One whose ViewComponent points at this
                    // target is switched off itself, so it is never picked as a neighbour.
                    if (Target != viewComponent.Target)
                    {
                        selectablesToRemove.Add(selectable);
                    }
                    else
                    {
                        if (selectable.interactable)
                            _wasInteractibles.Add(selectable);
                        selectable.interactable = false;
                    }
                }
            }

            foreach (var selectable in selectablesToRemove)
            {
                foreach (var childSelectable in selectable.GetComponentsInChildren<Selectable>(true))
                {
                    // Child selectables are switched off, but the view selectable itself is left
                    // alone unless it sits on the target object.
                    if ((childSelectable != selectable) || (selectable.gameObject == Target))
                    {
                        if (childSelectable.interactable)
                            _wasInteractibles.Add(childSelectable);
                        childSelectable.interactable = false;
                    }
                }
            }
        }
    }
}
