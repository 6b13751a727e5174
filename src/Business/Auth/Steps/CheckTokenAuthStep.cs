/*
 * Auth step that signs in with the stored email and auth key, then checks the returned product
 * list. A failed sign-in marks AuthFailed. On the cloud build without the ZappitiPlayer4K product,
 * it shows a token help wizard and then an add-token popup. If the user submitted a token, it
 * sends an activation request and, on failure, shows the popup once more with a localized error.
 * Otherwise the server's key replaces the stored one and the configuration is saved. The popups
 * report back through _tokenToAdd and _context, which the coroutines read after each popup closes.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Settings;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class CheckTokenAuthStep : IAuthStep
    {
        private AuthSequenceContext _context;
        /// <summary>
        /// Maps activation error codes to localized messages. It is rebuilt on every DoWork call.
        /// </summary>
        private Dictionary<ErrorCode, string> _activateTokenMsgDictionary;
        /// <summary>
        /// The add-token popup's submit handler captures this token text. DoWork reads it after the
        /// help flow to choose between an activation request and manual connect.
        /// </summary>
        private string _tokenToAdd;

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            _context = context;
            InitTokenMessages();
            Renvetec.Api.Common.Results.AuthResult auth = null;
            // This puts the business configuration on the context, and the email and auth key sent
            // to Auth come from it.
            _context.Configuration = ZappitiBusiness.Instance.Configuration;
            yield return AuthSequence.Instance.StartCoroutine(ZappitiClient.Auth(_context.Configuration.Email, _context.Configuration.AuthKey, result =>
            {
                auth = result;
            }));

            // A missing result, a null product list or any non-success code all count as an
            // authentication failure.
            if (auth == null || auth.Products == null || auth.ErrorCode != ErrorCode.Success)
            {
                context.CurrentConnectError = ConnectErrorEnum.AuthFailed;
                yield break;
            }

            // The product check applies only on the cloud build. Products is cast to
            // IEnumerable<string> so that LINQ Contains can search it.
            if (ZappitiBusiness.Instance.IsZappitiCloud && !(auth.Products as IEnumerable<string>).Contains("ZappitiPlayer4K"))
            {
                yield return AuthSequence.Instance.StartCoroutine(ShowTokenHelp());
                // A null or empty token means nothing usable was submitted, so the sequence falls
                // back to manual connect.
                if (!string.IsNullOrEmpty(_tokenToAdd))
                {
                    yield return AuthSequence.Instance.StartCoroutine(MakeAnAddTokenRequest(_tokenToAdd));
                    _context.CurrentConnectError = ConnectErrorEnum.GoToAutoConnect;
                }
                else
                {
                    context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
                }

                yield break;
            }

            // On success the server's key replaces the stored auth key and is persisted before the
            // step reports None.
            _context.Configuration.AuthKey = auth.Key.ToString();
            ZappitiBusiness.Instance.SaveConfiguration();
            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return string.Format(LocalizationComponent.TranslateText("AuthView.LoginAs"), context.Configuration.Email);
        }

        private void InitTokenMessages()
        {
            _activateTokenMsgDictionary = new Dictionary<ErrorCode, string> {
                { ErrorCode.BadCredentials, LocalizationComponent.TranslateText("ActivateToken.BadCredentials") },
                { ErrorCode.Success, LocalizationComponent.TranslateText("ActivateToken.None") },
                { ErrorCode.TokenAlreadyUsedByAnotherEmail, LocalizationComponent.TranslateText("ActivateToken.AlreadyInUse") },
                { ErrorCode.UserTooMuchTry, LocalizationComponent.TranslateText("ActivateToken.TooMuchTry") },
                { ErrorCode.TokenNotFound, LocalizationComponent.TranslateText("ActivateToken.NotFound") },
                { ErrorCode.Failed, LocalizationComponent.TranslateText("ActivateToken.Failed") }
            };
        }

        /// <summary>
        /// Shows the TokenV4 wizard, waits until its view loses focus, then opens the add-token
        /// popup with the token-needed message. If the wizard fails to load, the popup is skipped
        /// too and _tokenToAdd keeps its previous value.
        /// </summary>
        private IEnumerator ShowTokenHelp()
        {
            WizardComponent wizardComponent = null;
            yield return AuthSequence.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<WizardComponent>("ContextualViews/Helpers/Wizard", ZappitiController.Instance.CanvasScaler, result =>
            {
                wizardComponent = result;
            }));

            if (wizardComponent == null)
            {
                yield break;
            }

            // Show is not awaited. It runs on its own while this coroutine waits on the focus-out
            // flag instead.
            AuthSequence.Instance.StartCoroutine(wizardComponent.Show(new WizardEnum[] { WizardEnum.TokenV4 }));
            bool isDisposed = false;
            wizardComponent.GetComponent<ViewComponent>().OnFocusOut.AddListener(() => { isDisposed = true; });
            yield return new WaitUntil(() => isDisposed);
            yield return AuthSequence.Instance.StartCoroutine(ShowAddTokenWindow(LocalizationComponent.TranslateText("ActivateToken.TokenNeededForCloud")));
        }
        private IEnumerator ShowAddTokenWindow(string msgError = null)
        {
            AddTokenComponent tokenComponent = null;
            // Yielding the enumerator directly runs it as a nested coroutine of this one rather
            // than through StartCoroutine.
            yield return Prefabs.Instance.InstanciateAssetBundleView<AddTokenComponent>("ContextualViews/PopupWindows/AddTokenView", RootController.Instance.CurrentApplication.Canvas, view =>
            {
                tokenComponent = view;
            });

            bool isDisposed = false;
            tokenComponent.SetTitle("AuthView.NewToken");
            tokenComponent.SetMailTarget(_context.Configuration.Email);
            // Submit only records the text. The popup's destroy event is what ends the wait below.
            tokenComponent.OnSubmitEvent += delegate
            {
                _tokenToAdd = tokenComponent.TokenInput.text;
            };
            tokenComponent.OnDestroyEvent += () => { isDisposed = true; };
            // Changing account and cancelling both route the sequence to manual connect.
            tokenComponent.OnChangeAccountEvent += delegate
            {
                _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
            };
            tokenComponent.GetComponent<ViewComponent>().OnCancel.AddListener(delegate
            {
                _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
            });
            // A null message clears the error text, and any other message is shown in red.
            if (msgError != null)
            {
                tokenComponent.ErrorMessageText.text = msgError;
                tokenComponent.ErrorMessageText.color = Color.red;
            }
            else
            {
                tokenComponent.ErrorMessageText.text = string.Empty;
            }

            yield return new WaitUntil( () => isDisposed);
        }
        /// <summary>
        /// Activates the token against the cloud with the current auth key and device id. Success
        /// or TokenAlreadyInUse ends quietly. Any other code, including a null result treated as
        /// Failed, reopens the add-token popup with the mapped message, and codes missing from the
        /// dictionary fall back to the Failed text. For example, TokenNotFound shows the NotFound
        /// text, while TokenAlreadyInUse is never looked up.
        /// </summary>
        public IEnumerator MakeAnAddTokenRequest(string text)
        {
            // A null or empty argument is sent as an empty string.
            string tokenValue = "";
            if (!string.IsNullOrEmpty(text))
            {
                tokenValue = text;
            }

            string deviceId = ZappitiBusiness.GetDeviceId();
            Renvetec.Api.Common.Results.ErrorCodeResult errorCodeToken = null;
            yield return AuthSequence.Instance.StartCoroutine(RenvetecCloudClient.ActivateToken(ZappitiBusiness.Instance.AuthKey, tokenValue, deviceId, result =>
            {
                errorCodeToken = result;
            }));

            var errorCode = errorCodeToken == null ? ErrorCode.Failed : errorCodeToken.ErrorCode;
            switch (errorCode)
            {
                case ErrorCode.Success:
                case ErrorCode.TokenAlreadyInUse:
                    {
                        yield break;
                    }
            }

            Debug.Log("Something gone wrong on ActivateToken request.");
            yield return ShowAddTokenWindow(_activateTokenMsgDictionary.ContainsKey(errorCode) ? _activateTokenMsgDictionary[errorCode] : _activateTokenMsgDictionary[ErrorCode.Failed]);
        }
    }
}
