/*
 * Drives a login popup. Every edit to the email and password fields is mirrored into the business
 * singleton's last-typed values, so the text survives while the popup is hidden for the
 * account-creation or password-reset views and is restored by SetActive(true). Error codes and
 * timeout types are mapped to translation keys and shown as error notifications. LogIn raises
 * OnLogin and destroys the whole GameObject, and NewUser fills both fields before logging in.
 */
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Renvetec.Api.Common;

namespace Assets.Scripts.Components
{
    public class LogInComponent : MonoBehaviour
    {
        public InputField Email;
        public InputField Password;

        public UnityEvent OnLogin;

        public GameObject LoginPopup;

        public void Start()
        {
            Email.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            Password.onValidateInput = InputFieldExtension.ValidateNoNewLine;

            // The listeners copy the whole field text on each change rather than the argument,
            // keeping the stored values equal to what is shown.
            Email.onValueChanged.AddListener(a => { ZappitiBusiness.Instance.LastTypedEmail = Email.text; });

            Password.onValueChanged.AddListener(a => { ZappitiBusiness.Instance.LastTypedPassword = Password.text; });

            // Restores the last typed values, so reopening the popup keeps what the user entered
            // before.
            Email.text = ZappitiBusiness.Instance.LastTypedEmail;
            Password.text = ZappitiBusiness.Instance.LastTypedPassword;
        }

        public void SetErrorMessage(ErrorCode errorCode)
        {
            // Success shows nothing because DisplayErrorMessage returns on null, and codes not
            // listed here fall back to the generic failure key.
            switch(errorCode)
            {
                case ErrorCode.Success:
                    DisplayErrorMessage(null);
                    break;
                case ErrorCode.InvalidParameters:
                    DisplayErrorMessage("LogInPopup.MissingParameter");
                    break;
                case ErrorCode.BadKey:
                    DisplayErrorMessage("LogInPopup.BadApiKey");
                    break;
                case ErrorCode.BadCredentials:
                    DisplayErrorMessage("LogInPopup.BadCredentials");
                    break;
                default:
                    DisplayErrorMessage("LogInPopup.Failed");
                    break;
            }
        }

        public void SetErrorMessage(TimeoutTypes timeoutType)
        {
            // WebSite and any unlisted timeout type both show the no-internet message; only
            // CloudDown has its own.
            switch(timeoutType)
            {
                case TimeoutTypes.WebSite:
                    DisplayErrorMessage("LogInPopup.NoInternet");
                    break;

                case TimeoutTypes.CloudDown:
                    DisplayErrorMessage("LogInPopup.CloudDown");
                    break;

                default:
                    DisplayErrorMessage("LogInPopup.NoInternet");
                    break;
            }
        }

        private void DisplayErrorMessage(string uid)
        {
            if(uid == null)
            {
                return;
            }
            // uid is a translation key, turned into text by the static translator before it is
            // shown.
            NotifierHelper.Show(LocalizationComponent.TranslateText(uid), NotificationType.Error);
        }

        public void LogIn()
        {
            if(OnLogin != null)
            {
                OnLogin.Invoke();
            }

            // Unity defers Destroy to the end of the frame, so OnLogin handlers run first and can
            // still read the fields.
            Destroy(gameObject);
        }

        public void CreateAccount()
        {
            StartCoroutine(ShowCreateAccountWindowCoroutine());
        }

        /// <summary>
        /// Cree la vue création de compte
        /// </summary>
        /// <returns>Corountine.</returns>
        private IEnumerator ShowCreateAccountWindowCoroutine()
        {
            // The view is handed back through the callback; if it stays null, creation failed and
            // the login popup stays visible.
            NewAccountComponent newAccountComponent = null;
            yield return
                StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView("ContextualViews/Account/NewAccount",
                                                                           RootController.Instance.CurrentApplication.Canvas,
                                                                           (NewAccountComponent result) => { newAccountComponent = result; })
                              );

            if(newAccountComponent == null)
            {
                yield break;
            }

            // The child view gets a link back to this component before the popup is hidden; the
            // component itself stays alive.
            newAccountComponent.Parent = this;
            SetActive(false);
        }

        public void RemovePassword()
        {
            StartCoroutine(ShowRemovePasswordCoroutine());
        }

        private IEnumerator ShowRemovePasswordCoroutine()
        {
            ResetPasswordComponent resetPasswordComponent = null;
            yield return
                StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView("ContextualViews/Account/ResetPasswordPopup",
                                                                           RootController.Instance.CurrentApplication.Canvas,
                                                                           (ResetPasswordComponent result) => { resetPasswordComponent = result; })
                              );

            if(resetPasswordComponent == null)
            {
                yield break;
            }

            resetPasswordComponent.Parent = this;
            SetActive(false);
        }

        public void SetActive(bool value)
        {
            // Only the popup object is toggled, so this component and its coroutines keep running
            // while another view is shown.
            LoginPopup.SetActive(value);

            if(value)
            {
                // On showing, focus goes back to this view and the fields reload the stored
                // values, which the other views may have changed.
                GetComponent<ViewComponent>().FocusIn();
                Email.text = ZappitiBusiness.Instance.LastTypedEmail;
                Password.text = ZappitiBusiness.Instance.LastTypedPassword;
            }
        }

        public void NewUser(string email, string password)
        {
            // The fields are filled before LogIn so that OnLogin handlers see the new account's
            // credentials.
            Email.text = email;
            Password.text = password;
            LogIn();
        }

        public void Back()
        {
            var viewComponent = GetComponent<ViewComponent>();
            // Back does nothing when the view has no cancel handler.
            if (viewComponent.OnCancel != null)
            {
                viewComponent.OnCancel.Invoke();
            }
        }

    }
}
