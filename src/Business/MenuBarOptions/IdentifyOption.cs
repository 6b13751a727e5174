/*
 * Builds the analysis button, whose handler is the menu bar's StartScas. The predicate shows it
 * whenever the app is online and not in ReadOnly mode, in any context.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class IdentifyOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "CrossBar.SCRAP",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-analyser-96x96",
                OnClick = RootController.Instance.MenuBar.StartScas,
                IsVisible = IsVisible(context, type)
            };
        }

        public System.Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                if (ZappitiBusiness.Instance.Configuration.IsOffline)
                    return false;

                RenvetecBehaviourModeEnum behaviourMode = ZappitiBusiness.Instance.CurrentBehaviour;
                // ReadOnlyMoviesOnly is not rejected, so only plain ReadOnly hides the button once
                // online.
                if (behaviourMode == RenvetecBehaviourModeEnum.ReadOnly)
                    return false;

                // No context check follows, so every context where this option is offered shows
                // it.
                return true;
            };
        }
    }
}
