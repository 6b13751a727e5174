/*
 * Builds the "delete" button for catalogue media and decides where it appears. Offline mode,
 * ReadOnly and ReadOnlyMoviesOnly hide it everywhere. Otherwise the captured context decides: TV
 * show, season and episode buttons, episode and movie synopses, movie buttons (inside or outside a
 * group), the audio catalog and soundtracks show it. The list matches the one in
 * EditCategoryLinksOption.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class DeleteMediaOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new global::Assets.Scripts.Models.MenuBar.MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.Delete",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-delete2-96x96",
                OnClick = RootController.Instance.MenuBar.DeleteSelected,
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
                if (behaviourMode == RenvetecBehaviourModeEnum.ReadOnly || behaviourMode == RenvetecBehaviourModeEnum.ReadOnlyMoviesOnly)
                    return false;

                // The context is fixed when GetMenuBarItem runs, so this switch gives the same
                // answer for the item's whole life; only the two checks above can change between
                // evaluations.
                switch (context)
                {
                    case MenuBarContextsEnum.TvShowButton:
                    case MenuBarContextsEnum.TVShowEpisodeButton:
                    case MenuBarContextsEnum.TVShowEpisodeSynopsis:
                    case MenuBarContextsEnum.TvShowSeasonButton:
                    case MenuBarContextsEnum.MovieSynopsis:
                    case MenuBarContextsEnum.MovieButtonInGroup:
                    case MenuBarContextsEnum.MovieButton:
                    case MenuBarContextsEnum.AudioCatalog:
                    case MenuBarContextsEnum.Soundtrack:
                       return true;
                    // Any context not listed, such as CategoryButton or CustomGroupButton, hides
                    // the button.
                    default:
                        return false;
                }
            };
        }
    }
}
