/*
 * Builds the search button, which is hidden only when offline.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class SearchOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				OnClick = delegate
				{
					RootController.Instance.MenuBar.SearchCoroutine("");
				},
				Label = "CrossBar.Search",
				LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-loupe-96x96",
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate
			{
				if (ZappitiBusiness.Instance.Configuration.IsOffline)
				{
					return false;
				}
				return true;
			};
		}
	}
}
