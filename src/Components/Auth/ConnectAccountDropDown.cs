/*
 * Shows an account chooser popup that lists the e-mails saved in the shared configuration and lets
 * the user add or remove accounts. Init builds the popup's tabs, and Fill rebuilds its entries
 * from `ZappitiBusiness.Instance.Configuration.KnowedUsers`, selecting the current account. Adding
 * an account opens a login view whose login event starts TestAuth. TestAuth calls the cloud client
 * and, depending on the error code, shows a validation-code popup, shows a too-many-attempts
 * popup, or reopens the login view with the error. On success it writes the e-mail and key into
 * the configuration, saves it and refills the list. Delete removes an entry from the same
 * configuration and refills the list.
 */
namespace Assets.Scripts.Components.Auth
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Assets.Scripts.Business;
    using Assets.Scripts.Components.Elements;
    using Assets.Scripts.Components.NavigationHelpers;
    using Assets.Scripts.Components.PinCode;
    using Assets.Scripts.Components.Popups;
    using Assets.Scripts.Controllers;
    using Assets.Scripts.Controllers.Applications;
    using Assets.Scripts.Helpers;
    using Assets.Scripts.Models.Popups;

    using UnityEngine;
    using UnityEngine.Events;

    using Renvetec.Api.Common;
    using Renvetec.Api.Common.Requests;
    using Renvetec.Api.Common.Results;

    using UserResult = Assets.Scripts.Business.Results.UserResult;

    /// <summary>
    /// The connect account drop down.
    /// </summary>
    public class ConnectAccountDropDown : ConnectAbstractDropBox
    {
        /// <summary>
        /// Launch update each frame.
        /// </summary>
        private void Update()
        {
            // Unity calls Update once per frame while the component is enabled; all per-frame work
            // is handed to the base dropdown's BaseUpdate.
            this.BaseUpdate();
        }

        #region ConnectAbstractDropBox

        /// <summary>
        /// Init the account dropdown.
        /// </summary>
        public override void Init()
        {
            base.Init();
            // Title and MultiActionTabs are assigned after base.Init, so these values replace
            // anything the base left in those two properties.
            this.Popup.Title = "Connect.Account";
            this.Popup.MultiActionTabs = new[]
                                             {
                                                 new MultiActionTab
                                                     {
                                                         Header = "Connect.ChooseAccount",
                                                         Icon = "ContextualViews/icons/64x64/icones-barre-haut-change-user-64x64",
                                                         IsChoicesVisible = true, 
                                                         IsDefaultTab = true,
                                                         ActionElements = new[]
                                                             {
                                                                 new UiElement
                                                                     {
                                                                         // IsVisible is a lambda, so the internet check runs
                                                                         // each time it is evaluated, and the add-user button
                                                                         // can appear or hide later.
                                                                         Type = UiElementTypes.Button,
                                                                         Caption = "Connect.AddUser",
                                                                         Icon = "ContextualViews/icons/24x24/icones-barre-haut-add-24x24",
                                                                         OnClickAction = this.ShowLogInPopup,
                                                                         IsVisible = () => ZappitiBusiness.Instance.IsInternetActive
                                                                     }
                                                             }
                                                     }
                                             };

            // The logout tab, unlike the add-user button, depends on the internet state only once,
            // when Init runs; it is not added later if the connection comes back.
            if (ZappitiBusiness.Instance.IsInternetActive)
            {
                // The tabs are kept in an array, so they are copied to a list, the logout tab is
                // appended as the second tab, and the list is turned back into an array.
                var tabs = this.Popup.MultiActionTabs.ToList();
                tabs.Add(
                    new MultiActionTab
                        {
                            Header = "Connect.LogoutAccount",
                            Icon = "ContextualViews/icons/64x64/icones-barre-haut-logout-64x64",
                            IsChoicesVisible = true,
                            OnSelectChoiceAction = ZappitiController.Instance.AuthSequence.ConnectComponent.DeleteUser
                        });
                this.Popup.MultiActionTabs = tabs.ToArray();
            }
        }

        /// <summary>
        /// The fill.
        /// </summary>
        /// <returns>
        /// The <see cref="IEnumerator"/>.
        /// </returns>
        public override IEnumerator Fill()
        {
            // Clearing the entries and resetting the selection first keeps a stale selected key
            // from surviving the rebuild.
            this.Popup.Clear();
            this.Popup.SetSelectedKey(null, true);

            // Keys are e-mails and values are UserResult objects. If KnowedUsers is null, this
            // stays empty, so the popup is filled with nothing and the selected key ends up null.
            var datasource = new Dictionary<string, object>();
            if (ZappitiBusiness.Instance.Configuration.KnowedUsers != null)
            {
                // An empty user list is seeded once from the configuration stored at the explorer
                // persistent data path. Addresses in the licence exception list are compared in
                // lower case and skipped. The configuration is saved only when that stored file
                // has users.
                if (ZappitiBusiness.Instance.Configuration.KnowedUsers.Count == 0)
                {
                    var config = ZappitiBusiness.GetConfigurationAtPath(BusinessPath.ExplorerPersistentDataPath);
                    if (null != config && config.KnowedUsers.Count > 0)
                    {
                        foreach (var knowedUser in config.KnowedUsers)
                        {
                            if (!DeviceLicenceEmailExceptions.Emails.Contains(knowedUser.Key.ToLower()))
                            {
                                ZappitiBusiness.Instance.Configuration.KnowedUsers.Add(knowedUser.Key, knowedUser.Value);
                            }
                        }

                        ZappitiBusiness.Instance.SaveConfiguration();
                    }
                }

                foreach (var knowedUser in ZappitiBusiness.Instance.Configuration.KnowedUsers)
                {
                    // Each saved e-mail becomes one UserResult carrying its auth key, and a key
                    // already in the data source is not added twice.
                    if (!datasource.ContainsKey(knowedUser.Key))
                    {
                        var user = new UserResult { Email = knowedUser.Key, AuthKey = knowedUser.Value };
                        datasource.Add(user.Email, user);
                    }
                }
            }

            this.Popup.Fill(datasource, null);
            // The entry whose auth key equals the configuration's current AuthKey is selected. For
            // example, with a→k1, b→k2 and AuthKey k2, key becomes "b". With no match, the first
            // entry is chosen; with no entries, key stays null.
            var key = datasource.Select(k => new { k, user = k.Value as UserResult }).Where(a => a.user != null && a.user.AuthKey == ZappitiBusiness.Instance.Configuration.AuthKey).Select(a => a.k.Key).FirstOrDefault();
            if (key == null)
            {
                key = datasource.Select(k => new { k, user = k.Value as UserResult }).Where(a => a.user != null).Select(a => a.k.Key).FirstOrDefault();
            }

            this.Popup.SetSelectedKey(key, true);

            // All work happens before the first yield; the IEnumerator return type only lets
            // callers run Fill as a coroutine and wait on it.
            yield break;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The delete account.
        /// </summary>
        /// <param name="account">
        /// The account key.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerator"/>.
        /// </returns>
        public IEnumerator Delete(string account)
        {
            try
            {
                // A failure while removing or saving shows an error notice and is logged. Either
                // way the list is rebuilt afterwards from whatever the configuration now holds.
                ZappitiBusiness.Instance.Configuration.KnowedUsers.Remove(account);
                ZappitiBusiness.Instance.SaveConfiguration();
                NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.UserDeleted"), NotificationType.Information);
            }
            catch (System.Exception e)
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.UserNotDeleted"), NotificationType.Error);
                Debug.Log(e);
            }

            yield return this.StartCoroutine(this.Fill());
        }

        /// <summary>
        /// The show log in popup.
        /// </summary>
        public void ShowLogInPopup()
        {
            // This parameterless overload serves as the add-user button callback and as the plain
            // retry path. It passes ErrorCode.Success to mean there was no earlier failure.
            this.ShowLogInPopup(ErrorCode.Success);
        }

        /// <summary>
        /// The show log in popup.
        /// </summary>
        /// <param name="errorCode">
        /// The error code.
        /// </param>
        private void ShowLogInPopup(ErrorCode errorCode)
        {
            // The coroutine is hosted by this component, so Unity stops it if this component's
            // GameObject is deactivated or destroyed.
            this.StartCoroutine(this.ShowLogInPopupCoroutine(errorCode));
        }

        /// <summary>
        /// The show login popup coroutine.
        /// </summary>
        /// <param name="errorCode">
        /// The error code.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerator"/>.
        /// </returns>
        private IEnumerator ShowLogInPopupCoroutine(ErrorCode errorCode)
        {
            LogInComponent logInComponent = null;
            // The view is created asynchronously and returned through the callback. A null result
            // means nothing was created, and the method stops without showing anything.
            yield return this.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<LogInComponent>("ContextualViews/Account/LogInPopup", ZappitiController.Instance.Canvas, result => logInComponent = result));

            if (logInComponent == null)
            {
                yield break;
            }

            logInComponent.SetErrorMessage(errorCode);

            logInComponent.OnLogin.AddListener(
                () =>
                    {
                        // The e-mail and password fields are read when the login button fires, not
                        // when the listener is added.
                        this.StartCoroutine(this.TestAuth(logInComponent.Email.text, logInComponent.Password.text));
                    });

            var view = logInComponent.gameObject.GetComponent<ViewComponent>();
            // Cancel is wired to a fresh UnityEvent, so listeners the view already had are
            // dropped, and the view's own destroy-on-cancel is turned off. This listener then
            // destroys the popup's whole GameObject.
            view.DestroyOnCancel = false;
            view.OnCancel = new UnityEvent();
            view.OnCancel.AddListener(
                () =>
                    {
                        Destroy(logInComponent.gameObject);
                    });
        }

        /// <summary>
        /// The test auth.
        /// </summary>
        /// <param name="email">
        /// The email.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerator"/>.
        /// </returns>
        private IEnumerator TestAuth(string email, string password)
        {
            // Empty fields are rejected locally with InvalidParameters, without contacting the
            // server.
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password))
            {
                this.ShowLogInPopup(ErrorCode.InvalidParameters);
                yield break;
            }

            AuthResult auth = null;
            yield return this.StartCoroutine(RenvetecCloudClient.Auth(email, password, result => auth = result));

            // No result from the cloud call is treated as a plain failure and reopens the login
            // view.
            if (auth == null)
            {
                this.ShowLogInPopup(ErrorCode.Failed);
                yield break;
            }

            // When the device licence needs verification, a PIN popup asks for a validation code.
            // Cancelling or closing it reopens the login view. Submitting a code sends it with the
            // same credentials, and that path retries TestAuth.
            if (auth.ErrorCode == ErrorCode.DeviceLicenceVerificationRequired)
            {
                SimpleFlexiblePinCodeComponent pin = null;
                // This instantiation coroutine is hosted by AuthSequence.Instance, not by this
                // component.
                yield return AuthSequence.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexiblePinCodeComponent>("ContextualViews/PopupWindows/SimpleFlexiblePinCodeView", RootController.Instance.CurrentApplication.Canvas, result => pin = result));
                if (null == pin)
                {
                    yield break;
                }

                var cancel = new SimpleFlexibleAnswerModel { AnswerValue = "Button.Cancel", DestroyOnSelect = true, OnSelected = () => this.ShowLogInPopup() };
                pin.Init(new[] { cancel }, "ValidationCode.Title", "ValidationCode.Disclaimer", () => { this.ShowLogInPopup(); pin.DestroyThis(); }, code => { this.SendValidationCode(email, password, code); pin.DestroyThis(); });
                yield break;
            }

            // The blocked popup is awaited until it closes, and only then is a fresh login view
            // opened.
            if (auth.ErrorCode == ErrorCode.DeviceTooManyActions)
            {
                yield return this.ShowTooManyAttemptsPopup();
                this.ShowLogInPopup();
                yield break;
            }

            // Any other error reopens the login view with that code so it can be shown.
            if (auth.ErrorCode != ErrorCode.Success)
            {
                this.ShowLogInPopup(auth.ErrorCode);
                yield break;
            }

            // Every saved entry that already holds this key is removed, so a key is listed once.
            // For example, with {"A@x": k1} and a login as "a@x" returning k1, "A@x" is removed
            // and "a@x" is stored. ToList copies the matches first, so removing entries does not
            // disturb the enumeration.
            var authKey = auth.Key.ToString();
            if (ZappitiBusiness.Instance.Configuration.KnowedUsers.ContainsValue(authKey))
            {
                foreach (var old in ZappitiBusiness.Instance.Configuration.KnowedUsers.Where(item => item.Value == authKey).ToList())
                {
                    ZappitiBusiness.Instance.Configuration.KnowedUsers.Remove(old.Key);
                }
            }

            // An e-mail already saved with a different key has its key replaced, because only entries
            // matching the key were removed above.
            ZappitiBusiness.Instance.Configuration.KnowedUsers[email] = authKey;
            // Making this key current lets the following Fill select the account that just logged
            // in.
            ZappitiBusiness.Instance.Configuration.AuthKey = auth.Key.ToString();
            ZappitiBusiness.Instance.SaveConfiguration();
            yield return this.StartCoroutine(this.Fill());
        }

        /// <summary>
        /// The send validation code.
        /// </summary>
        /// <param name="email">
        /// The email.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <param name="code">
        /// The code.
        /// </param>
        private void SendValidationCode(string email, string password, string code)
        {
            this.StartCoroutine(this.SendValidationCodeCoroutine(email, password, code));
        }

        /// <summary>
        /// The send validation code coroutine.
        /// </summary>
        /// <param name="email">
        /// The email.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <param name="code">
        /// The code.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerator"/>.
        /// </returns>
        private IEnumerator SendValidationCodeCoroutine(string email, string password, string code)
        {
            // The result starts as Failed, so if the callback never assigns it, the failure branch
            // runs.
            var result = new ValidationCodeResult { ErrorCode = ErrorCode.Failed };
            yield return this.StartCoroutine(RenvetecCloudClient.ValidationCode(email, code, k => result = k));

            if (null != result && result.ErrorCode == ErrorCode.Success)
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("ValidationCode.Success"), NotificationType.Information);
                // After a successful validation, the full authentication is run again with the
                // same e-mail and password, as a nested coroutine.
                yield return this.TestAuth(email, password);
            }
            else if (null != result && result.ErrorCode == ErrorCode.DeviceTooManyActions)
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("ValidationCode.TooMuchTry"), NotificationType.Error);
                yield return this.ShowTooManyAttemptsPopup();
                // The login view is reopened only after the blocked popup has closed.
                this.ShowLogInPopup();
            }
            else
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("ValidationCode.Failed"), NotificationType.Error);
                this.ShowLogInPopup();
            }
        }

        /// <summary>
        /// The show too many attempts popup.
        /// </summary>
        /// <returns>
        /// The <see cref="IEnumerator"/>.
        /// </returns>
        private IEnumerator ShowTooManyAttemptsPopup()
        {
            SimpleFlexibleQuestionPopupComponent blockedPopup = null;
            yield return AuthSequence.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", RootController.Instance.CurrentApplication.Canvas, k => blockedPopup = k));
            if (null == blockedPopup)
            {
                yield break;
            }

            // The popup offers only an OK answer. Selecting it destroys the popup, and closing the
            // popup also destroys it.
            var answer = new SimpleFlexibleAnswerModel { AnswerValue = "Button.Ok", DefaultSelected = true, DestroyOnSelect = true };
            blockedPopup.Init(new[] { answer }, "ValidationCode.Title", "ValidationCode.TooManyAttemptDisclaimer", () => blockedPopup.DestroyThis());
            // Waiting for the close lets callers sequence their next step, such as reopening the
            // login view, after the popup is gone.
            yield return blockedPopup.WaitForClose();
        }

        #endregion
    }
}
