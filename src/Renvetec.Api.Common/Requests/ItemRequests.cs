/*
 * Declares the item request bodies, each pairing ApiKey, AuthKey and a Collection string with the
 * item's fields. Guid ids are non-nullable, so an unset id arrives as Guid.Empty, and the
 * CurrentActiveMenus arrays stay null unless filled.
 */
using System;

namespace Renvetec.Api.Common.Requests
{
    // Item edits, pictures and animated backgrounds. CurrentActiveMenus lists the menus on
    // screen, so the answer can say which of their buttons to refresh.

    public class EditRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Media Media { get; set; }
    }

    public class PutItemRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public PutItem PutItem { get; set; }
        /// <summary>
        /// PutItem and PutVideo travel side by side in one request, and nothing here requires
        /// either one to be set.
        /// </summary>
        public PutVideo PutVideo { get; set; }
    }

    public class CreateEmptyRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Hash { get; set; }
        public string Path { get; set; }
        public string Title { get; set; }
        public ItemType Type { get; set; }
        /// <summary>
        /// Named TechnicalInformation here but TechnicalInfo in ForceTechnicalInfoRequest and
        /// SetTechnicalInfoRequest, though all three hold a TechnicalInfo.
        /// </summary>
        public TechnicalInfo TechnicalInformation { get; set; }
        /// <summary>
        /// A long, so file sizes beyond the int range still fit.
        /// </summary>
        public long FileSize { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
    }

    public class DeleteItemRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid Id { get; set; }
        public DeleteType Type { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
    }

    public class SetSeenStateRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        public SeenState State { get; set; }
        public bool Recursive { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
    }

    public class SetAllowedForChildrenRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        /// <summary>
        /// AllowedForChildren is false on a new object, so it has to be set to true explicitly.
        /// </summary>
        public bool AllowedForChildren { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
    }

    /// <summary>
    /// Has the same fields as SetTechnicalInfoRequest; only the type tells the two calls apart.
    /// </summary>
    public class ForceTechnicalInfoRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid Id { get; set; }
        public TechnicalInfo TechnicalInfo { get; set; }
    }

    public class SetTechnicalInfoRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid Id { get; set; }
        public TechnicalInfo TechnicalInfo { get; set; }
    }

    /// <summary>
    /// Pictures are sent either as an Url for the server to fetch or as BytesInBase64.
    /// </summary>
    public class ChangePictureRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// Url and BytesInBase64 are both plain strings, and nothing here stops both or neither
        /// being set.
        /// </summary>
        public string BytesInBase64 { get; set; }
        public PictureType PictureType { get; set; }
        public bool ApplyToChildren { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
    }

    /// <summary>
    /// Unlike ChangePictureRequest, this request carries no CurrentActiveMenus.
    /// </summary>
    public class SearchPictureRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        public PictureType PictureType { get; set; }
    }

    /// <summary>
    /// Answered with the raw picture bytes rather than a result object.
    /// </summary>
    public class PictureRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// Hash, Width and Height are the same three values CleverSpriteBufferHelper builds its
        /// sprite keys from.
        /// </summary>
        public string Hash { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class PicturesHashRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// A long, like StateRequest.From.
        /// </summary>
        public long RecentDate { get; set; }
    }

    public class GetAnimatedBackgroundRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// AnimatedBackgroundId is a string, as on Button, and ButtonGuid is a Guid.
        /// </summary>
        public string AnimatedBackgroundId { get; set; }
        public Guid ButtonGuid { get; set; }
    }

    public class GetAnimatedBackgroundInfoRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ButtonGuid { get; set; }
    }

    public class SetIsAnimatedBackgroundEnabledRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// Addresses the item by ItemId, whereas the two background get requests above use
        /// ButtonGuid.
        /// </summary>
        public Guid ItemId { get; set; }
        public bool EnableAnimatedBackground { get; set; }
    }
}
