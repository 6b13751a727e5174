/*
 * Builds the "delete group" button and its visibility predicate. The predicate shows the button
 * only when the app is online, the mode is neither ReadOnly nor ReadOnlyMoviesOnly, and the item
 * was built for the CustomGroupButton context. The context is captured when the item is built,
 * while mode and connection are read each time the predicate runs.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class DeleteGroupOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "Groups.DeleteGroup",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-delete-96x96",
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

                // ctx only copies the captured context; any other context value yields false.
                MenuBarContextsEnum ctx = context;
                if (ctx == Business.CrossBarEnums.MenuBarContextsEnum.CustomGroupButton)
                {
                    return true;
                }
                return false;
            };
        }
    }
}
