/*
 * A menu bar option builds its item for a context and type, and supplies a predicate deciding
 * visibility.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	public interface IMenuBarOption
    {
        MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type);
        /// <summary>
        /// Returns a function rather than a bool, so visibility can be evaluated again later
        /// instead of being fixed at call time.
        /// </summary>
        Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type);
    }
}
