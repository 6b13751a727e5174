/*
 * Every result here derives from ErrorCodeResult, and most add no field, so that inherited error
 * code is their whole answer. CollectionInfo and TokenInfo are plain holders used inside the
 * arrays of AuthResult, CollectionsFromCloudResult and TokensResult.
 */
using System;
using System.Collections.Generic;

namespace Renvetec.Api.Common.Results
{
    // Answers of the account, token, licence and shop calls of the cloud service.

    public class AuthResult : ErrorCodeResult
    {
        public Guid Key { get; set; }
        public CollectionInfo[] CollectionInfos { get; set; }
        public string[] Products { get; set; }
        public string[] DiskConnectMigrate { get; set; }
    }

    public class CollectionInfo
    {
        public string Collection { get; set; }
        /// <summary>
        /// Alias is a second string beside Collection, and nothing here requires it to be set or to
        /// be unique.
        /// </summary>
        public string Alias { get; set; }
    }

    public class RegisterResult : ErrorCodeResult
    {
    }

    public class ValidationCodeResult : ErrorCodeResult
    {
    }

    public class VerifyAccountListResult : ErrorCodeResult
    {
        /// <summary>
        /// A string-to-string map, so each key appears once; it is null when unset.
        /// </summary>
        public Dictionary<string, string> AccountList { get; set; }
    }

    public class TokensResult : ErrorCodeResult
    {
        public TokenInfo[] Tokens { get; set; }
    }

    public class TokenInfo
    {
        public string Token { get; set; }
        public string TokenType { get; set; }
    }

    public class DeviceLicenceResult : ErrorCodeResult
    {
    }

    public class CheckThirdPartyResult : ErrorCodeResult
    {
        public bool IsAllowed { get; set; }
    }

    public class CollectionsFromCloudResult : ErrorCodeResult
    {
        public CollectionInfo[] ArrayCollections { get; set; }
    }

    public class ServerAttributionResult : ErrorCodeResult
    {
        public string ServerAddress { get; set; }
    }

    public class BuyMarketItemResult : ErrorCodeResult
    {
    }

    public class CheckInvoiceNewlyPaidResult : ErrorCodeResult
    {
    }

    public class ContactSupportResult : ErrorCodeResult
    {
    }

    public class BetaFeedbackResult : ErrorCodeResult
    {
    }

    public class GetYoutubeRegexResult : ErrorCodeResult
    {
        /// <summary>
        /// The three patterns come back as plain strings. A caller must build Regex objects from
        /// them, and an invalid pattern fails only then, when the Regex constructor throws an
        /// ArgumentException.
        /// </summary>
        public string VideoRegex { get; set; }
        public string TitleRegex { get; set; }
        public string DataRegex { get; set; }
    }
}
