/*
 * Builds the "disable child mode" button. It shows only when parental control is configured and
 * currently active. EnableChildModeOption requires configuration too but the opposite active
 * state. So when parental control is configured, exactly one of the two buttons passes its check,
 * and when it is not configured, neither does.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class DisableChildModeOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.DisableChildMode",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-mode-enfant-96x96",
                OnClick = RootController.Instance.MenuBar.DisableChildMode,
                IsVisible = IsVisible(context, type)
            };
        }

        public System.Func<bool> IsVisible(Business.CrossBarEnums.MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // When parental control is not configured, this returns false before the active
                // flag is read.
                if (ZappitiBusiness.Instance.IsParentalControlConfigured == false)
                    return false;

                if (ZappitiBusiness.Instance.IsParentalControlActive == false)
                    return false;

                return true;
            };
        }
    }
}
