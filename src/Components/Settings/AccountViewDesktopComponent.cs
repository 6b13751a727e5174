/*
 * Drives the account settings panel. It shows the account email, server and collection, lists the
 * account's tokens fetched from the cloud client, and lets the user add tokens, change the email
 * or disconnect. Init must run before the first token fetch finishes, because the fetch ends by
 * asking the stored parent to relink navigation. Each successful fetch replaces the token rows and
 * the _token list, then rewires explicit controller navigation through the fixed buttons, the
 * token rows and the optional save button. Email change is a chain of coroutines: an input popup,
 * a change request, then a repeated pin-code prompt when the server reports a pending change,
 * ending in a local configuration update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.AutoUI;
using Assets.Scripts.Components.PinCode;
using Assets.Scripts.Components.RenvetecBootstrap;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Popups;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Color = UnityEngine.Color;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components.Settings
{
    /// <summary>
    /// This class extends SettingsAutoUiView, taking in charge the Account Settings
    /// </summary>
    public class AccountViewDesktopComponent : SettingsAutoUiView
    {
        /// <summary>
        /// Unity interface. The container of all tokens.
        /// </summary>
        public GameObject TokenAddedContainer;

        /// <summary>
        /// Unity interface. Prefab of a token.
        /// </summary>
        public GameObject TokenAddedPrefab;

        /// <summary>
        /// Unity interface. Text where email is displayed.
        /// </summary>
        public Text AccountEmail;

        /// <summary>
        /// Unity interface. Text where nas name is displayed.
        /// </summary>
        public Text ServerInfo;

        /// <summary>
        /// Unity interface. Text where collection name is displayed.
        /// </summary>
        public Text CollectionInfo;

        /// <summary>
        /// Unity interface. Prefab of view for AddToken.
        /// </summary>
        public GameObject TokenMobilePrefab;

        /// <summary>
        /// Unity interface. Link to Nas admin stats.
        /// </summary>
        public Button StatisticsNasButton;

        /// <summary>
        /// Unity interface. The change mail button.
        /// </summary>
        [SerializeField] private Button ChangeMailButton;

        /// <summary>
        /// Unity interface. The disconnect button.
        /// </summary>
        public Button DisconnectButton;

        /// <summary>
        /// Unity interface. The save button. (this one is optional)
        /// </summary>
        public Button SaveButton;

        /// <summary>
        /// Unity interface. The addtoken button.
        /// </summary>
        public Button AddTokenButton;

        /// <summary>
        /// Unity interface. The display of ticket info message.
        /// </summary>
        public Text TokenErrorMessage;

        /// <summary>
        /// Set by Init and read at the end of GetTokenRequest to relink the parent's navigation; it
        /// is null until Init runs.
        /// </summary>
        private SettingsComponent _parent;
        /// <summary>
        /// Token rows in the order they were instantiated into TokenAddedContainer. Each successful
        /// GetTokenRequest replaces the whole list, and the navigation methods read it.
        /// </summary>
        private List<TokenAddedComponent> _token = new List<TokenAddedComponent>();

        /// <summary>
        /// Unity interface. The Loader for tickets.
        /// </summary>
        public GameObject TokenLoader;

        /// <summary>
        /// Unity interface. The account toggle.
        /// </summary>
        public Toggle AccountToggle;

        /// <summary>
        /// Unity interface. The change mail prefab.
        /// </summary>
        [SerializeField] private GameObject _changeEmailPopup;

        /// <summary>
        /// The Dictionary of Activating token messages
        /// </summary>
        private Dictionary<ErrorCode, string> _activateTokenMsgDictionary;

        /// <summary>
        /// The Dictionary for get token messages
        /// </summary>
        private Dictionary<ErrorCode, string> _getTokenMsgDictionary;

        /// <summary>
        /// The Dictionary for Release token messages
        /// </summary>
        public Dictionary<ErrorCode, string> ReleaseTokenMsgDictionary;

        private void Start()
        {
            // Messages are built before any request so an add-token result can be looked up.
            // StartCoroutine runs GetTokenRequest up to its first yield at once, so the loader is
            // already shown when the status text is hidden.
            InitMessages();

            StartCoroutine(GetTokenRequest());
            // The status text stays hidden until an add-token request reports an outcome.
            TokenErrorMessage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Setup Token related messages
        /// </summary>
        private void InitMessages()
        {
            // Failed doubles as the fallback text for any activation code not listed here; for
            // example, an unlisted code shows the ActivateToken.Failed message.
            _activateTokenMsgDictionary = new Dictionary<ErrorCode, string>()
            {
                { ErrorCode.BadCredentials, LocalizationComponent.TranslateText("ActivateToken.BadCredentials") },
                { ErrorCode.Success, LocalizationComponent.TranslateText("ActivateToken.None") },
                { ErrorCode.TokenAlreadyInUse, LocalizationComponent.TranslateText("ActivateToken.AlreadyInUse") },
                { ErrorCode.UserTooMuchTry, LocalizationComponent.TranslateText("ActivateToken.TooMuchTry") },
                { ErrorCode.TokenNotFound, LocalizationComponent.TranslateText("ActivateToken.NotFound") },
                { ErrorCode.Failed, LocalizationComponent.TranslateText("ActivateToken.Failed") }
            };
            _getTokenMsgDictionary = new Dictionary<ErrorCode, string>()
            {
                { ErrorCode.Success, LocalizationComponent.TranslateText("GetToken.None") },
                { ErrorCode.Failed, LocalizationComponent.TranslateText("ActivateToken.Failed") }
            };
            ReleaseTokenMsgDictionary = new Dictionary<ErrorCode, string>()
            {
                { ErrorCode.Success, LocalizationComponent.TranslateText("ReleaseToken.None") },
                { ErrorCode.TokenNotFound, LocalizationComponent.TranslateText("ReleaseToken.NotFound") },
                { ErrorCode.Failed, LocalizationComponent.TranslateText("ActivateToken.Failed") }
            };
        }

        public override Selectable GetFirstElement()
        {
            // Top of this panel's vertical navigation chain; the save button wraps down to it.
            return ChangeMailButton;
        }

        public override Selectable GetLastElement()
        {
            // Returns the last token row's first element, or AddTokenButton when the list is
            // empty; the save button wraps up to it.
            var firstOrDefault = _token.LastOrDefault();
            return firstOrDefault == null ? AddTokenButton : firstOrDefault.GetFirstElement();
        }

        public override void Init(SettingsComponent parent)
        {
            // The email shown here comes from Settings, while the add-token popup shows
            // Configuration.Email.
            AccountEmail.text = ZappitiBusiness.Instance.Settings.Email;
            ServerInfo.text = ZappitiBusiness.Instance.Configuration.ServerName;
            CollectionInfo.text = ZappitiBusiness.Instance.Configuration.LastCollectionUsedAlias;
            _parent = parent;
        }

        public override void Save()
        {

        }

        public override void InitNavigation()
        {
            var firstToken = _token.FirstOrDefault();

            // saveButton is null when the button is missing or hidden, so the top and bottom links
            // lead nowhere instead of to an inactive button.
            var saveButton = (SaveButton != null && SaveButton.IsActive()) ? SaveButton : null;

            // Left and right links already set on these buttons are kept; only the up, down and
            // inner links are replaced.
            ChangeMailButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = saveButton,
                selectOnDown = StatisticsNasButton,
                selectOnLeft = ChangeMailButton.navigation.selectOnLeft,
                selectOnRight = DisconnectButton
            };

            DisconnectButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = saveButton,
                selectOnDown = StatisticsNasButton,
                selectOnLeft = ChangeMailButton,
                selectOnRight = DisconnectButton.navigation.selectOnRight
            };

            // Left and right reuse the outer neighbours of the mail and disconnect buttons, so the
            // row edges stay consistent.
            StatisticsNasButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = ChangeMailButton,
                selectOnDown = AddTokenButton,
                selectOnLeft = ChangeMailButton.navigation.selectOnLeft,
                selectOnRight = DisconnectButton.navigation.selectOnRight
            };

            // Takes the first token row, so moving down from AddTokenButton enters the list at its
            // top. With no tokens it goes to the save button, or nowhere when that is hidden.
            var lastToken = _token.FirstOrDefault();

            AddTokenButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = StatisticsNasButton,
                selectOnDown = lastToken != null ? lastToken.GetFirstElement() : saveButton,
                selectOnLeft = ChangeMailButton.navigation.selectOnLeft,
                selectOnRight = DisconnectButton.navigation.selectOnRight
            };

            // The save button links are set whenever it exists, even when inactive, closing the
            // loop: up goes to the last token or AddTokenButton, and down goes back to
            // ChangeMailButton.
            if (SaveButton != null)
            {
                SaveButton.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = GetLastElement(),
                    selectOnDown = GetFirstElement(),
                    selectOnLeft = SaveButton.navigation.selectOnLeft,
                    selectOnRight = SaveButton.navigation.selectOnRight
                };
            }
        }

        /// <summary>
        /// Add token click listener
        /// </summary>
        public void AddTokenRequest()
        {
            // No text is passed, so the activation request is sent with an empty token string.
            StartCoroutine(MakeAnAddTokenRequest(null));
        }

        /// <summary>
        /// Add token request with the given token
        /// </summary>
        /// <param name="text">With this TOKEN.</param>
        public void MakeAnAddTokenRequestCoroutine(string text)
        {
            // The mobile add-token popup's submit handler calls this with the typed text.
            StartCoroutine(MakeAnAddTokenRequest(text));
        }

        /// <summary>
        /// Coroutine to use Ztokens component to add a token
        /// </summary>
        public IEnumerator MakeAnAddTokenRequest(string text)
        {
            // tokenType is never filled here, so the placeholder row shows an empty type.
            string token = "";
            string tokenType = "";

            // Null or empty text keeps token as the empty string.
            if (!string.IsNullOrEmpty(text))
            {
                token = text;
            }
            
            var deviceId = ZappitiBusiness.GetDeviceId();

            ErrorCodeResult errorCodeToken = null;
            // The coroutine waits for the request, and the result comes back through the callback
            // before errorCodeToken is read.
            yield return StartCoroutine(RenvetecCloudClient.ActivateToken(ZappitiBusiness.Instance.AuthKey, token, deviceId,
                (k) => { errorCodeToken = k; }));
         
            if (ErrorCode.Success != errorCodeToken.ErrorCode)
            {
                Debug.Log("Something gone wrong on ActivateToken request.");
                TokenErrorMessage.color = Color.red;
                // Error codes missing from the dictionary fall back to the Failed message.
                TokenErrorMessage.text = _activateTokenMsgDictionary.ContainsKey(errorCodeToken.ErrorCode) ? _activateTokenMsgDictionary[errorCodeToken.ErrorCode] : _activateTokenMsgDictionary[ErrorCode.Failed];
                TokenErrorMessage.gameObject.SetActive(true);
                yield break;
            }

            // On success a placeholder row with the sent token and a pending state text is added
            // at once. The refresh started below destroys it and rebuilds all rows from the server
            // list, so it stays only if that refresh fails.
            TokenErrorMessage.color = Color.green;
            TokenErrorMessage.text = _activateTokenMsgDictionary.ContainsKey(ErrorCode.Success) ? _activateTokenMsgDictionary[ErrorCode.Success] : _activateTokenMsgDictionary[ErrorCode.Failed];
            TokenErrorMessage.gameObject.SetActive(true);

            var item = GUIHelper.Instanciate(TokenAddedPrefab, TokenAddedContainer);
            (item.GetComponent<TokenAddedComponent>()).TokenText.text = token;
            item.GetComponent<TokenAddedComponent>().TokenType.text = tokenType;
            item.GetComponent<TokenAddedComponent>().StateText = "Sending Request...";

            StartCoroutine(GetTokenRequest());
        }

        /// <summary>
        /// Callback to use Ztoken component
        /// </summary>
        public void GetTokenRequestCoroutine()
        {
            // Lets other components start a refresh of the token list.
            StartCoroutine(GetTokenRequest());
        }

        /// <summary>
        /// Get the token request
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetTokenRequest()
        {
            // Start the ticket loader
            TokenLoader.SetActive(true);

            TokensResult resultGetTokens = null;

            yield return StartCoroutine(RenvetecCloudClient.GetTokens((k) => { resultGetTokens = k; }));

            // On failure the current rows and navigation are left as they are, and only the loader
            // is hidden.
            if (ErrorCode.Success != resultGetTokens.ErrorCode)
            {
                TokenLoader.SetActive(false);
                yield break;
            }
            
            // Destroy takes effect at the end of the frame, so removing children while iterating
            // the transform does not disturb the loop.
            foreach (Transform child in TokenAddedContainer.transform)
                Destroy(child.gameObject);

            _token = new List<TokenAddedComponent>();

            int index = 0;

            foreach (var result in resultGetTokens.Tokens)
            {
                var item = GUIHelper.Instanciate(TokenAddedPrefab, TokenAddedContainer);
                var component = item.GetComponent<TokenAddedComponent>();
                component.TokenText.text = result.Token;
                component.TokenType.text = (string.IsNullOrEmpty(result.TokenType)) ? string.Empty : result.TokenType;
                component.StateText = "";
                // Each row gets its position in the server list and a back reference to this view;
                // for example, the third token gets index 2.
                component.index = index;
                component.parent = this;
                index++;
                _token.Add(component);
            }

            // The panel links come first so AddTokenButton points at the new first row; then the
            // rows are chained, and finally the parent settings view relinks with this panel.
            InitNavigation();
            InitTokensNavigation();

			// Needs Init to have set _parent before the fetch completes.
			_parent.InitNavigation(this);

			// Stop the token loader
			TokenLoader.SetActive(false);
        }
        
        public void AddTokenMobile()
        {
            StartCoroutine(ShowAddTokenCoroutine());
        }

        private IEnumerator ShowAddTokenCoroutine()
        {
            AddTokenComponent tokenComponent = null;
            // The popup is loaded from an asset bundle onto the current application's canvas, and
            // the result arrives through the callback.
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<AddTokenComponent>("ContextualViews/PopupWindows/AddTokenView", RootController.Instance.CurrentApplication.Canvas, (result) =>
            {
                tokenComponent = result;
            }));

            // Loading failed, so nothing is shown and no request is made.
            if (tokenComponent == null)
                yield break;

            tokenComponent.SetTitle("AccountConfigView.NewToken");
            tokenComponent.SetMailTarget(ZappitiBusiness.Instance.Configuration.Email);
            // AddTokenComponent raises this event before destroying itself, so TokenInput.text is
            // still readable inside the handler.
            tokenComponent.OnSubmitEvent += () => { MakeAnAddTokenRequestCoroutine(tokenComponent.TokenInput.text); };
            tokenComponent.DisableChangeAccountButton();
        }

        /// <summary>
        /// Getting Renvetec Nas Interface.
        /// </summary>
        public void GetInterfaceNas()
        {
            ZappitiBusiness.Instance.ShowZappitiNasStats();
        }

        /// <summary>
        /// Init the token list navigations
        /// </summary>
        private void InitTokensNavigation()
        {
            // Chains rows vertically. For rows A, B and C: A goes up to AddTokenButton, B up to
            // A's revoke button and C up to B's; A goes down to B's revoke button and B down to
            // C's. A row's links are applied only once its lower neighbour is known, which is why
            // InitNavigation runs on the previous row inside the loop.
            var currentIndex = 0; 
            foreach (TokenAddedComponent tac in _token)
            {
                tac.onUp = (currentIndex == 0 ? AddTokenButton : _token[currentIndex - 1].RevokeButton);
                if (currentIndex - 1 >= 0 && _token[currentIndex - 1] != null)
                {
                    _token[currentIndex - 1].OnDown = tac.RevokeButton;
                    _token[currentIndex - 1].OnLeft = AccountToggle;
                    _token[currentIndex - 1].InitNavigation();
                }
                currentIndex++;
            }
            // The last row has no next row, so it gets its left and down links here, with down
            // going to SaveButton, which is null when absent.
            if (_token.Any())
            {
                // Only for the last token added, we add navigation to the cancel button
                _token.LastOrDefault().OnLeft = AccountToggle;
                _token.LastOrDefault().OnDown = SaveButton;
                _token.LastOrDefault().InitNavigation();
            }
        }

        #region Change Email

        public void StartChangeEmailCoroutine()
        {
            StartCoroutine(ChangeEmailCoroutine());
        }

        public IEnumerator ChangeEmailCoroutine()
        {
            // The focused object is remembered so selection can be restored after the popups
            // close.
            GameObject currentFocus = EventSystem.current.currentSelectedGameObject;

            SimpleInputFieldPopupComponent popup = InstanciateChangeEmailPopup();

            string newMail = null;
            // newMail stays null if the popup closes without validating, and CheckMail then yields
            // no request.
            popup.OnValidate += (result) =>
            {
                newMail = result;
            };
            yield return popup.WaitForClose();

            // Mail user entered
            newMail = CheckMail(newMail);

            // Only a non-blank address that differs from the stored one sends a request.
            if (!String.IsNullOrWhiteSpace(newMail))
            {   // User require mail change
                ErrorCodeResult result = null;
                // Yielding the enumerator directly lets Unity run it as a nested coroutine. Focus
                // is restored right after the reply, before any notification or pin popup.
                yield return RenvetecCloudClient.ChangeMail(newMail, delegate (ErrorCodeResult r) { result = r; });
                currentFocus.GetComponent<Selectable>().Select();

                if (result != null)
                {
                    switch (result.ErrorCode)
                    {
                        case ErrorCode.Success: UpdateMail(newMail); break;
                        // A pending change needs a code confirmation; AskPinCode keeps this
                        // coroutine waiting until the pin loop ends.
                        case ErrorCode.UserAlreadyPendingMailChange: yield return AskPinCode(newMail, currentFocus); break;
                        case ErrorCode.UserAlreadyPending: NotifierHelper.Show(LocalizationComponent.TranslateText("AccountConfigView.AlreadyPendingUser"), NotificationType.Error); break;
                        case ErrorCode.UserAlreadyExists: NotifierHelper.Show(LocalizationComponent.TranslateText("AccountConfigView.MailAlreadyExists"), NotificationType.Error); break;
                        // Any other code, and a missing result, show the generic error.
                        default: NotifierHelper.Show(LocalizationComponent.TranslateText("AccountConfigView.ErrorOccured"), NotificationType.Error); break;
                    }
                }
                else
                {
                    NotifierHelper.Show(LocalizationComponent.TranslateText("AccountConfigView.ErrorOccured"), NotificationType.Error);
                }
            }
        }

        /// <summary>
        /// Coroutine that try to ask pin code
        /// </summary>
        /// <param name="newMail">New Mail</param>
        private IEnumerator AskPinCode(string newMail, GameObject currentFocus)
        {
            // The anonymous delegate selects the Action<bool> overload. The prompt repeats while
            // that overload reports true, which happens after a Failed validation or a missing
            // reply, and focus is restored after each round.
            bool needToAsk = true;
            while (needToAsk)
            {
                yield return AskPinCode(newMail, delegate (bool r)
                {
                    needToAsk = r;
                    currentFocus.GetComponent<Selectable>().Select();
                });
            }
        }

        /// <summary>
        /// Generate a pseudo ready simpleinputfieldpopup
        /// </summary>
        /// <returns></returns>
        private SimpleInputFieldPopupComponent InstanciateChangeEmailPopup()
        {
            SimpleInputFieldPopupComponent popup = Instantiate(_changeEmailPopup, ZappitiController.Instance.Canvas.gameObject.transform).GetComponent<SimpleInputFieldPopupComponent>();
            popup.SetTitle("AccountConfigView.ChangeEmail");
            popup.SetPlaceholder("AccountConfigView.NewEmail");
            popup.Select();
            return popup;
        }

        /// <summary>
        /// Mail user input validity
        /// </summary>
        /// <returns></returns>
        private string CheckMail(string newMail)
        {
            if (string.IsNullOrWhiteSpace(newMail))
                return null;

            // The address is lowercased with the invariant culture (for example, "ABC" becomes
            // "abc"), then compared exactly with the stored email. A match shows an error and
            // stops the change.
            string trimmedMail = newMail.ToLowerInvariant();
            if (trimmedMail.Equals(ZappitiBusiness.Instance.Configuration.Email))
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("AccountConfigView.InvalidEmail"), NotificationType.Error);
                return null;
            }

            return trimmedMail;
        }

        /// <summary>
        /// Display PinCode and manage returned value
        /// </summary>
        /// <param name="newMail">Email asking change</param>
        /// <param name="onResult">True to ask pincode again, false to stop</param>
        private IEnumerator AskPinCode(string newMail, Action<bool> onResult)
        {
            string code = null;
            // If the pin popup cannot be loaded, ValidateNewMail returns without calling back, so
            // code stays null and the change is cancelled below.
            yield return ValidateNewMail(newMail, delegate (string r) { code = r; });
            // User provided pincode
            if (!String.IsNullOrWhiteSpace(code))
            {
                ValidationCodeResult result = null;
                yield return RenvetecCloudClient.ValidationCode(newMail, code, delegate (ValidationCodeResult r) { result = r; });
                if (result != null)
                {
                    // On Success the change is saved locally and the loop stops. UserTooMuchTry
                    // notifies, cancels server side and stops. Failed asks again. Any other code
                    // cancels and stops.
                    switch (result.ErrorCode)
                    {
                        case ErrorCode.Success: UpdateMail(newMail); onResult?.Invoke(false); break;
                        case ErrorCode.UserTooMuchTry: NotifierHelper.Show(LocalizationComponent.TranslateText("ValidationCode.TooMuchTry"), NotificationType.Error); yield return CancelMailChange(); onResult?.Invoke(false); break;
                        case ErrorCode.Failed: onResult?.Invoke(true); break;
                        default: yield return CancelMailChange(); onResult?.Invoke(false); break;
                    }
                }
                else
                {
                    // Validation code request has failed
                    onResult?.Invoke(true);
                    // A missing reply asks again after the notification.
                    NotifierHelper.Show(LocalizationComponent.TranslateText("Impossible de contacter le serveur"), NotificationType.Error);
                }
            }
            else
            {   // User cancelled pin code
                // The loop flag is cleared before the cancel request, but the calling loop still
                // waits for this coroutine to finish.
                onResult?.Invoke(false);
                yield return CancelMailChange();
            }
        }

        private void UpdateMail(string newMail)
        {
            NotifierHelper.Show(LocalizationComponent.TranslateText("ValidationCode.ChangeMailSuccess"), NotificationType.Information);

            // The known-users map is rebuilt so the current account's entry moves to the new
            // address: {old: a, other: b, new: c} becomes {new: a, other: b}. An existing entry
            // under the new address is dropped so Add does not throw on a duplicate key.
            Dictionary<string, string> userList = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in ZappitiBusiness.Instance.Configuration.KnowedUsers)
            {
                if (pair.Key == ZappitiBusiness.Instance.Configuration.Email)
                    userList.Add(newMail, pair.Value);
                else if (pair.Key != newMail)
                    userList.Add(pair.Key, pair.Value);
            }
            ZappitiBusiness.Instance.Configuration.KnowedUsers = userList;
            // Email is overwritten only after the loop, which compares against the previous value.
            ZappitiBusiness.Instance.Configuration.Email = newMail;
            ZappitiBusiness.Instance.SaveConfiguration();
            ZappitiController.Instance.SaveSettings(true);
        }

        /// <summary>
        /// Instanciate pin code component and call callback
        /// </summary>
        /// <param name="newMail">New mail to validate</param>
        /// <param name="OnResult">Return pincode or null</param>
        /// <returns></returns>
        private IEnumerator ValidateNewMail(string newMail, Action<string> OnResult)
        {
            SimpleFlexiblePinCodeComponent pin = null;
            // Loading runs on RootController's coroutine runner rather than on this component.
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexiblePinCodeComponent>("ContextualViews/PopupWindows/SimpleFlexiblePinCodeView", RootController.Instance.CurrentApplication.Canvas, (result) =>
            {
                pin = result;
            }));

            if (pin == null)
                yield break;

            // A single Cancel answer is offered. The cancel callback reports null and the code
            // callback reports the entered code, and each reports before destroying the popup.
            pin.Init(new[] 
            {
                new SimpleFlexibleAnswerModel 
                {
                    AnswerValue = "Button.Cancel",
                    DestroyOnSelect = true
                }
            }, "ValidationCode.Title", "ValidationCode.Disclaimer", () =>
            {
                OnResult?.Invoke(null);
                pin.DestroyThis();
            }, (code) =>
            {
                OnResult?.Invoke(code);
                pin.DestroyThis();
            });

            yield return StartCoroutine(pin.WaitForClose());
        }

        private IEnumerator CancelMailChange()
        {
            // The notification is shown before the cancel request, and the request's result is not
            // read.
            NotifierHelper.Show(LocalizationComponent.TranslateText("AccountConfigView.CancelChangeEmail"), NotificationType.Error);
            ErrorCodeResult result = null;
            yield return RenvetecCloudClient.CancelChangeMail(delegate (ErrorCodeResult r) { result = r; });

        }
        #endregion
        public void Disconnect()
        {
            // The key is cleared and saved before the scene reloads, so the restart comes up
            // without the stored auth key.
            ZappitiBusiness.Instance.Configuration.AuthKey = string.Empty;
            ZappitiBusiness.Instance.SaveConfiguration();
            //reload the root controller
            Application.LoadLevel(Application.loadedLevel);
        }
    }
}
