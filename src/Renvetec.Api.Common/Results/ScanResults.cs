/*
 * Movie and episode listings come back as MediaPathHash arrays and scas errors as a List of
 * MediaScas. Each rescrape result returns a ButtonRefresh array named ButtonToRefresh.
 */
using System.Collections.Generic;

namespace Renvetec.Api.Common.Results
{
    // Answers of the library scan, identification (scas) errors and rescraping.

    public class ScanMediasResult : ErrorCodeResult
    {
    }

    public class RemoveMediasResult : ErrorCodeResult
    {
    }

    public class GetAllPathHashMoviesResult : ErrorCodeResult
    {
        public MediaPathHash[] MoviesPathHash { get; set; }
    }

    public class GetAllPathHashTvShowsEpisodeResult : ErrorCodeResult
    {
        public MediaPathHash[] TvShowsPathHash { get; set; }
    }

    public class CancelScasTaskResult : ErrorCodeResult
    {
    }

    public class CountMediaScasErrorResult : ErrorCodeResult
    {
        /// <summary>
        /// CountMedias is a count on its own, not tied to the length of any list that a
        /// ScasMediaErrorListResult returns.
        /// </summary>
        public int CountMedias { get; set; }
    }

    public class ScasMediaErrorListResult : ErrorCodeResult
    {
        public List<MediaScas> MediaScasErrors { get; set; }
    }

    public class ScrapSearchResult : ErrorCodeResult
    {
        public SearchEntity[] SearchEntities { get; set; }
    }

    public class RescrapVideoResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonToRefresh { get; set; }
    }

    public class RescrapTvShowResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonToRefresh { get; set; }
    }

    public class RescrapToEmptyResult : ErrorCodeResult
    {
        public ButtonRefresh[] ButtonToRefresh { get; set; }
    }

    public class TVShowEpisodesResult : ErrorCodeResult
    {
        public List<EpisodeInfo> Episodes { get; set; }
    }

    /// <summary>
    /// The numbers are plain ints, and nothing here keeps them positive or unique, so a list may
    /// hold two entries for the same season and episode.
    /// </summary>
    public class EpisodeInfo
    {
        public int SeasonNumber { get; set; }
        public int EpisodeNumber { get; set; }
        public string EpisodeName { get; set; }
    }
}
