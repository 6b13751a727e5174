/*
 * Supplies the remove-from-group button, wired to the menu bar controller's DeletefromGroup
 * handler. Its visibility delegate captures the context passed to GetMenuBarItem and evaluates it
 * each time it is called.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class DeleteFromGroupOption : IMenuBarOption
    {
	    public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
	    {
		    return new MenuBarItem { ItemType = MenuBarItemTypes.Button, Label = "Groups.DeleteFromGroup", LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-delete-96x96", OnClick = RootController.Instance.MenuBar.DeletefromGroup, IsVisible = IsVisible(context, type) };
	    }

	    public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
	    {
		    return delegate
		    {
				if (ZappitiBusiness.Instance.Configuration.IsOffline)
					return false;

			    var behaviorMode = ZappitiBusiness.Instance.CurrentBehaviour;
			    if (behaviorMode == RenvetecBehaviourModeEnum.ReadOnly || behaviorMode == RenvetecBehaviourModeEnum.ReadOnlyMoviesOnly)
				    return false;

			    // Only a movie shown inside a group qualifies. A MovieButton outside a group hides
			    // the item, as do being offline and either read-only mode.
			    switch (context)
			    {
				    case (MenuBarContextsEnum.MovieButtonInGroup):
				    return true;

				    default:
				    return false;
			    }
		    };
	    }
    }
}
