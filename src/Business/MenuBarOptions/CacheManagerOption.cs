/*
 * Creates the cache manager button, whose click opens the cache manager through the menu bar
 * controller. Context and item type are ignored, so visibility depends only on connection state
 * and behaviour mode.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    /// <summary>
    /// Shown when online and not in ReadOnly mode. ReadOnlyMoviesOnly still shows it.
    /// </summary>
    class CacheManagerOption : IMenuBarOption
    {
	    public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
	    {
		    return new MenuBarItem { ItemType = MenuBarItemTypes.Button, Label = "ContextMenu.CacheManager", LogoResources = "ContextualViews/icons/96x96/icone-cache-manager", OnClick = RootController.Instance.MenuBar.ShowCacheManager, IsVisible = IsVisible(context, type) };
	    }

	    public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
	    {
		    // The delegate reads the configuration and current behaviour on every call, so a
		    // change of mode or going offline takes effect the next time visibility is checked.
		    return delegate
		    {
				if (ZappitiBusiness.Instance.Configuration.IsOffline)
					return false;

			    var behaviorMode = ZappitiBusiness.Instance.CurrentBehaviour;
			    if (behaviorMode == RenvetecBehaviourModeEnum.ReadOnly)
				    return false;

			    return true;
		    };
	    }
    }
}
