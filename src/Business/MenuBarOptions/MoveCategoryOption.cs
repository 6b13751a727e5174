/*
 * Builds the "move category" button shown on category buttons. The predicate requires an online
 * connection and a mode other than ReadOnly or ReadOnlyMoviesOnly. Then it passes only for the
 * CategoryButton context captured when the item was built. The same three conditions gate
 * EditCategoryOption, so both category entries always share visibility.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class MoveCategoryOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CustomCategory.MoveCategory",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-deplacer",
                OnClick = RootController.Instance.MenuBar.MoveCategory,
                IsVisible = IsVisible(context, type)
            };
        }

        public System.Func<bool> IsVisible(Business.CrossBarEnums.MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                if (ZappitiBusiness.Instance.Configuration.IsOffline)
                    return false;

                RenvetecBehaviourModeEnum behaviourMode = ZappitiBusiness.Instance.CurrentBehaviour;
                // Both read-only modes are rejected here, unlike options that exclude only
                // ReadOnly.
                if (behaviourMode == RenvetecBehaviourModeEnum.ReadOnly || behaviourMode == RenvetecBehaviourModeEnum.ReadOnlyMoviesOnly)
                    return false;

                Business.CrossBarEnums.MenuBarContextsEnum ctx = context;
                // CustomGroupButton, the context used by DeleteGroupOption, does not qualify; only
                // CategoryButton does.
                if (ctx == Business.CrossBarEnums.MenuBarContextsEnum.CategoryButton)
                {
                    return true;
                }
                return false;
            };
        }
    }
}
