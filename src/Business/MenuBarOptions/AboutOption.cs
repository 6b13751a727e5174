/*
 * Builds the About button for the menu bar. Its click goes to the menu bar controller's ShowAbout,
 * and it carries a visibility check that ignores context, mode and connection state.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class AboutOption : IMenuBarOption
    {
	    public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
	    {
		    return new MenuBarItem {ItemType = MenuBarItemTypes.Button, Label = "ContextMenu.About", LogoResources = "ContextualViews/icons/96x96/z", OnClick = RootController.Instance.MenuBar.ShowAbout, IsVisible = IsVisible(context, type)};
	    }

	    /// <summary>
	    /// Context and type are unused, so the item is reported visible in every menu.
	    /// </summary>
	    public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
	    {
		    return () => true;
	    }
    }
}
