namespace Renvetec.Api.Common
{
    /// <summary>
    /// Kind of a menu; picks its layout settings in the theme.
    /// </summary>
    public enum MenuCode
    {
        Main,
        NextMenu,
        Favorites,
        ViewingHistory,
        History,
        NewMoviesMenu,
        NewTvShowEpisodes,
        NewMusicsMenu,
        NewPhotosMenu,
        Video,
        VideoUnclassified,
        VideosGrid,
        VideosTvMoviesGrid,
        VideosSeriesGrid,
        VideosTvShowsGrid,
        AdultVideos,
        MusicList,
        TvShow,
        TvShowList,
        TvShowSeason,
        TvShowSeasonUnclassified,
        TVShowUnclassified,
        Episodes,
        Folder,
        File,
        InGroup,
        PersonVideo,
        FullScreenMovieInfo,
        Row,
        GenreComponent,
        Games,
        Search,
        SearchRoot,
        SearchResult,
        SearchByName,
        PersonSearch,
        GoogleSearch,
        YoutubeCategoryMenu,
        YoutubeCategoryResults,
        ContextualMain,
        ContextualXBMC,
        ContextualPrevisionnalRecordings,
        LOADING
    }

    /// <summary>
    /// Named menus that can be asked for without an id.
    /// </summary>
    public enum MenuName
    {
        NotSet,
        MainMenu,
        NextMenu,
        Collection,
        Movies,
        TVShows,
        Content,
        ShowList,
        PersonList
    }

    /// <summary>
    /// How a menu is asked for, and so which content the server returns for it.
    /// </summary>
    public enum MenuType
    {
        None,
        Default,
        MainMenu,
        Slide,
        Show,
        Menu,
        Media,
        Movie,
        Item,
        Category,
        Collection,
        Folder,
        Season,
        GroupContent,
        SearchMenu,
        FromSynopsis,
        FilterByLetter,
        Public,
        Private
    }

    /// <summary>
    /// Style of the main menu. The settings store its name.
    /// </summary>
    public enum MainMenuVariation
    {
        New,
        Showcase,
        Slider,
        List
    }

    /// <summary>
    /// What selecting a module opens.
    /// </summary>
    public enum ModuleActionType
    {
        Menu,
        OpenPrivateMenu,
        Media,
        Movie
    }
}
