/*
 * Builds the menu bar button labeled "Renvetec Market", which calls the menu bar's
 * GoToZappitiMarket when clicked. Its visibility delegate returns false for every context and
 * type.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions {
    class RenvetecMarketOption : IMenuBarOption {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem {
                ItemType = MenuBarItemTypes.Button,
                Label = "Renvetec Market",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-renvetec-market-96x96",
                OnClick = RootController.Instance.MenuBar.GoToZappitiMarket,
                IsVisible= IsVisible(context, type)
            };
        }


        /// <summary>
        /// A delegate is returned rather than a bool, so visibility is decided each time it is
        /// invoked, not once when the item is built.
        /// </summary>
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return ()=>
            {
                return false;
            };
        }
    }
}
