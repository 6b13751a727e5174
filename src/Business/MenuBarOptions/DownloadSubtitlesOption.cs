/*
 * Builds the "download subtitle" button for video items. The predicate hides it offline and in
 * ReadOnly mode. Otherwise it shows only for episode buttons, episode synopses, movie synopses and
 * movie buttons, whether or not the movie is in a group. Whole TV shows, seasons and audio
 * contexts never get it.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class DownloadSubtitlesOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.DownloadSubtitle",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-download-96x96",
                OnClick = RootController.Instance.MenuBar.DownloadSubtitleSelected,
                IsVisible =IsVisible(context, type)
            };
        }

        public System.Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                if (ZappitiBusiness.Instance.Configuration.IsOffline)
                    return false;

                RenvetecBehaviourModeEnum behaviourMode = ZappitiBusiness.Instance.CurrentBehaviour;
                // ReadOnlyMoviesOnly is not excluded here, unlike the delete and category options.
                if (behaviourMode == RenvetecBehaviourModeEnum.ReadOnly)
                    return false;

                // The captured context is constant for this item, so only connection and mode can
                // change the result between evaluations.
                switch (context)
                {
                    case MenuBarContextsEnum.TVShowEpisodeButton:
                    case MenuBarContextsEnum.TVShowEpisodeSynopsis:
                    case MenuBarContextsEnum.MovieSynopsis:
                    case MenuBarContextsEnum.MovieButtonInGroup:
                    case MenuBarContextsEnum.MovieButton:
                        return true;
                    default:
                        return false;
                }
            };
        }
    }
}
