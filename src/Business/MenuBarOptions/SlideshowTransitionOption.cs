/*
 * Builds the slideshow-transition item, typed SlideshowTransitionTypeButton, with the transitions
 * icon, the CrossBar.ExplorerTheme label key and no OnClick handler.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions  {
    class SlideshowTransitionOption : IMenuBarOption {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem {
                ItemType = MenuBarItemTypes.SlideshowTransitionTypeButton,
                Label = "CrossBar.ExplorerTheme",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-transitions-96x96",
                IsVisible= IsVisible(context, type)
            };
        }

        /// <summary>
        /// Visibility ignores context, type, offline state and behaviour mode, and returns true on
        /// every call.
        /// </summary>
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return    () =>
                {
                    return true;
                };
        }
    }
}
