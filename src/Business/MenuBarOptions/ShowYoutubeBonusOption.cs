/*
 * Builds the button that calls ShowYoutubeBonus. Each time its visibility delegate runs, the
 * configuration must be online and the mode must not be ReadOnly. The context must also be one of
 * seven TV show, episode, movie and search contexts.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class ShowYoutubeBonusOption : IMenuBarOption {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.YoutubeBonusContent",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-bonus",
                OnClick = RootController.Instance.MenuBar.ShowYoutubeBonus,
                IsVisible= IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                if (ZappitiBusiness.Instance.Configuration.IsOffline)
                {
                    return false;
                }

                RenvetecBehaviourModeEnum mode = ZappitiBusiness.Instance.CurrentBehaviour;
                // Only ReadOnly is blocked here, so Integrator mode still shows this button,
                // unlike the picture, settings and group options.
                if (mode == RenvetecBehaviourModeEnum.ReadOnly)
                {
                    return false;
                }

                // The list includes SearchMediaButton but leaves out the season, custom-group and
                // custom contexts. Any context not named returns false, and the type argument is
                // not read.
                switch (context)
                {
                    case MenuBarContextsEnum.TvShowButton:
                    case MenuBarContextsEnum.TVShowEpisodeButton:
                    case MenuBarContextsEnum.TVShowEpisodeSynopsis:
                    case MenuBarContextsEnum.SearchMediaButton:
                    case MenuBarContextsEnum.MovieSynopsis:
                    case MenuBarContextsEnum.MovieButtonInGroup:
                    case MenuBarContextsEnum.MovieButton:
                        return true;
                }

                return false;
            };
        }
    }
}
