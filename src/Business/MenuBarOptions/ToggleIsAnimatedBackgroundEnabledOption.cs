/*
 * Builds a toggle item whose changes go to IsAnimatedBackgroundEnabledValueChanged and whose state
 * comes from the menu bar's IsAnimatedBackgroundEnabled. It is visible only when four gates pass,
 * in order, on each call of the delegate. The configuration must be online and animated
 * backgrounds must be available. The mode must not be ReadOnly, and the context must be the TV
 * show episode synopsis or the movie synopsis.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions {
    class ToggleIsAnimatedBackgroundEnabledOption : IMenuBarOption
    {
        public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return new MenuBarItem {
                ItemType = MenuBarItemTypes.Toggle,
                Label = "ContextMenu.ToggleIsAnimatedBackgroundEnabled",
                OnToggleValueChange = RootController.Instance.MenuBar.IsAnimatedBackgroundEnabledValueChanged,
                IsOn = RootController.Instance.MenuBar.IsAnimatedBackgroundEnabled,
                IsVisible= IsVisible(context, type)
            };
        }

        public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
        {
            return () =>
            {
                if (ZappitiBusiness.Instance.Configuration.IsOffline)
                {
                    return false;
                }

                // A new AnimatedBackgroundHelper is built each time the delegate runs, and its
                // availability check happens before the mode and context are read.
                var helper = new AnimatedBackgroundHelper();
                if (!helper.IsAnimatedBackgroundsAvailable())
                {
                    return false;
                }

                var mode = ZappitiBusiness.Instance.CurrentBehaviour;
                if (mode == RenvetecBehaviourModeEnum.ReadOnly)
                {
                    return false;
                }

                switch (context)
                {
                    case MenuBarContextsEnum.TVShowEpisodeSynopsis:
                    case MenuBarContextsEnum.MovieSynopsis:
                      return true;
                }

                return false;
            };
        }
    }
}
