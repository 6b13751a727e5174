/*
 * Each result wraps one answer beside its inherited error code: a Menu, a Media, search hits,
 * picture hashes grouped per menu, a path, subtitle data, trailers, a next-episode Button or a
 * single string. The Youtube namespace is imported for YoutubeTrailerResult. MediaListResult and
 * GetTrueMediaInfoResult add no field, so only their error code answers.
 */
using Renvetec.Api.Common.Youtube;

namespace Renvetec.Api.Common.Results
{
    // Answers with menus, media details, search results and the information read around
    // playback.

    public class MenuResult : ErrorCodeResult
    {
        public Menu Menu { get; set; }
    }

    public class MediaResult : ErrorCodeResult
    {
        public Media MediaInfo { get; set; }
    }

    public class MediaListResult : ErrorCodeResult
    {
    }

    public class SearchResult : ErrorCodeResult
    {
        public SearchObject[] Items { get; set; }
    }

    public class FirstPagesPicturesResult : ErrorCodeResult
    {
        public MenuPicturesToPreload[] PicturesToPreloadInMenus { get; set; }
    }

    /// <summary>
    /// Hashes of the pictures shown on the first page of one menu.
    /// </summary>
    public class MenuPicturesToPreload
    {
        public MenuCode MenuCode { get; set; }
        /// <summary>
        /// The class does not stop two entries from having the same MenuCode, and it carries hashes
        /// as strings, not picture data.
        /// </summary>
        public string[] PictureHashToLoad { get; set; }
    }

    public class PathMediaResult : ErrorCodeResult
    {
        public string Path { get; set; }
    }

    public class SubtitleResult : ErrorCodeResult
    {
        public string Name { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// Position is a string like Name and Path, so nothing here parses it.
        /// </summary>
        public string Position { get; set; }
    }

    public class TrailersResult : ErrorCodeResult
    {
        public YoutubeTrailerResult[] YoutubeTrailers { get; set; }
    }

    public class NextEpisodeResult : ErrorCodeResult
    {
        public Button NextEpisode { get; set; }
    }

    public class DeleteItemFromNextModuleResult : ErrorCodeResult
    {
    }

    public class TitleByItemIdResult : ErrorCodeResult
    {
        public string Title { get; set; }
    }

    public class GetIdsFromItemIdResult : ErrorCodeResult
    {
        public string ImdbId { get; set; }
    }

    public class SagaNameResult : ErrorCodeResult
    {
        public string SagaName { get; set; }
    }

    public class GetTrueMediaInfoResult : ErrorCodeResult
    {
    }
}
