/*
 * Builds the manual-scrap button, whose click goes to ReScrapToEmptySelected, together with its
 * visibility test.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class RescrapToEmptyOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "UnscrapedView.ManualScrap",
				LogoResources = "ContextualViews/icons/96x96/icones-barre-creer-sans-identifier",
				OnClick = RootController.Instance.MenuBar.ReScrapToEmptySelected,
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
				if (ZappitiBusiness.Instance.CurrentBehaviour == RenvetecBehaviourModeEnum.ReadOnly)
				{
					return false;
				}
				// Unsigned range test: context minus 12 as uint is at most 2 only for values 12,
				// 13 and 14, while lower values wrap to large numbers and fail. These are the same
				// three values the ongoing test accepts by range.
				if ((uint)(context - 12) <= 2u)
				{
					return true;
				}
				return false;
			};
		}
	}
}
