/*
 * Builds the settings button, which calls ShowSettings. It is hidden while offline and in ReadOnly
 * or Integrator mode, and is otherwise shown in every context.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions {
    class SettingsOption : IMenuBarOption {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.Settings",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-settings-96x96",
                OnClick = RootController.Instance.MenuBar.ShowSettings,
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

                 // There is no context switch here: once the mode passes, the context and type
                 // arguments play no part and true is returned.
                 var mode = ZappitiBusiness.Instance.CurrentBehaviour;
                 if (mode == RenvetecBehaviourModeEnum.ReadOnly || mode == RenvetecBehaviourModeEnum.Integrator)
                 {
                     return false;
                 }

                return true;
            };
        }
    }
}
