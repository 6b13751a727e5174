/*
 * Builds a toggle whose changes go to UnseenValueChanged and whose state comes from IsUnSeenOn. It
 * is shown only while the last menu component held by ZappitiController exists and reports
 * CanFilter, with no offline or mode check.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions {
    class UnseenFilterOption : IMenuBarOption {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem {
                ItemType = MenuBarItemTypes.Toggle,
                Label = "SortFilter.Unseen",
                OnToggleValueChange = RootController.Instance.MenuBar.UnseenValueChanged,
                IsOn = RootController.Instance.MenuBar.IsUnSeenOn,
                IsVisible= IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return ()=>
            {
                // The null test comes first and && short-circuits, so CanFilter is read only when
                // a menu component is present.
                return ZappitiController.Instance.LastMenuComponent != null && ZappitiController.Instance.LastMenuComponent.CanFilter;
            };
        }
    }
}
