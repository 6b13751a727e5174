/*
 * Builds the logout button. Its predicate hides it only in Integrator mode and shows it in every
 * other mode, online or offline, whatever the context.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class DisconnectOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.Disconnect",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-logout-96x96",
                OnClick = RootController.Instance.MenuBar.Disconnect,
                IsVisible = IsVisible(context, type)
            };
        }

        public System.Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                // The mode is read on each evaluation, so switching into or out of Integrator
                // changes visibility without rebuilding the item.
                RenvetecBehaviourModeEnum behaviourMode = ZappitiBusiness.Instance.CurrentBehaviour;
                if (behaviourMode == RenvetecBehaviourModeEnum.Integrator)
                    return false;

                return true;
            };
        }
    }
}
