/*
 * Builds the set-picture-from-saga button. Its test hides it offline or in HttpBehaviour and
 * ReadOnly modes.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class SetPictureFromSagaOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "Groups.SetPictureFromSaga",
				LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-changer-image-96x96",
				OnClick = RootController.Instance.MenuBar.SetPictureFromSagaSelected,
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
				switch (ZappitiBusiness.Instance.CurrentBehaviour)
				{
				case RenvetecBehaviourModeEnum.HttpBehaviour:
				case RenvetecBehaviourModeEnum.ReadOnly:
					return false;
				default:
					// Only MovieButtonInGroup passes; every other context hides the item even when
					// the mode and connection state allow it.
					if (context != MenuBarContextsEnum.MovieButtonInGroup)
					{
						return false;
					}
					return true;
				}
			};
		}
	}
}
