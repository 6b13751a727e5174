/*
 * Builds the create-category button wired to the menu bar controller. Its visibility delegate
 * requires being online and in neither read-only mode, then limits the item to two contexts.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	class CreateCategoryOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem { ItemType = MenuBarItemTypes.Button, Label = "CustomCategory.CreateCategory", LogoResources = "ContextualViews/icons/96x96/icones-barre-plus", OnClick = RootController.Instance.MenuBar.CreateCategory, IsVisible = IsVisible(context, type) };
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

				// Only the CustomButton and LanguageButton contexts show the item; any other
				// context, including CategoryButton, hides it.
				switch (context)
				{
					case (MenuBarContextsEnum.CustomButton):
					case (MenuBarContextsEnum.LanguageButton):
					return true;

					default:
					return false;
				}
			};
		}
	}
}
