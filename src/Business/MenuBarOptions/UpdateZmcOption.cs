/*
 * Builds the button that calls UpdateZmc. It is visible only while online, outside ReadOnly and
 * Integrator modes, and when UpdateHelper reports an update available, in any context.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions {
    class UpdateZmcOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem {
                ItemType = MenuBarItemTypes.Button,
                Label = "ContextMenu.UpdateZmc",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-download-96x96",
                OnClick = RootController.Instance.MenuBar.UpdateZmc,
                IsVisible= IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return ()=>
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

                // IsUpdateAvailable is reached only after both earlier gates pass. It is called
                // again each time the delegate runs, so the button follows its current answer.
                return UpdateHelper.IsUpdateAvailable();
            };
        }
    }
}
