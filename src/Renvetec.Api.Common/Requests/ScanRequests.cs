/*
 * Request bodies for scanning, for listing known paths, for reading or clearing scas errors and
 * for re-identifying files. All but TVShowEpisodesRequest carry ApiKey, AuthKey and Collection.
 * That one carries only the ApiKey with a scraper id and a language, so it names no collection.
 * The three rescrap requests also send a Guid array named CurrentActiveMenus, and their results
 * return ButtonRefresh arrays.
 */
using System;
using System.Collections.Generic;

namespace Renvetec.Api.Common.Requests
{
    // Library scan, identification (scas) errors and rescraping.

    public class ScanMediasRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// PreviewTotalMedias is a separate int, not taken from ScannedMedias, so it can differ
        /// from ScannedMedias.Length. The array stays null until it is set.
        /// </summary>
        public int PreviewTotalMedias { get; set; }
        public NewMedia[] ScannedMedias { get; set; }
    }

    public class ScanStreamingRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class RemoveMediasRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// PathArray is null unless it is set, and the class neither drops duplicate paths nor
        /// checks them.
        /// </summary>
        public string[] PathArray { get; set; }
    }

    public class GetAllPathHashMoviesRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class GetAllPathHashTvShowsEpisodeRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class CancelScasTaskRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class CountMediaScasErrorRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class ClearMediaScasErrorRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class ScasMediaErrorListRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// Skip and Take are plain ints that default to 0, and the class puts no range on them.
        /// </summary>
        public int Skip { get; set; }
        public int Take { get; set; }
    }

    public class RemoveListOfMediaScasErrorRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// This is a List, while the other requests here use arrays, and it stays null until a
        /// caller fills it.
        /// </summary>
        public List<MediaScas> MediaScas { get; set; }
    }

    /// <summary>
    /// Searches the scrapers by ById or by ByTitle.
    /// </summary>
    public class ScrapSearchRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// Both strings may be set at once or both left null, because nothing in the class makes
        /// them exclusive. ItemType takes the enum member whose value is 0 when it is omitted.
        /// </summary>
        public string ById { get; set; }
        public string ByTitle { get; set; }
        public ItemType ItemType { get; set; }
    }

    public class RescrapVideoRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Hash { get; set; }
        public string Path { get; set; }
        public SearchEntity Item { get; set; }
        /// <summary>
        /// Size is a long, so values beyond int's 2,147,483,647 fit. RescrapToEmptyRequest carries
        /// a long of the same kind under the name FileSize.
        /// </summary>
        public long Size { get; set; }
        public ItemType Type { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
    }

    /// <summary>
    /// Id is the scraper's id of the show, TvShowId the item in the collection.
    /// </summary>
    public class RescrapTvShowRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Id { get; set; }
        public string Title { get; set; }
        public Guid TvShowId { get; set; }
        /// <summary>
        /// Year is a string rather than an int, so it may be null or hold text that is not a
        /// number.
        /// </summary>
        public string Year { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
    }

    public class RescrapToEmptyRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Hash { get; set; }
        public string Path { get; set; }
        public string Title { get; set; }
        public ItemType Type { get; set; }
        public long FileSize { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
    }

    public class TVShowEpisodesRequest
    {
        public Guid ApiKey { get; set; }
        public string ScrapperId { get; set; }
        public string Language { get; set; }
    }
}
