/*
 * Base class for per-state callbacks; every method is an empty virtual, so a state overrides only
 * the engine events it needs, and StateMachine forwards each event to the instance registered for
 * its current state.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class StateActions
    {
        public virtual void OnDestroy()
        {
        }

        public virtual void FixedUpdate()
        {
        }

        public virtual void LateUpdate()
        {
        }

        public virtual void OnCollisionEnter(Collision obj)
        {
        }

        public virtual void OnCollisionExit(Collision obj)
        {
        }

        public virtual void OnCollisionStay(Collision obj)
        {
        }

        public virtual void OnGUI()
        {
        }

        public virtual void OnMouseDown()
        {
        }

        public virtual void OnMouseDrag()
        {
        }

        public virtual void OnMouseEnter()
        {
        }

        public virtual void OnMouseExit()
        {
        }

        public virtual void OnMouseOver()
        {
        }

        public virtual void OnMouseUp()
        {
        }

        public virtual void OnTriggerEnter(Collider other)
        {
        }

        public virtual void OnTriggerExit(Collider other)
        {
        }

        public virtual void OnTriggerStay(Collider other)
        {
        }

        /// <summary>
        /// StateMachine calls ExitState on the old state's actions before EnterState on the new
        /// one's.
        /// </summary>
        public virtual void EnterState()
        {
        }


        public virtual void ExitState()
        {
        }
    }
}
