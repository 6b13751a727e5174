/*
 * Defines a blind-test picture button wired to the menu bar controller's launch action. Its
 * visibility delegate returns false in every context and mode, so the item always reports itself
 * hidden.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	class BlindTestPictureOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem { ItemType = MenuBarItemTypes.Button, Label = "CrossBar.BlindTestPicture", LogoResources = "ContextualViews/icons/96x96/icones-barre-quiz", OnClick = RootController.Instance.MenuBar.LaunchBlindTestPicture, IsVisible = IsVisible(context, type) };
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate
			{
				return false;
			};
		}
	}
}
