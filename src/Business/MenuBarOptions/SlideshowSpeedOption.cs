/*
 * Builds the slideshow-speed item, which is identified by its SlideshowSpeedButton item type; it
 * has an empty label, no OnClick handler, and is visible in every context.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions {
    class SlideshowSpeedOption : IMenuBarOption {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem {
                ItemType = MenuBarItemTypes.SlideshowSpeedButton,
                Label = "",
                LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-vu3-96x96",
                IsVisible= IsVisible(context, type)
            };
        }


        /// <summary>
        /// The delegate ignores both arguments and returns true on every call.
        /// </summary>
        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                return true;
            };
        }
    }
}
