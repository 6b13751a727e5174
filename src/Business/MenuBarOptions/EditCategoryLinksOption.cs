/*
 * Builds the button that edits the category links of the selected item. It is hidden offline and
 * in ReadOnly or ReadOnlyMoviesOnly mode. Otherwise the item's captured context must be a TV show,
 * season or episode button, an episode or movie synopsis, a movie button inside or outside a
 * group, the audio catalog or a soundtrack. The gate is the same as DeleteMediaOption's, so the
 * two buttons appear together.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class EditCategoryLinksOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.EditCategoryLinks",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-edit-associated-categories",
                OnClick = RootController.Instance.MenuBar.EditCategoryLinks,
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
                // Mode is checked after connection; both are re-read on every evaluation.
                if (behaviourMode == RenvetecBehaviourModeEnum.ReadOnly || behaviourMode == RenvetecBehaviourModeEnum.ReadOnlyMoviesOnly)
                    return false;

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
                    // Category and group buttons fall here and return false; category editing has
                    // its own options.
                    default:
                        return false;
                }
            };
        }
    }
}
