using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    /// <summary>
    /// Hidden offline and in ReadOnly mode. ReadOnlyMoviesOnly still allows contacting support.
    /// </summary>
    class ContactSupportOption : IMenuBarOption
    {
	    public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
	    {
		    return new MenuBarItem { ItemType = MenuBarItemTypes.Button, Label = "CrossBar.ContactSupport", LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-support", OnClick = RootController.Instance.MenuBar.ContactSupport, IsVisible = IsVisible(context, type) };
	    }

	    public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
	    {
		    return delegate
		    {
				//Support send data to API wich is not available offline 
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
