namespace Renvetec.Api.Common
{
    public enum SeenState
    {
        Unseen,
        Ongoing,
        Seen,
        Unknown,
        Header,
        After
    }

    /// <summary>
    /// Kind of a playable media.
    /// </summary>
    public enum MediaType
    {
        Unknow,
        Movie,
        TVEpisode,
        Series,
        Custom,
        Music,
        MovieFolder
    }

    /// <summary>
    /// Kind of a library item.
    /// </summary>
    public enum ItemType
    {
        UNKNOWN,
        Empty,
        Movie,
        TvMovie,
        TvShow,
        TvShowVersion,
        TV_SHOWS_COLLECTION,
        Series,
        Episode,
        Trailer,
        Music,
        Adult,
        Youtube,
        Stream,
        PlayList,
        Folder,
        DVD,
        UDF,
        BDMV
    }

    /// <summary>
    /// What a scanned folder holds.
    /// </summary>
    public enum FolderType
    {
        Unknown,
        Movies,
        TvShows,
        Video
    }

    public enum PictureType
    {
        Poster,
        Background
    }

    public enum PictureEnum
    {
        Poster,
        Backdrop
    }

    /// <summary>
    /// How a technical info was obtained.
    /// </summary>
    public enum TechnicalInfoTypeEnum
    {
        ByAnalyse,
        ByMount
    }

    public enum DeleteType
    {
        Media,
        Folder
    }

    /// <summary>
    /// Only custom categories can be edited.
    /// </summary>
    public enum CategoryType
    {
        Legacy,
        Custom
    }

    public enum SearchType
    {
        Movie,
        Show,
        Episode,
        Actor,
        Director
    }

    public enum ScraperName
    {
        ZappitiDb
    }
}
