/*
 * Builds the button that calls UnseenSelected. Its visibility delegate first requires the
 * configuration to be online, then any mode but ReadOnly. It then requires one of the same ten TV
 * show, movie, custom-group and custom contexts that the change-picture option accepts.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class UnseenButtonOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.UnSeen",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-nonvu-96x96",
                OnClick = RootController.Instance.MenuBar.UnseenSelected,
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
                // Only ReadOnly hides the button here, so Integrator mode still shows it, unlike
                // the change-picture option.
                if (mode == RenvetecBehaviourModeEnum.ReadOnly)
                {
                    return false;
                }

                // The type argument is not read, and a context missing from this list, such as
                // SearchMediaButton, returns false.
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
