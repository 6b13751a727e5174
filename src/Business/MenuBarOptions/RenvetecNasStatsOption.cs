/*
 * Builds the menu bar button that calls ShowNasStats when clicked. It is visible whenever the
 * configuration is not offline, whatever the context, item type or behaviour mode.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions {
    class RenvetecNasStatsOption : IMenuBarOption {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.NasStats",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-statistiques-96x96",
                OnClick= RootController.Instance.MenuBar.ShowNasStats,
                IsVisible= IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // IsOffline is read on each call of the delegate, so visibility follows the
                // offline state as it changes after the item is built.
                if (ZappitiBusiness.Instance.Configuration.IsOffline)
                {
                    return false;
                }

                return true;
            };
        }
    }
}
