/*
 * Builds the menu-bar button that removes the focused entry from the Next menu, and decides
 * whether it may show. GetMenuBarItem pairs a fixed label, icon and click handler with the
 * predicate from IsVisible. That predicate is a closure run later, so it reads mode, connection,
 * settings and focus state as they are when the menu bar evaluates it, not when the item was
 * built.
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
    /// Menu entry that removes the focused item from the Next main menu; offered only online,
    /// outside ReadOnly mode, with the showcase menu variation active.
    /// </summary>
    class DeleteFromNextModuleOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem()
            {
                ItemType = MenuBarItemTypes.Button,
                Label = "Modules.DeleteFromNext",
                OnClick = RootController.Instance.MenuBar.DeleteFromNextModule,
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-delete2-96x96",
                IsVisible = IsVisible(context, type)
            };
        }

        public System.Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                RenvetecBehaviourModeEnum behaviourMode = ZappitiBusiness.Instance.CurrentBehaviour;

                if (behaviourMode == RenvetecBehaviourModeEnum.ReadOnly)
                    return false;

                // The setting is a string compared case-sensitively with the enum member's name,
                // so only the exact text "Showcase" gets past this check.
                if (ZappitiBusiness.Instance.Configuration.IsOffline || ZappitiBusiness.Instance.Settings.MainMenuVariation != MainMenuVariation.Showcase.ToString())
                    return false;

                // The null check lets a missing last menu component fall through to the showcase
                // test instead of throwing.
                if (ZappitiController.Instance.LastMenuComponent != null && ZappitiController.Instance.LastMenuComponent.IsNextMenu())
                    return true;

                // Both conditions must hold; && skips the focus query when the current showcase is
                // not the Next module.
                if (ShowcaseMenuComponent.Instance.IsCurrentShowcaseNextModule() && ShowcaseMenuComponent.Instance.IsFocusOnShowcase())
                    return true;

                return false;
            };
        }
    }
}
