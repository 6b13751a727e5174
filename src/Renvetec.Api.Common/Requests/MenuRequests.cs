/*
 * Holds plain auto-property request bodies keyed by ApiKey, AuthKey and a Collection string;
 * PathMediaRequest alone leaves out ApiKey.
 */
using System;
using Renvetec.Api.Common.Containers;

namespace Renvetec.Api.Common.Requests
{
    // Menus, media details, search and the information read around playback.

    /// <summary>
    /// One of ById, ByName or LetterName selects the menu.
    /// </summary>
    public class MenuRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public MenuType Type { get; set; }
        /// <summary>
        /// ById is a non-nullable Guid, so when ByName or LetterName selects the menu, ById still
        /// arrives as Guid.Empty.
        /// </summary>
        public Guid ById { get; set; }
        public string ByName { get; set; }
        public string LetterName { get; set; }
        /// <summary>
        /// SearchRequest carries the same IsParentalControlActive flag, so menus and search results
        /// are both sent with it.
        /// </summary>
        public bool IsParentalControlActive { get; set; }
    }

    public class MediaRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid Id { get; set; }
    }

    public class MediaListRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// StartIndex is a plain int and is 0 on a new object.
        /// </summary>
        public int StartIndex { get; set; }
    }

    public class SearchRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Word { get; set; }
        public SearchType Type { get; set; }
        public bool IsParentalControlActive { get; set; }
    }

    public class FirstPagesPicturesRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// An array of MenuToPreloadPicturesFrom entries, so several menus go in one request.
        /// </summary>
        public MenuToPreloadPicturesFrom[] MenuToPreloadPicturesFrom { get; set; }
    }

    public class PathMediaRequest
    {
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// Picks the item with ButtonType and Id, the same pair a Button holds in Type and Id.
        /// </summary>
        public ButtonType ButtonType { get; set; }
        public Guid Id { get; set; }
    }

    public class SubtitleRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        /// <summary>
        /// Typed with ItemType here, while TrailersRequest types its media with ButtonType.
        /// </summary>
        public ItemType ItemType { get; set; }
    }

    public class TrailersRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid MediaId { get; set; }
        public ButtonType MediaType { get; set; }
    }

    public class NextEpisodeRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid CurentEpisodeId { get; set; }
    }

    public class DeleteItemFromNextModuleRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// Sends only Id, with no CurrentActiveMenus list like the one DeleteItemRequest carries.
        /// </summary>
        public Guid Id { get; set; }
    }

    public class TitleByItemIdRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        /// <summary>
        /// The culture name is a plain string with no check that it is valid.
        /// </summary>
        public string CultureName { get; set; }
    }

    public class GetIdsFromItemIdRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        /// <summary>
        /// Uses the same ItemId and ItemType pair as SubtitleRequest.
        /// </summary>
        public ItemType ItemType { get; set; }
    }

    public class SagaNameRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
    }

    public class GetTrueMediaInfoRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// Only the item Id is sent; no path or hash travels with it.
        /// </summary>
        public Guid Id { get; set; }
    }
}
