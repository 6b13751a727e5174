/*
 * Contexts in which a menu bar can appear, from menu and poster views to media, show, season,
 * episode, category, custom and module buttons and synopses.
 */
namespace Assets.Scripts.Business.CrossBarEnums
{
    public enum MenuBarContextsEnum
    {
        /// <summary>
        /// None is first, so a default MenuBarContextsEnum value is None.
        /// </summary>
        None,
        MenuView,
        MenuButton,
        MediaButton,
        TvShowButton,
        PosterView,
        CustomGroupButton,
        TVShowEpisodeButton,
        TVShowEpisodeSynopsis,
        TvShowSeasonButton,
        SearchMediaButton,
        SearchView,
        MovieSynopsis,
        MovieButtonInGroup,
        MovieButton,
        BonusVideoButton,
        BonusCategoryButton,
        CategoryMenu,
        CategoryButton,
        MainMenuShowcaseModule,
        MainMenuModules,
        CustomButton,
        CustomSynopsis,
        MireVideo,
        BlindTestPicture,
        FirstLetterMenu,
        Garvera,
        AudioCatalog,
        LanguageButton,
        Soundtrack
    }
}
