/*
 * Builds the button that disables the focused module in the showcase main menu and decides when it
 * shows. The predicate rejects ReadOnly mode, offline use and any main-menu variation setting
 * other than the exact text of Showcase. It then shows the button only when the showcase menu's
 * current module is not legacy and focus is on a module. All state is read when the predicate
 * runs, not when the item is built.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
    /// <summary>
    /// Menu entry that disables the focused module in the showcase main menu.
    /// </summary>
    class DisableModuleOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(global::Assets.Scripts.Business.CrossBarEnums.MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "Modules.DisableModule",
                OnClick = RootController.Instance.MenuBar.DisableModule,
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-delete-96x96",
                IsVisible = IsVisible(context, type)
            };
        }

        public System.Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                RenvetecBehaviourModeEnum behaviourMode = ZappitiBusiness.Instance.CurrentBehaviour;
                // Only ReadOnly hides the button; ReadOnlyMoviesOnly lets evaluation continue.
                if (behaviourMode == RenvetecBehaviourModeEnum.ReadOnly)
                    return false;

                if (ZappitiBusiness.Instance.Configuration.IsOffline)
                    return false;

                // This is a string comparison against the enum name, so it is case-sensitive.
                if (ZappitiBusiness.Instance.Settings.MainMenuVariation != MainMenuVariation.Showcase.ToString())
                    return false;

                // && short-circuits, so focus is queried only for a non-legacy selected module.
                if(ShowcaseMenuComponent.Instance.IsCurrentModuleSelectedNotLegacy() && ShowcaseMenuComponent.Instance.IsFocusOnModule())
                    return true;

                return false;
            };
        }
    }
}
