/*
 * Builds the "enable child mode" button. It shows only when parental control is configured but not
 * yet active. This is the mirror of DisableChildModeOption, so once parental control is configured
 * exactly one of the two entries is visible at a time.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class EnableChildModeOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.EnableChildMode",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-mode-enfant-96x96",
                OnClick = RootController.Instance.MenuBar.EnableChildMode,
                IsVisible = IsVisible(context, type)
            };
        }

        public System.Func<bool> IsVisible(Business.CrossBarEnums.MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // When parental control is not configured, the button stays hidden whatever the
                // active flag says.
                if (ZappitiBusiness.Instance.IsParentalControlConfigured == false)
                    return false;

                // An already active child mode hides the button, so it cannot be enabled twice.
                if (ZappitiBusiness.Instance.IsParentalControlActive)
                    return false;

                return true;
            };
        }
    }
}
