/*
 * Builds the remote-helper button, whose click goes to the menu bar's ShowRemoteHelper handler.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class RemoteHelperOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "CrossBar.ShowTelHelper",
				LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-remote-96x96",
				OnClick = RootController.Instance.MenuBar.ShowRemoteHelper,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			// Always visible, with no check of context, type, offline flag or behaviour mode.
			return () => true;
		}
	}
}
