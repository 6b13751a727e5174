/*
 * Builds the offline-backup button and its visibility test. The test depends only on the offline
 * flag and the current behaviour mode, never on context or type.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class OfflineBackupOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "CrossBar.OfflineMode",
				LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-offline-96x96",
				OnClick = RootController.Instance.MenuBar.OfflineBackup,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate
			{
				// Being offline already hides the item before the mode is read.
				if (ZappitiBusiness.Instance.Configuration.IsOffline)
				{
					return false;
				}
				// HttpBehaviour and ReadOnly both hide it; every other behaviour value shows it.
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
