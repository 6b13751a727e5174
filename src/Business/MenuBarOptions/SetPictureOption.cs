/*
 * Builds the change-picture button, which calls SetPictureSelected. Each time its visibility
 * delegate runs, it checks three gates in order. The configuration must be online, the behaviour
 * mode must be neither ReadOnly nor Integrator, and the context must be one of ten TV show, movie,
 * custom-group and custom contexts.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions {
    class SetPictureOption : IMenuBarOption {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context,MenuBarItemsEnum type)
        {
            return new MenuBarItem {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.ChangePicture",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-changer-image-96x96",
                OnClick = RootController.Instance.MenuBar.SetPictureSelected,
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

                var mode = ZappitiBusiness.Instance.CurrentBehaviour;
                if (mode == RenvetecBehaviourModeEnum.ReadOnly || mode == RenvetecBehaviourModeEnum.Integrator)
                {
                    return false;
                }

                // Only the context decides here, and the type argument is never read. Any context
                // not listed, such as SearchMediaButton, falls through to false, so a new context
                // stays hidden until it is added to these cases.
                switch (context)
                {
                    case MenuBarContextsEnum.TvShowButton:
                    case MenuBarContextsEnum.CustomGroupButton:
                    case MenuBarContextsEnum.TVShowEpisodeButton:
                    case MenuBarContextsEnum.TVShowEpisodeSynopsis:
                    case MenuBarContextsEnum.TvShowSeasonButton:
                    case MenuBarContextsEnum.MovieSynopsis:
                    case MenuBarContextsEnum.MovieButtonInGroup:
                    case MenuBarContextsEnum.MovieButton:
                    case MenuBarContextsEnum.CustomButton:
                    case MenuBarContextsEnum.CustomSynopsis:
                        return true;
                }

                return false;
            };
        }
    }
}
