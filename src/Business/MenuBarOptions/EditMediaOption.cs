/*
 * Builds the "edit" button for media items. The predicate hides it offline and in ReadOnly mode.
 * Otherwise it shows for episode buttons and synopses, movie synopses and buttons, the audio
 * catalog and soundtracks. Whole TV shows and seasons are left out, although DeleteMediaOption
 * accepts them. Connection and mode are read when the predicate runs; the context is fixed at
 * build time.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class EditMediaOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.Edit",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-edit-96x96",
                OnClick = RootController.Instance.MenuBar.EditSelected,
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
                // Only ReadOnly is rejected, so ReadOnlyMoviesOnly users still see this button.
                if (behaviourMode == RenvetecBehaviourModeEnum.ReadOnly)
                    return false;

                switch (context)
                {
                    case MenuBarContextsEnum.TVShowEpisodeButton:
                    case MenuBarContextsEnum.TVShowEpisodeSynopsis:
                    case MenuBarContextsEnum.MovieSynopsis:
                    case MenuBarContextsEnum.MovieButtonInGroup:
                    case MenuBarContextsEnum.MovieButton:
                    case MenuBarContextsEnum.AudioCatalog:
                    case MenuBarContextsEnum.Soundtrack:
                        return true;
                    // TvShowButton and TvShowSeasonButton reach this default and return false.
                    default:
                        return false;
                }
            };
        }
    }
}
