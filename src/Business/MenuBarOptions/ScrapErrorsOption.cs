/*
 * Builds the scrap-errors item. It uses the ScrapErrors item type rather than Button, and its
 * click goes to ScasErorLoaderShow.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class ScrapErrorsOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.ScrapErrors,
				Label = "MainToScrap.Empty",
				LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-x-a-identifier-96x96",
				OnClick = RootController.Instance.MenuBar.ScasErorLoaderShow,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate
			{
				// Same rule as the offline-backup test: offline, HttpBehaviour or ReadOnly hide
				// the item, and any other state shows it whatever the context.
				if (ZappitiBusiness.Instance.Configuration.IsOffline)
				{
					return false;
				}
				switch (ZappitiBusiness.Instance.CurrentBehaviour)
				{
				case RenvetecBehaviourModeEnum.HttpBehaviour:
				case RenvetecBehaviourModeEnum.ReadOnly:
					return false;
				default:
					return true;
				}
			};
		}
	}
}
