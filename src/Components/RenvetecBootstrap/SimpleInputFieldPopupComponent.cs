using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.RenvetecBootstrap
{
    /// <summary>
    /// Popup with a title and one input field. Validating raises OnValidate with the typed text
    /// and closes the popup; cancelling closes it without raising anything.
    /// </summary>
    public class SimpleInputFieldPopupComponent : MonoBehaviour
    {
        public Text Title;

        public InputField InputField;

        public Button ValidateButton;

        public Button CancelButton;

        public event Action<string> OnValidate;

        private bool _isDisposed;

        private void Start()
        {
            ValidateButton.onClick.AddListener(Validate);
            CancelButton.onClick.AddListener(DestroyThis);
        }

        public void SetTitle(string title)
        {
            Title.text = LocalizationComponent.TranslateText(title);
        }

        public void SetPlaceholder(string placeholder)
        {
            ((Text)InputField.placeholder).text = LocalizationComponent.TranslateText(placeholder);
        }

        /// <summary>
        /// Puts the focus in the input field, ready for typing.
        /// </summary>
        public void Select()
        {
            InputField.Select();
            InputField.ActivateInputField();
        }

        public void Validate()
        {
            if (OnValidate != null)
            {
                OnValidate(InputField.text);
            }
            DestroyThis();
        }

        public void DestroyThis()
        {
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            _isDisposed = true;
        }

        /// <summary>
        /// Ends once the popup is destroyed, whether it was validated or cancelled.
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
