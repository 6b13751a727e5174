/*
 * Builds the "force media info" button. Its handler first closes the menu bar and then asks the
 * current synopsis to retrieve media information again. Its predicate returns false in every
 * state, whatever the context or type.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class ForceMediainfoOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.ForceMediaInfo",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-media-info",
                OnClick = () =>
                {
                    // The menu bar closes before the retrieval starts, so the synopsis is handled
                    // with the bar already dismissed.
                    RootController.Instance.MenuBar.Close();
                    // CurrentSynopsis is read when the button is clicked, not when the item is
                    // built, so it targets whichever synopsis is current at that moment.
                    ZappitiController.Instance.CurrentSynopsis.ForceRetrieveMediaInfo();
                },
                IsVisible = IsVisible(context, type)
            };
        }

        public System.Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                return false;
            };
        }
    }
}
