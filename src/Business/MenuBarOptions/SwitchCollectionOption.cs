/*
 * Builds the button that calls SwapServer. It is hidden while offline and in Integrator mode, and
 * is shown in every context otherwise.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Models.MenuBar;
using System;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class SwitchCollectionOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.SwapCollection",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-change-collection",
                OnClick = RootController.Instance.MenuBar.SwapServer,
                IsVisible= IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // The offline test returns false before the behaviour mode is read.
                if (ZappitiBusiness.Instance.Configuration.IsOffline)
                {
                    return false;
                }

                var mode = ZappitiBusiness.Instance.CurrentBehaviour;
                // Only Integrator is blocked, so ReadOnly mode still shows this button, unlike
                // options that block both modes.
                if (mode == RenvetecBehaviourModeEnum.Integrator)
                {
                    return false;
                }

                return true;
            };
        }
    }
}
