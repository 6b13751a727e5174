/*
 * Builds the sort button, which calls ShowSortOptions. It is shown only while the last menu
 * component held by ZappitiController exists and reports CanOrder, with no offline or mode check.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;
using System;
using UnityEngine;

namespace Assets.Scripts.Business.MenuBarOptions {
    class SortOption : IMenuBarOption {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem {
                ItemType = MenuBarItemTypes.SortButton,
                Label = "",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-sorts-96x96",
                OnClick = RootController.Instance.MenuBar.ShowSortOptions,
                IsVisible= IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return ()=>
            {
                // && short-circuits, so CanOrder is not read when LastMenuComponent is null. Both
                // are read again on each call, so visibility follows whichever menu is current.
                return ZappitiController.Instance.LastMenuComponent != null && ZappitiController.Instance.LastMenuComponent.CanOrder;
            };
        }
    }
}
