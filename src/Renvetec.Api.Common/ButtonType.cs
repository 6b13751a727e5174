namespace Renvetec.Api.Common
{
    /// <summary>
    /// What a menu button stands for, and so what selecting it opens. A movie's button opens its
    /// page and a show's its seasons: the callers' MovieShortcut, TvShowEpisodeShortcut and
    /// TvShowCollection are Movie, Episode and TvShow, their FirstLetter is FilterByLetter, the
    /// search's Search and PersonSearch are MENU_CHILD and PERSONS (no switch tells them apart), and
    /// the re-identification's SPECIAL_API_BUTTON_TYPE_VIDEO and SPECIAL_API_BUTTON_TYPE_TV_SHOW are
    /// Movie and TvShow.
    /// </summary>
    public enum ButtonType
    {
        Unknown,

        // Media items.
        Movie,
        TvShow,
        TvSeason,
        Episode,
        Music,
        Music_Album,
        Music_Artist,
        Photo,
        Video,
        Video_Live,
        VideoFolder,
        AudioStream,
        Track,
        Stream,
        PlayList,
        Website,
        Cast,
        ACTOR,
        SportVideo,
        SportCategory,
        BDMV,
        DVDVideo,
        ISOFile,
        BNT,
        Regular,

        // Groups, categories and collections.
        Category,
        Custom,
        CustomGroup,
        Group,
        MovieGroup,
        GroupContent,
        MovieCollection,
        MusicVideoCollection,
        CompositeLocalMediaGroup,
        FilterByLetter,
        Favorite,

        // Navigation.
        Menu,
        Folder,
        Folderview,
        Media,
        MediaSynopsis,
        MoviesPage,
        Synopsis,
        Play,
        HiddenMedia,
        HiddenMediaFromPlayBack,
        ContinueWatching,
        Showcase,
        ModuleMenu,
        CollectionsMenu,
        TriggerInitialActionOnFocus,
        GoBackInCollection,
        InitializeCollectionsWithDefaultState,
        SetScreenVisibleZoneOffsetToFullScreen,
        RestoreScreenVisibleZoneOffsetFromSetting,

        // Search results.
        SearchMenu,
        MENU_CHILD,
        PERSONS,
        ALBUM_ARTIST,
        ALBUMS_ARTIST,

        // Bonus clips.
        SeriesSeason,
        Seasons,
        YoutubeVideo,
        YoutubeBonus,

        // Picture layouts of the blind test game.
        PosterCoverUrlFoldable,
        PosterCoverUrlFoldableSelected,
        RoundCoverUrlFoldable,

        // Network states.
        NotDiscovered,
        NotDiscovering,
        Disconnected,

        // Items to identify again.
        SPECIAL_API_BUTTON_TYPE_DVD,
        SPECIAL_API_BUTTON_TYPE_BOXSET_VIDEO,
        SPECIAL_API_BUTTON_TYPE_GROUP
    }
}
