/*
 * Displays a global alert message with its header line removed and offers two choices. Continuing
 * stores the alert's index in the configuration, saves it and closes the popup; quitting exits the
 * application. Callers can yield on WaitForClose until the popup is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Popups
{
    class GlobalAlertComponent : MonoBehaviour
    {
        [SerializeField]
        private Text _globalAlertText;

        private int _lastGlobalAlertIndex;
        private bool _isDisposed;

        public void OnClickContinueButton()
        {
            // The index is stored and saved before the popup is destroyed.
            ZappitiBusiness.Instance.Configuration.LastGlobalAlertIndex = _lastGlobalAlertIndex;
            ZappitiBusiness.Instance.SaveConfiguration();
            Destroy(gameObject);
        }

        public void OnClickQuitButton()
        {
            Application.Quit();
        }

        public void Prepare(string alertTextData, int lastGlobalAlertIndex)
        {
            _lastGlobalAlertIndex = lastGlobalAlertIndex;
            _globalAlertText.text = RemoveGlobalAlertHeader(alertTextData);
        }

        /// <summary>
        /// Blank or null input gives an empty string. Only the first line is checked, so
        /// "#GlobalAlert\nHello" shows "Hello", while a header on a later line is kept.
        /// </summary>
        private string RemoveGlobalAlertHeader(string message)
        {
            if (string.IsNullOrWhiteSpace(message)) return string.Empty;

            List<string> lines = message.Split('\n').ToList();
            if (lines.First().StartsWith("#GlobalAlert")) lines.RemoveAt(0);

            return string.Join("\n", lines);
        }

        void OnDestroy()
        {
            _isDisposed = true;
        }

        /// <summary>
        /// Yields once per frame until OnDestroy sets the flag.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }
    }
}
