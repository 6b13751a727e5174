/*
 * Drives a password-reset form. Start fills the email field from
 * ZappitiBusiness.Instance.LastTypedEmail, and each later edit writes back to it. ResetPassword
 * sends the entered address through RenvetecCloudClient and shows a success or failure
 * notification. Leaving the form, by BackToAuth or any destruction, reactivates the parent login
 * component.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components
{
    public class ResetPasswordComponent : MonoBehaviour
    {
        public InputField Email;
        public LogInComponent Parent;

        public void Start()
        {
            Email.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            // The listener is added before the text is assigned, so that assignment may fire it,
            // which only writes the same value back.
            Email.onValueChanged.AddListener((a) => { ZappitiBusiness.Instance.LastTypedEmail = Email.text; });
            Email.text = ZappitiBusiness.Instance.LastTypedEmail;
        }

        public void ResetPassword()
        {
            StartCoroutine(ResetPasswordCoroutine());
        }

        public IEnumerator ResetPasswordCoroutine()
        {
            // An empty field sends nothing and shows no notification.
            if (string.IsNullOrEmpty(Email.text))
            {
                yield break;
            }

            ErrorCodeResult resetPasswordResult = null;
            // Yielding on the nested coroutine waits for the request, so the callback has stored
            // the result before it is checked below.
            yield return StartCoroutine(RenvetecCloudClient.ResetPassword(Email.text, (result) => { resetPasswordResult = result; }));
            if (resetPasswordResult.ErrorCode != ErrorCode.Success)
            {
                NotifierHelper.Show("SignIn.EmailNotSent", NotificationType.Error);
            }
            else
            {
                NotifierHelper.Show("SignIn.EmailSent", NotificationType.Information);
            }

        }

        public void BackToAuth()
        {
            Parent.SetActive(true);
            // Destroy takes effect at the end of the frame, and OnDestroy activates the parent
            // again.
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            Parent.SetActive(true);
        }

    }
}
