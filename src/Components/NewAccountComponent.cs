/*
 * Collects sign-up data for a new account, checks it locally, and opens the cluf popup that
 * receives it. Start makes every input field use the same character validator, copies email and
 * password typing into the business singleton, then restores those two fields from it so earlier
 * typed values reappear. GoClufPart runs UserEntryFine and, only if it passes, loads the popup and
 * hands it the account model plus references to this component and the login parent. InitFields
 * refills the form from a model, while Back and BackFromCluf return focus.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components
{
    public class NewAccountComponent : MonoBehaviour
    {
        public InputField Email;

        public InputField Password;

        public InputField RPassword;

        public InputField FirstName;

        public InputField LastName;

        public LogInComponent Parent;

        public GameObject RegisterPart;

        public GameObject ClufPart;

        public Button RegisterButton;

        /// <summary>
        /// Built only after validation passes and the popup has loaded, and the popup gets this
        /// same reference; until then it stays null.
        /// </summary>
        private Models.NewAccountInformation _accountInformation;

        /// <summary>
        /// Start this instance.
        /// </summary>
        public void Start()
        {
            // Assigning onValidateInput makes Unity run the validator on each typed character
            // before it is inserted, and all five fields share the same one.
            Email.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            Password.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            RPassword.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            FirstName.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            LastName.onValidateInput = InputFieldExtension.ValidateNoNewLine;

            // The lambda ignores its argument and reads Email.text, so the singleton always holds
            // the field's full current text.
            Email.onValueChanged.AddListener(a =>
            {
                Business.ZappitiBusiness.Instance.LastTypedEmail = Email.text;
            });

            Password.onValueChanged.AddListener(a =>
            {
                Business.ZappitiBusiness.Instance.LastTypedPassword = Password.text;
            });

            // Restoring after the listeners are attached raises onValueChanged when the text
            // differs, which just writes the same values back to the singleton.
            Email.text = Business.ZappitiBusiness.Instance.LastTypedEmail;
            Password.text = Business.ZappitiBusiness.Instance.LastTypedPassword;
        }

        /// <summary>
        /// Goes the cluf part.
        /// </summary>
        public void GoClufPart()
        {
            // Validation runs before any loading, so an invalid form shows one error notification
            // and opens nothing.
            if (!UserEntryFine())
            {
                return;
            }

            StartCoroutine(GoToClufCoroutine());
        }

        public IEnumerator GoToClufCoroutine()
        {
            ClufPopupComponent clufPopup = null;
            // The loader reports through its callback, and waiting on the nested coroutine ensures
            // clufPopup is either assigned or still null before the check below.
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<ClufPopupComponent>("ContextualViews/Account/ClufView", RootController.Instance.CurrentApplication.Canvas, result => { clufPopup = result; }));
            if (clufPopup == null)
            {
                // If no popup component comes back, no model is built and the form stays as it is.
                yield break;
            }

            // Error starts at the enum default, which InitFields treats as no error.
            _accountInformation = new Models.NewAccountInformation
            {
                Email = Email.text,
                FirstName = FirstName.text,
                LastName = LastName.text,
                Password = Password.text,
                Error = default(ErrorCode)
            };

            clufPopup.AccountInformation = _accountInformation;
            clufPopup.LogInParent = Parent;
            // Passing this component and the login parent gives the popup a way back to both
            // views.
            clufPopup.NewAccountParent = this;
        }

        /// <summary>
        /// Initializes the fields.
        /// </summary>
        /// <param name="accountInformation">Account information.</param>
        public void InitFields(Models.NewAccountInformation accountInformation)
        {
            // Each field is checked for null before use, so a missing reference skips that field
            // instead of throwing.
            if (Email != null)
            {
                Email.text = accountInformation.Email;
            }
            if (FirstName != null)
            {
                FirstName.text = accountInformation.FirstName;
            }
            if (LastName != null)
            {
                LastName.text = accountInformation.LastName;
            }
            if (Password != null)
            {
                Password.text = accountInformation.Password;
            }
            if (RPassword != null)
            {
                // RPassword gets the same password, so a refilled form passes the mismatch check
                // in UserEntryFine.
                RPassword.text = accountInformation.Password;
            }

            // Only a non-default error is shown, and the translation key comes from the enum name,
            // so an error named X looks up "ErrorCode.X".
            if (accountInformation.Error != default(ErrorCode))
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText($"ErrorCode.{accountInformation.Error}"), Business.NotificationType.Error);
            }
        }

        /// <summary>
        /// Function to check input fields before creating account
        /// </summary>
        /// <returns><c>true</c>, if enrty fine was usered, <c>false</c> otherwise.</returns>
        private bool UserEntryFine()
        {
            //Is emplty ?
            var text = Email.text;
            // Checks run in a fixed order and stop at the first failure (email empty, email
            // format, first name, last name, password, then match), so one attempt shows at most
            // one message.
            if (string.IsNullOrEmpty(text))
            {
                DisplayErroMessage(AccountCreationError.EmailEmpty);
                return false;
            }

            //Is the syntax of the string good ? 
            if (!Regex.IsMatch(text,
                    "^[A-Za-z0-9](([_\\.\\-]?[a-zA-Z0-9]+)*)@([A-Za-z0-9]+)(([\\.\\-??]?[a-zA-Z0-9]+)*)\\.([A-Za-z]{2,})$"))
            {
                DisplayErroMessage(AccountCreationError.EmailWrongFormat);
                return false;
            }

            //First name not empty
            var firstName = FirstName.text;
            if (string.IsNullOrEmpty(firstName))
            {
                DisplayErroMessage(AccountCreationError.FirstNameEmpty);
                return false;
            }

            // Accepted lengths are 2 to 50 characters inclusive, so "Al" passes and "A" fails as
            // too short.
            if (firstName.Length < 2)
            {
                DisplayErroMessage(AccountCreationError.FirstNameTooShort);
                return false;
            }

            if (firstName.Length > 50)
            {
                DisplayErroMessage(AccountCreationError.FirstNameTooLong);
                return false;
            }

            // Last name
            var lastName = LastName.text;
            // The last name follows the same empty, minimum 2 and maximum 50 rules as the first
            // name.
            if (string.IsNullOrEmpty(lastName))
            {
                DisplayErroMessage(AccountCreationError.LastNameEmpty);
                return false;
            }
            if (lastName.Length < 2)
            {
                DisplayErroMessage(AccountCreationError.LastNameTooShort);
                return false;
            }
            if (lastName.Length > 50)
            {
                DisplayErroMessage(AccountCreationError.LastNameTooLong);
                return false;
            }

            //Password : Syntax
            var password = Password.text;
            var rPassword = RPassword.text;
            if (string.IsNullOrEmpty(password))
            {
                DisplayErroMessage(AccountCreationError.PasswordEmpty);
                return false;
            }
            // Only a minimum of 6 characters is enforced, with no upper bound or character-class
            // rule.
            if (password.Length < 6)
            {
                DisplayErroMessage(AccountCreationError.PasswordTooShort);
                return false;
            }

            //Password comparaison
            if (!password.Equals(rPassword))
            {
                // string.Equals compares ordinally and case-sensitively; because this check runs
                // last, an empty or short password reports that error instead of a mismatch.
                DisplayErroMessage(AccountCreationError.PasswordMismatch);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Displays the erro message.
        /// </summary>
        /// <param name="error">Error.</param>
        private void DisplayErroMessage(AccountCreationError error)
        {
            // The key is built from the enum name, so PasswordTooShort looks up
            // "AccountCreationError.PasswordTooShort" and shows it as an error notification.
            NotifierHelper.Show(LocalizationComponent.TranslateText($"AccountCreationError.{error}"), Business.NotificationType.Error);
        }

        /// <summary>
        /// Backs this instance.
        /// </summary>
        public void Back()
        {
            if (Parent != null)
            {
                // The login parent is reactivated before this object is destroyed, and with no
                // parent the view is simply destroyed.
                Parent.SetActive(true);
            }
            Destroy(gameObject);
        }

        /// <summary>
        /// Backs from cluf.
        /// </summary>
        public void BackFromCluf()
        {
            // Focus returns to this view first, then selection lands on RegisterButton so
            // navigation resumes from there.
            GetComponent<NavigationHelpers.ViewComponent>().FocusIn();

            RegisterButton.Select();
        }
    }
}
