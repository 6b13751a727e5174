/*
 * Defines request bodies as plain auto properties with no logic, so each type's shape is all it
 * contributes. Most types pair ApiKey with AuthKey. AuthRequest, RegisterRequest and
 * ResetPasswordRequest identify the account by Email instead, and the other exceptions are noted
 * where they occur.
 */
using System;
using System.Collections.Generic;

namespace Renvetec.Api.Common.Requests
{
    // Account, token, licence and shop calls of the cloud service.

    public class AuthRequest
    {
        public Guid ApiKey { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// DeviceId is a Guid here but a string in ActivateTokenRequest, so passing one value to
        /// the other needs a conversion.
        /// </summary>
        public Guid DeviceId { get; set; }
        public string DeviceFamily { get; set; }
        public string DeviceType { get; set; }
        public string OSVersion { get; set; }
        public string ApplicationName { get; set; }
        public bool Offline { get; set; }
    }

    public class RegisterRequest
    {
        public Guid ApiKey { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    public class ResetPasswordRequest
    {
        public Guid ApiKey { get; set; }
        public string Email { get; set; }
    }

    public class ValidationCodeRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Email { get; set; }
        public string Code { get; set; }
    }

    public class ChangeMailRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string NewMail { get; set; }
    }

    public class CancelMailChangeRequest
    {
        public Guid ApiKey { get; set; }
        /// <summary>
        /// Identifies the account by UserID and carries no AuthKey, unlike ChangeMailRequest.
        /// </summary>
        public Guid UserID { get; set; }
    }

    public class VerifyAccountListRequest
    {
        public Guid ApiKey { get; set; }
        /// <summary>
        /// String-to-string map; Dictionary rejects a duplicate key on Add, so each key appears at
        /// most once in a request.
        /// </summary>
        public Dictionary<string, string> AccountList { get; set; }
    }

    public class TokensRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
    }

    public class ActivateTokenRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Token { get; set; }
        public string DeviceId { get; set; }
    }

    public class ReleaseTokenRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Token { get; set; }
    }

    public class DeviceLicenceRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string DeviceKey { get; set; }
        public string Token { get; set; }
        public string ProductCode { get; set; }
    }

    public class CheckThirdPartyRequest
    {
        public Guid ApiKey { get; set; }
        /// <summary>
        /// Carries two API keys and no AuthKey: the caller's own key and ThirdPartyApiKey.
        /// </summary>
        public Guid ThirdPartyApiKey { get; set; }
    }

    public class CollectionsFromCloudRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
    }

    public class ServerAttributionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        /// <summary>
        /// MacAddress travels as a free string with no format check.
        /// </summary>
        public string MacAddress { get; set; }
    }

    public class BuyMarketItemRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public Guid ProductId { get; set; }
        /// <summary>
        /// Nothing here checks that ProductId is set, so an unset one arrives as Guid.Empty along
        /// with the payment mode and language.
        /// </summary>
        public PaymentMode PaymentMode { get; set; }
        public string Language { get; set; }
    }

    public class CheckInvoiceNewlyPaidRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
    }

    public class ContactSupportRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string ApplicationName { get; set; }
        public string ApplicationVersion { get; set; }
        public string OSVersion { get; set; }
    }

    public class BetaFeedbackRequest
    {
        /// <summary>
        /// Takes ApiKey alone along with three independent flags, and nothing stops several of them
        /// being true at once.
        /// </summary>
        public Guid ApiKey { get; set; }
        public bool NotNow { get; set; }
        public bool Report { get; set; }
        public bool AllClear { get; set; }
    }

    public class DownloadTranslateRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Language { get; set; }
    }

    public class GetYoutubeRegexRequest
    {
        /// <summary>
        /// Needs only ApiKey, like IsAliveRequest, with no AuthKey.
        /// </summary>
        public Guid ApiKey { get; set; }
    }
}
