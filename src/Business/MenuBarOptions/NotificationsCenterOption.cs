/*
 * Builds the notifications-center button, whose click goes to the menu bar's
 * ShowNotificationsCenter handler.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class NotificationsCenterOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "CrossBar.NotificationsCenter",
				LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-notifications",
				OnClick = RootController.Instance.MenuBar.ShowNotificationsCenter,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			// Visible in every context, behaviour mode and connection state; context and type are
			// ignored.
			return () => true;
		}
	}
}
