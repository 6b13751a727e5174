/*
 * Popup for entering a token. It shows a localized title and the target account's mail, and
 * exposes submit, change-account and destroy events. OnSubmit and OnChangeAccount raise their
 * event before destroying the game object, so handlers can still read TokenInput. OnDestroyEvent
 * fires from Unity's OnDestroy, after either of them or any other destruction.
 */
using System;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings
{
    public class AddTokenComponent : MonoBehaviour
    {
        public Text AccountTarget;
        public Text TitleText;
        public Text ErrorMessageText;
        public InputField TokenInput;
        public GameObject ChangeAccountButton;

        /// <summary>
        /// Called when click save (use this to start add token behavior).
        /// </summary>
        public event Action OnSubmitEvent;

        /// <summary>
        /// Called when click on change account.
        /// </summary>
        public event Action OnChangeAccountEvent;

        /// <summary>
        /// Called when destroy call.
        /// </summary>
        public event Action OnDestroyEvent;

        public void Start()
        {
            TokenInput.onValidateInput = InputFieldExtension.ValidateNoNewLine;
        }

        public void OnDestroy()
        {
            // The null check lets the popup be destroyed with no subscriber.
            if (OnDestroyEvent != null)
            {
                OnDestroyEvent();
            }
        }

        public void SetMailTarget(string mail)
        {
            AccountTarget.text = string.Format(LocalizationComponent.TranslateText("Token.CurrentMail"), mail);
        }

        public void OnSubmit()
        {
            if (OnSubmitEvent != null)
            {
                OnSubmitEvent();
            }

            Destroy(this.gameObject);
        }

        public void OnChangeAccount()
        {
            if (OnChangeAccountEvent != null)
            {
                OnChangeAccountEvent();
            }

            Destroy(this.gameObject);
        }

        /// <summary>
        /// Disable change account (need on zbox-client)
        /// </summary>
        public void DisableChangeAccountButton()
        {
            // Only hides the button; OnChangeAccountEvent subscribers stay attached.
            ChangeAccountButton.SetActive(false);
        }

        public void SetTitle(string text)
        {
            // text is a localization key, not display text.
            TitleText.text = LocalizationComponent.TranslateText(text);
        }
    }
}
