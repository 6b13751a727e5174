/*
 * Popup with a title and a multiline input field. InitPopup fills both fields, Save raises OnSave
 * with the current text without closing the popup, and WaitForClose lets a coroutine wait until
 * the object is destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.EditMedia
{
    public class InputFieldMultilinePopupComponent: MonoBehaviour
    {
        public event Action<string> OnSave;

        [SerializeField] private Text _titleText;
        [SerializeField] private InputField _inputField;

        private bool _isDisposed;

        private void Start()
        {
            // Clears the current UI selection when the popup starts, so no control behind it keeps
            // focus.
            EventSystem.current.SetSelectedGameObject(null); 
        }

        public void InitPopup(string titleText, string inputText)
        {
            _titleText.text = titleText;
            _inputField.text = inputText;
        }

        public void Save()
        {
            OnSave?.Invoke(_inputField.text);
        }

        void OnDestroy()
        {
            _isDisposed = true;
        }
        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }
    }
}
