/*
 * Static gateway to the cloud API. Each public method builds a typed request carrying the shared
 * ApiKey, often with an auth key and call-specific fields, and hands it with the caller's callback
 * to the inherited Get. It then returns the IEnumerator that Get produces. The target URL comes
 * from CloudApi, read fresh on each call, except in GetServerAttributionTask, which formats a
 * caller-supplied address. Most methods first pass through IsInternetActive, which when offline
 * invokes the callback with null and makes the method return IEnumeratorHelper.Empty() instead of
 * a request. Auth key values come either from a parameter or from ZappitiBusiness.AuthKey as it
 * stands at call time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Framework;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;
using UnityEngine;
using BuyMarketItemRequest = Renvetec.Api.Common.Requests.BuyMarketItemRequest;
using Assets.Scripts.Helpers.DeviceHelpers;

namespace Assets.Scripts.Business
{
    class RenvetecCloudClient : AbstractZappitiClient
    {
        /// <summary>
        /// Private and empty, so no instance can be created from outside; every other member is
        /// static and used through the type itself.
        /// </summary>
        private RenvetecCloudClient()
        {
        }

        /// <summary>
        /// Recomputed on each read, so a change to RenvetecBusiness.CloudServerUrl applies to the
        /// next request without restarting. The port is always 443.
        /// </summary>
        private static string CloudApi
        {
            get { 
                // ZappitiBusiness.CloudServerUrl is format argument 0 and the fixed port 443 is
                // argument 1 of the inherited ApiCloudFormat; GetServerAttributionTask repeats the
                // same formatting with its own host.
                return string.Format(AbstractZappitiClient.ApiCloudFormat, ZappitiBusiness.CloudServerUrl, 443); }
        }

        /// <summary>
        /// Offline guard shared by most requests. When offline it calls onResult at once,
        /// synchronously, with default(T), which is null because T is a class. Callers must
        /// therefore treat a null result as "no connection", not as a server reply. A null onResult
        /// is tolerated. Returns true only when RenvetecBusiness.IsInternetActive is set.
        /// </summary>
        private static bool IsInternetActive<T>(Action<T> onResult) where T : class
        {
            if (ZappitiBusiness.IsInternetActive)
            {
                return true;
            }
            if (onResult != null)
            {
                onResult(default(T));
            }
            return false;
        }

        /// <summary>
        /// Sends only the ApiKey. When offline, onCompleted runs before this method returns and the
        /// caller receives IEnumeratorHelper.Empty(), so no request object is built.
        /// </summary>
        public static IEnumerator IsAlive(Action<IsAliveResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }
            return Get<IsAliveResult, IsAliveRequest>(CloudApi,
                new IsAliveRequest()
                {
                    ApiKey = ApiKey

                }, onCompleted);
        }

        /// <summary>
        /// Guarded by IsInternetActive; the four account fields are passed to the server as given,
        /// with no local check on email or password format.
        /// </summary>
        public static IEnumerator CreateAccount(string email, string password,
            string firstname, string lastname,
            Action<RegisterResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }
            // The trailing 120 is an extra argument to Get that only this call and Auth pass;
            // every other call in this class leaves it out.
            return Get<RegisterResult, RegisterRequest>(CloudApi,
                new RegisterRequest()
                {
                    ApiKey = ApiKey,
                    Email = email,
                    Password = password,
                    FirstName = firstname,
                    LastName = lastname

                }, onCompleted, 120);
        }

        /// <summary>
        /// Needs only the email and no auth key, so it can run before sign-in; the reply is a plain
        /// ErrorCodeResult.
        /// </summary>
        public static IEnumerator ResetPassword(string email, Action<ErrorCodeResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }
            return Get<ErrorCodeResult, ResetPasswordRequest>(CloudApi,
                new ResetPasswordRequest()
                {
                    ApiKey = ApiKey,
                    Email = email

                }, onCompleted);
        }

        /// <summary>
        /// Sends the credentials together with UnityVersion.Version, so the request also carries
        /// the client version at sign-in.
        /// </summary>
        public static IEnumerator Auth(string email, string password, Action<AuthResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }
            return Get<AuthResult, AuthRequest>(CloudApi,
                new AuthRequest()
                {
                    ApiKey = ApiKey,
                    Email = email,
                    Password = password,
                    Version = UnityVersion.Version
                }, onCompleted, 120);
        }

        /// <summary>
        /// Uses the authKey passed in rather than RenvetecBusiness.AuthKey, so a token can be
        /// activated for a key not yet stored globally.
        /// </summary>
        public static IEnumerator ActivateToken(Guid authKey, string token, string deviceId, Action<ErrorCodeResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }
            return Get<ErrorCodeResult, ActivateTokenRequest>(CloudApi,
                new ActivateTokenRequest()
                {
                    ApiKey = ApiKey,
                    AuthKey = authKey,
                    Token = token,
                    DeviceId = deviceId
                }, onCompleted);
        }

        /// <summary>
        /// Unlike most methods here it has no IsInternetActive check, so when offline the request
        /// is still handed to Get and this class never calls the callback with null.
        /// </summary>
        public static IEnumerator GetTokens(Action<TokensResult> getTokensResult)
        {
            // Reads RenvetecBusiness.AuthKey at call time; calling before sign-in sends whatever
            // value is stored then.
            return Get<TokensResult, TokensRequest>(CloudApi, new TokensRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey
            }, getTokensResult);
        }

        /// <summary>
        /// Also has no offline check. It releases the given token under the stored
        /// ZappitiBusiness.AuthKey, whereas ActivateToken takes its auth key as a parameter.
        /// </summary>
        public static IEnumerator ReleaseToken(string token, Action<ErrorCodeResult> errorCodeAction)
        {
            return Get<ErrorCodeResult, ReleaseTokenRequest>(CloudApi, new ReleaseTokenRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Token = token
            }, errorCodeAction);
        }

        /// <summary>
        /// Sends the stored ZappitiBusiness.AuthKey as read at call time; when offline, the
        /// callback gets null instead.
        /// </summary>
        public static IEnumerator CollectionFromCloud(Action<CollectionsFromCloudResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }
            return Get<CollectionsFromCloudResult, CollectionsFromCloudRequest>(CloudApi,
                new CollectionsFromCloudRequest()
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey

                }, onCompleted);
        }


        /// <summary>
        /// No auth key is sent, so this can run before sign-in; application and platform are passed
        /// through unchanged.
        /// </summary>
        public static IEnumerator GetAvailableVersions(string application, string platform, Action<AvailableVersionResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }
            return Get<AvailableVersionResult, AvailableVersionRequest>(CloudApi,
                new AvailableVersionRequest()
                {
                    ApiKey = ApiKey,
                    Application = application,
                    Platform = platform
                }, onCompleted);
        }


        /// <summary>
        /// Sends the channel for one application under the stored auth key; VersionChannel sends
        /// the same ApiKey, AuthKey and application without a channel.
        /// </summary>
        public static IEnumerator SetVersionChannel(string application, VersionChannel channel, Action<SetVersionChannelResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }
            return Get<SetVersionChannelResult, SetVersionChannelRequest>(CloudApi,
                new SetVersionChannelRequest()
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Application = application,
                    Channel = channel
                }, onCompleted);
        }

        public static IEnumerator VersionChannel(string application, Action<VersionChannelResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }
            return Get<VersionChannelResult, VersionChannelRequest>(CloudApi, new VersionChannelRequest()
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Application = application
            }, onCompleted);
        }

        /// <summary>
        /// The result type is string, so when offline the callback gets a null string. The language
        /// comes from ZappitiBusiness.Instance.Configuration.LastCultureUsed and is read only after
        /// the offline check; if Instance or Configuration is null at that point, building the
        /// request throws.
        /// </summary>
        public static IEnumerator DownloadTranslate(Action<string> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }
            return Get<string, DownloadTranslateRequest>(CloudApi,
                new DownloadTranslateRequest()
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Language = ZappitiBusiness.Instance.Configuration.LastCultureUsed
                }, onCompleted);
        }

        /// <summary>
        /// Takes the auth key as a parameter and always sends the fixed product code
        /// "RenvetecPlayer4K" alongside the device key and token.
        /// </summary>
        public static IEnumerator GetDeviceLicence(Guid authkey, string deviceKey, string token, Action<DeviceLicenceResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }
            return Get<DeviceLicenceResult, DeviceLicenceRequest>(CloudApi, new DeviceLicenceRequest()
            {
                ApiKey = ApiKey,
                AuthKey = authkey,
                DeviceKey = deviceKey,
                Token = token,
                ProductCode = "RenvetecPlayer4K"
            }, onCompleted);
        }

        /// <summary>
        /// Sends a separate third-party key, accompanied only by the app's own ApiKey and no auth
        /// key.
        /// </summary>
        public static IEnumerator CheckThirdParty(Guid thirdPartyApiKey,
            Action<CheckThirdPartyResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }
            return Get<CheckThirdPartyResult, CheckThirdPartyRequest>(CloudApi,
                new CheckThirdPartyRequest()
                {
                    ApiKey = ApiKey,
                    ThirdPartyApiKey = thirdPartyApiKey
                }, onCompleted);
        }

        /// <summary>
        /// Uses the authKey argument rather than ZappitiBusiness.AuthKey, and sends the collection
        /// string as given.
        /// </summary>
        public static IEnumerator SaveDatabaseInCloud(Guid authKey, string collection,
            Action<SaveDatabaseInCloudResult> onResult)
        {
            if (!IsInternetActive(onResult))
            {
                return IEnumeratorHelper.Empty();
            }
            return Get<SaveDatabaseInCloudResult, SaveDatabaseInCloudRequest>(CloudApi,
                new SaveDatabaseInCloudRequest()
                {
                    ApiKey = ApiKey,
                    AuthKey = authKey,
                    Collection = collection,
                }, onResult);
        }
        /// <summary>
        /// BuyMarketItemRequest resolves through the using alias to the type in
        /// Renvetec.Api.Common.Requests. Language is a parameter here, whereas DownloadTranslate
        /// reads it from the configuration.
        /// </summary>
        public static IEnumerator BuyMarketItem(Guid authkey, Guid productId,
            Renvetec.Api.Common.PaymentMode paymentMode,
            string language,
            Action<BuyMarketItemResult> onResult)
        {
            if (!IsInternetActive(onResult))
            {
                return IEnumeratorHelper.Empty();
            }
            return Get<BuyMarketItemResult, BuyMarketItemRequest>(CloudApi,
                new BuyMarketItemRequest()
                {
                    ApiKey = ApiKey,
                    AuthKey = authkey,
                    ProductId = productId,
                    PaymentMode = paymentMode,
                    Language = language
                }, onResult);
        }

        /// <summary>
        /// Sends only the ApiKey and the given authkey; when offline, onResult receives null.
        /// </summary>
        public static IEnumerator IsThereInvoiceNewlyPaid(Guid authkey, Action<CheckInvoiceNewlyPaidResult> onResult)
        {
            if (!IsInternetActive(onResult))
            {
                return IEnumeratorHelper.Empty();
            }
            return Get<CheckInvoiceNewlyPaidResult, CheckInvoiceNewlyPaidRequest>(CloudApi,
                new CheckInvoiceNewlyPaidRequest()
                {
                    ApiKey = ApiKey,
                    AuthKey = authkey,
                }, onResult);
        }

        public static IEnumerator ContactSupport(Action<ContactSupportResult> onCompleted)
        {
            // The device helper is created before the offline check, so the factory runs even when
            // the method then returns early; OsVersion is read only when the request is built.
            DeviceHelper deviceHelper = DeviceHelperFactory.Create();
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }
            // Reports the app name from UnityEngine.Application.productName and the version from
            // UnityVersion.Version, together with the stored auth key.
            return Get<ContactSupportResult, ContactSupportRequest>(CloudApi,
                new ContactSupportRequest()
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    ApplicationName = Application.productName,
                    ApplicationVersion = UnityVersion.Version,
                    OSVersion = deviceHelper.OsVersion
                }, onCompleted);
        }

        /// <summary>
        /// Sends the three flags as given, with no auth key. Nothing here restricts their
        /// combination, so all three may be true or all false.
        /// </summary>
        public static IEnumerator UpdateBetaFeedbackStats(bool notNow, bool report, bool allClear, 
            Action<BetaFeedbackResult> onCompleted)
        {
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }

            return Get<BetaFeedbackResult, BetaFeedbackRequest>(CloudApi,
                new BetaFeedbackRequest()
                {
                    ApiKey = ApiKey,
                    NotNow = notNow,
                    Report = report,
                    AllClear = allClear
                } , onCompleted);
        }

        public static IEnumerator ValidationCode(string email, string code, Action<ValidationCodeResult> onCompleted)
        {
            DeviceHelper deviceHelper = DeviceHelperFactory.Create();
            if (!IsInternetActive(onCompleted))
            {
                return IEnumeratorHelper.Empty();
            }
            // Sends the email and code with the stored auth key; when offline, onCompleted gets
            // null.
            return Get<ValidationCodeResult, ValidationCodeRequest>(CloudApi,
                new ValidationCodeRequest()
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Email = email,
                    Code = code
                },
                onCompleted);
        }

        public static IEnumerator GetServerAttributionTask(string address, Action<ServerAttributionResult> onResult)
        {
            // Targets the caller's address instead of CloudApi, using the same format and port
            // 443, and has no offline check. MacAddress is set to null explicitly.
            return Get<ServerAttributionResult, ServerAttributionRequest>(string.Format(AbstractZappitiClient.ApiCloudFormat, address, 443), new ServerAttributionRequest()
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                MacAddress = null
            }, onResult);
        }

        /// <summary>
        /// Has no offline check; the stored auth key identifies the account whose mail is to change
        /// to newMail.
        /// </summary>
        public static IEnumerator ChangeMail(string newMail, Action<ErrorCodeResult> OnResult)
        {
            return Get<ErrorCodeResult, ChangeMailRequest>(CloudApi,
                new ChangeMailRequest()
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    NewMail = newMail,
                }, OnResult);
        }

        public static IEnumerator CancelChangeMail(Action<ErrorCodeResult> OnResult)
        {
            // The stored auth key goes into the request's UserID field rather than an AuthKey
            // field.
            return Get<ErrorCodeResult, CancelMailChangeRequest>(CloudApi,
                new CancelMailChangeRequest()
                {
                    ApiKey = ApiKey,
                    UserID = ZappitiBusiness.AuthKey
                }, OnResult);
        }

        /// <summary>
        /// Sends the dictionary as AccountList with only the ApiKey, with no auth key and no
        /// offline check.
        /// </summary>
        public static IEnumerator VerifyAccounts(Dictionary<string, string> accountList, Action<VerifyAccountListResult> OnResult)
        {
            return Get<VerifyAccountListResult, VerifyAccountListRequest>(CloudApi,
                new VerifyAccountListRequest()
                {
                    ApiKey = ApiKey,
                    AccountList = accountList 
                }, OnResult);
        }

        /// <summary>
        /// Takes no input beyond the ApiKey and skips the offline check, so the request goes to Get
        /// even when offline.
        /// </summary>
        public static IEnumerator GetYoutubeRegex(Action<GetYoutubeRegexResult> OnResult)
        {
            return Get<GetYoutubeRegexResult, GetYoutubeRegexRequest>(CloudApi,
                new GetYoutubeRegexRequest()
                {
                    ApiKey = ApiKey
                }, OnResult);
        }
    }
}
