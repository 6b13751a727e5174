/*
 * Polls the target's Animator every frame for the Highlighted and Normal boolean parameters and
 * fires the matching UnityEvent only when the state changes, so listeners get one call per
 * transition rather than one per frame. Highlighted is checked first and wins if both are set.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Components
{
    public class OnHighlightCatcherComponent : MonoBehaviour
    {
        /// <summary>
        /// Starts as a value matching neither state, so the first state observed always fires its
        /// event.
        /// </summary>
        private string _lastAnimation = "none";
        public UnityEvent OnHighlightActions;
        public UnityEvent OnNormalActions;
        public GameObject Target;
        private Animator _animator;
        private bool _isHighlighted;

        private void Start()
        {
            if (Target == null)
            {
                Target = gameObject;
            }
            _animator = Target.GetComponent<Animator>();
            if (_animator == null)
            {
                // With no Animator there is nothing to poll, so the component removes itself
                // rather than polling a null reference.
                Destroy(this);
                return;
            }
        }

        private void Update()
        {
            if (_animator.GetBool("Highlighted"))
            {
                OnHighlight();
                return;
            }
            if (_animator.GetBool("Normal"))
            {
                OnNormal();
                return;
            }
        }

        private void OnHighlight()
        {
            if (_lastAnimation == "Highlighted")
            {
                return;
            }
            
            _lastAnimation = "Highlighted";
            if (OnHighlightActions != null)
            {
                OnHighlightActions.Invoke();
            }
        }

        private void OnNormal()
        {
            if (_lastAnimation == "Normal")
            {
                return;
            }
            _lastAnimation = "Normal";
            if(OnNormalActions != null)
            {
                OnNormalActions.Invoke();
            }
        }
    }
}
