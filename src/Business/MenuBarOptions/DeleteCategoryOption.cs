/*
 * Creates the delete-category button, which calls the menu bar controller's DeleteCategory on
 * click. Visibility is worked out by a delegate that combines connection state, behaviour mode and
 * the context the item was built for.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class DeleteCategoryOption : IMenuBarOption
    {
	    public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
	    {
		    return new MenuBarItem { ItemType = MenuBarItemTypes.Button, Label = "CustomCategory.DeleteCategory", LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-delete-96x96", OnClick = RootController.Instance.MenuBar.DeleteCategory, IsVisible = IsVisible(context, type) };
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

			    // Once the offline and both read-only checks pass, only the CategoryButton context
			    // shows the item, so it never appears on media, group or language buttons.
			    switch (context)
			    {
				    case (MenuBarContextsEnum.CategoryButton):
					return true;

				    default:
					    return false;
			    }
		    };
	    }
    }
}
