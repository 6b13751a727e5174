/*
 * Builds the button that calls SetThisAsGroupPicture, using the same icon as the change-picture
 * option. It is visible only while online, outside ReadOnly and Integrator modes, and in the
 * MovieButtonInGroup context.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class SetThisAsGroupPictureOption : IMenuBarOption {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context,MenuBarItemsEnum type)
        {
            return new MenuBarItem {
                ItemType = MenuBarItemTypes.Button,
                Label = "Groups.SetThisAsGroupPicture",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-changer-image-96x96",
                OnClick = RootController.Instance.MenuBar.SetThisAsGroupPicture,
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

                // ReadOnly and Integrator both hide the button, and any other mode goes on to the
                // context check.
                var mode = ZappitiBusiness.Instance.CurrentBehaviour;
                if (mode == RenvetecBehaviourModeEnum.ReadOnly || mode == RenvetecBehaviourModeEnum.Integrator)
                {
                    return false;
                }

                // There is a single case, so every context other than MovieButtonInGroup returns
                // false, including plain MovieButton.
                switch (context)
                {
                    case MenuBarContextsEnum.MovieButtonInGroup:
                        return true;
                }

                return false;
            };
        }
    }
}
