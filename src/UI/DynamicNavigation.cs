using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Keeps a list of candidate targets for each direction and, every frame, points the
    /// selectable's explicit navigation at the first candidate of each list that is shown and
    /// interactable, so a hidden neighbour falls back to the next one in its list.
    /// </summary>
    [RequireComponent(typeof(Selectable))]
    public class DynamicNavigation : MonoBehaviour
    {
        public List<Selectable> OnTop = new List<Selectable>();
        public List<Selectable> OnDown = new List<Selectable>();
        public List<Selectable> OnLeft = new List<Selectable>();
        public List<Selectable> OnRight = new List<Selectable>();

        private Selectable _selectable;

        private void Awake()
        {
            _selectable = GetComponent<Selectable>();
        }

        private void Update()
        {
            _selectable.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = FirstAvailable(OnTop),
                selectOnDown = FirstAvailable(OnDown),
                selectOnLeft = FirstAvailable(OnLeft),
                selectOnRight = FirstAvailable(OnRight)
            };
        }

        private static Selectable FirstAvailable(List<Selectable> candidates)
        {
            foreach (Selectable candidate in candidates)
            {
                if (candidate != null && candidate.gameObject.activeInHierarchy && candidate.IsInteractable())
                {
                    return candidate;
                }
            }
            return null;
        }
    }
}
