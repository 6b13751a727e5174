/*
 * Builds the button with the rename-group label key, which calls UpdateGroup. It is visible only
 * while online, outside ReadOnly and Integrator modes, and in the CustomGroupButton context.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class UpdateGroupOption : IMenuBarOption {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem {
                ItemType = MenuBarItemTypes.Button,
                Label = "Groups.RenameGroup",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-edit-96x96",
                OnClick = RootController.Instance.MenuBar.UpdateGroup,
                IsVisible= IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context,MenuBarItemsEnum type)
        {
            return () =>
            {
                if (ZappitiBusiness.Instance.Configuration.IsOffline)
                {
                    return false;
                }

                // Both ReadOnly and Integrator hide the button before the context is looked at.
                var mode = ZappitiBusiness.Instance.CurrentBehaviour;
                if (mode == RenvetecBehaviourModeEnum.ReadOnly || mode == RenvetecBehaviourModeEnum.Integrator)
                {
                    return false;
                }

                // There is a single case, so every context other than CustomGroupButton returns
                // false, and the type argument is not read.
                switch (context)
                {
                    case MenuBarContextsEnum.CustomGroupButton:
                        return true;
                }

                return false;
            };
        }
    }
}
