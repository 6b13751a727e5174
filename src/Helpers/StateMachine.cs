/*
 * MonoBehaviour keyed by state values of type T that holds one StateActions per key and forwards
 * collision, trigger, mouse, GUI, LateUpdate, FixedUpdate and OnDestroy messages to the actions of
 * CurrentState. Changing CurrentState to a different value runs ExitState for the old state, then
 * EnterState for the new one. A state with no registered actions silently drops every event, so
 * the machine may sit in an unregistered state. The OnDestroy forward is suppressed during
 * application quit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class StateMachine<T> : MonoBehaviour
    {
        private readonly Dictionary<T, StateActions> _states = new Dictionary<T, StateActions>();

        //To see in editor
        [SerializeField]
        private T _currentState;

        /// <summary>
        /// Set by OnApplicationQuit, which Unity sends before objects are destroyed on quit.
        /// </summary>
        public bool IsQuitting { get; set; }

        private void OnApplicationQuit()
        {
            IsQuitting = true;
        }

        public T CurrentState
        {
            get { return _currentState; }
            // Assigning the current value again does nothing, so no Exit/Enter pair runs; the
            // initial serialized or default state never gets EnterState through this setter.
            set
            {
                if (!_currentState.Equals(value))
                {
                    // ExitState and EnterState both look up actions by CurrentState, so the exit
                    // must run before the field changes and the enter after it.
                    ExitState();
                    _currentState = value;
                    EnterState();
                }
            }
        }

        public void AddStateAction(T stateName, StateActions stateActions)
        {
            // Dictionary.Add throws ArgumentException when the key is already registered, so
            // actions cannot be replaced this way.
            _states.Add(stateName, stateActions);
        }

        #region MonoForward

        //*************** MONO FORWARDS

        private void OnCollisionEnter(Collision collision)
        {
            // Same guard in every forward: without registered actions for the current state, the
            // event is dropped.
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].OnCollisionEnter(collision);
        }

        private void OnCollisionStay(Collision collision)
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].OnCollisionStay(collision);
        }

        private void OnCollisionExit(Collision collision)
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].OnCollisionExit(collision);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].OnTriggerEnter(other);
        }

        private void OnTriggerStay(Collider other)
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].OnTriggerStay(other);
        }

        private void OnTriggerExit(Collider other)
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].OnTriggerExit(other);
        }

        private void OnDestroy()
        {
            // Skips the state's cleanup at shutdown.
            if (IsQuitting)
            {
                return;
            }

            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].OnDestroy();

        }

        private void LateUpdate()
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].LateUpdate();
        }

        private void FixedUpdate()
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].FixedUpdate();
        }

        private void OnMouseEnter()
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].OnMouseEnter();
        }

        private void OnMouseUp()
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].OnMouseUp();
        }

        private void OnMouseDown()
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].OnMouseDown();
        }

        private void OnMouseOver()
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].OnMouseOver();
        }

        private void OnMouseExit()
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].OnMouseExit();
        }

        private void OnMouseDrag()
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].OnMouseDrag();
        }

        private void OnGUI()
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].OnGUI();
        }

        #endregion

        #region EnterExitStates

        /// <summary>
        /// Called only from the CurrentState setter.
        /// </summary>
        private void ExitState()
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].ExitState();
        }

        private void EnterState()
        {
            if (!_states.ContainsKey(CurrentState))
            {
                return;
            }
            _states[CurrentState].EnterState();
        }

        #endregion
    }
}
