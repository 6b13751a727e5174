/*
 * Builds the button that plays the trailer of the selected item. The predicate hides it offline
 * and in ReadOnly mode. Otherwise it shows for TV show, season and episode buttons, episode and
 * movie synopses, and movie buttons inside or outside a group. The audio catalog and soundtracks
 * are not listed, so audio items never offer a trailer.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class LaunchTrailerSelectedOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.LaunchTrailer",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-trailer-96x96",
                OnClick = RootController.Instance.MenuBar.LaunchTrailerSelected,
                IsVisible = IsVisible(context, type)
            };
        }

        public System.Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                if (ZappitiBusiness.Instance.Configuration.IsOffline)
                    return false;

                RenvetecBehaviourModeEnum behaviourMode = ZappitiBusiness.Instance.CurrentBehaviour;
                // ReadOnlyMoviesOnly passes this check, so trailers stay available in that mode.
                if (behaviourMode == RenvetecBehaviourModeEnum.ReadOnly)
                    return false;

                // The switch reads the context captured at build time, so for a given item only
                // connection and mode can change the answer.
                switch (context)
                {
                    case MenuBarContextsEnum.TvShowButton:
                    case MenuBarContextsEnum.TVShowEpisodeButton:
                    case MenuBarContextsEnum.TVShowEpisodeSynopsis:
                    case MenuBarContextsEnum.TvShowSeasonButton:
                    case MenuBarContextsEnum.MovieSynopsis:
                    case MenuBarContextsEnum.MovieButtonInGroup:
                    case MenuBarContextsEnum.MovieButton:
                        return true;
                    // Category, group, audio and soundtrack contexts all land here and hide the
                    // button.
                    default:
                        return false;
                }
            };
        }
    }
}
