/*
 * Returns the collection statistics button, which opens the statistics view through the menu bar
 * controller. Its visibility delegate returns true regardless of context, mode or connection
 * state, so the item is not hidden offline.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	class CollectionStatOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem { ItemType = MenuBarItemTypes.Button, Label = "ContextMenu.CollectionStat", LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-statistiques-collection", OnClick = RootController.Instance.MenuBar.ShowCollectionStat, IsVisible = IsVisible(context, type) };
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate
			{
				return true;
			};
		}
	}
}
