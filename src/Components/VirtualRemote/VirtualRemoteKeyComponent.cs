/*
 * Mirrors a touch button's state on an Animator every frame, so a virtual remote key appears
 * highlighted while it is pressed or long-pressed and normal otherwise.
 */
using Assets.Scripts.Components.Menu.Buttons;
using UnityEngine;

namespace Assets.Scripts.Components.VirtualRemote
{
    /// <summary>
    /// Represents a virtual remote key.
    /// </summary>
    /// 
    public class VirtualRemoteKeyComponent : MonoBehaviour
    {
        public TouchReceiverButton TouchButton;
        public Animator Animator;

        // Use this for initialization
        private void Start()
        {
        }

        // Update is called once per frame
        private void Update()
        {
            UpdateAnimatorFromTouchState();

        }

        /// <summary>
        /// A key without TouchButton is skipped; Pressed and LongPressed both set Highlighted and
        /// clear Normal, and every other state does the reverse.
        /// </summary>
        private void UpdateAnimatorFromTouchState()
        {
            if (TouchButton != null)
            {
                switch (TouchButton.TouchState)
                {
                    case TouchButtonState.Pressed:
                    case TouchButtonState.LongPressed:
                        Animator.SetBool("Normal", false);
                        Animator.SetBool("Highlighted", true);
                        break;
                    default:
                        Animator.SetBool("Normal", true);
                        Animator.SetBool("Highlighted", false);
                        break;
                }
            }
        }

    }
}
