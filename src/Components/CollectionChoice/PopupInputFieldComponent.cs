/*
 * Popup with a text field that other code can yield on. WaitForClose polls each frame until the
 * object is destroyed, which happens on submit, after OnSubmit fires, or on cancel.
 */
using Assets.Scripts.Helpers;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.CollectionChoice
{
    public class PopupInputFieldComponent : MonoBehaviour
    {
        public Text Title;
        public UnityEvent OnSubmit;
        public InputField TargetField;
        public Text PlaceHolder;
        public Text Disclaimer;
        private bool _isDisposed;

        private void Start()
        {
            _isDisposed = false;
            TargetField.onValidateInput = InputFieldExtension.ValidateNoNewLine;
        }

        public void ValidateChanges()
        {
            // OnSubmit may be left unassigned, so it is checked before it is invoked.
            if (OnSubmit != null)
                OnSubmit.Invoke();
            Destroy(gameObject);
        }

        public void OnCancel()
        {
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            _isDisposed = true;
        }

        public IEnumerator WaitForClose()
        {
            // _isDisposed is set only in OnDestroy, so this loop ends on the first frame after the
            // popup has actually been destroyed.
            while (!_isDisposed)
                yield return null;
        }
    }
}
