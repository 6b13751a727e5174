/*
 * Watches button presses for a fixed sequence and invokes onKc once the whole sequence is entered
 * in order. Update advances two timers each frame. A wrong button, 4 seconds since the last
 * correct press, or 20 seconds since the first one sends matching back to the first step. The
 * static getters return three five-step sequences, each starting with Up, that can be assigned to
 * keycodes.
 */
using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Helpers
{
    public class KceeHelper : MonoBehaviour
    {
        private const float _timeKey = 4f;
        private const float _timeCode = 20f;

        /// <summary>
        /// Each entry's name is passed to Input.GetButtonDown, so a button with that name must
        /// exist in the input settings; the array needs at least one entry.
        /// </summary>
        public InputEnum[] keycodes;

        private int _index;
        private float _timeSinceStartCode;
        private float _timeSinceLastKey;

        public UnityEvent onKc;

        void Update()
        {
            _timeSinceLastKey += Time.deltaTime;
            _timeSinceStartCode += Time.deltaTime;

            if (!Input.anyKeyDown)
                return;

            // After a reset the same press is tested again against the first step below, so a
            // press that restarts the sequence counts as its first step.
            if (!Input.GetButtonDown(keycodes[_index].ToString()) || IsTimeOver())
                _index = 0;

            if (Input.GetButtonDown(keycodes[_index].ToString()))
            {
                // The 20-second limit is measured from the first step, so it is restarted only
                // there.
                if (_index == 0)
                    _timeSinceStartCode = 0;

                _timeSinceLastKey = 0;
                _index++;

                if (_index >= keycodes.Length)
                {
                    if (onKc != null)
                        onKc.Invoke();
                    // Reset after invoking, so the sequence can be entered again straight away.
                    _index = 0;
                }
            }
        }

        private bool IsTimeOver()
        {
            return _timeSinceStartCode >= _timeCode || _timeSinceLastKey >= _timeKey;
        }

        public static InputEnum[] GetReadOnlyCode()
        {
            return new[] { InputEnum.Up, InputEnum.key_3, InputEnum.key_3, InputEnum.key_8, InputEnum.key_1 };
        }
        
        public static InputEnum[] GetIntegratorCode()
        {
            return new[] { InputEnum.Up, InputEnum.key_6, InputEnum.key_2, InputEnum.key_1, InputEnum.key_9 };
        }

        public static InputEnum[] GetStandardCode()
        {
            return new[] { InputEnum.Up, InputEnum.key_1, InputEnum.key_0, InputEnum.key_6, InputEnum.key_5 };
        }
    }
}
