/*
 * Builds the ongoing button. Its test hides it offline or in ReadOnly mode, and otherwise shows it
 * only for a fixed set of contexts.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class OngoingButtonOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "ContextMenu.OnGoing",
				LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-encours-96x96",
				OnClick = RootController.Instance.MenuBar.OnGoingSelected,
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
				// The unsigned casts are range tests. Context minus 7 as uint is at most 1 only
				// for values 7 and 8, because smaller values wrap to huge numbers. Likewise, the
				// second test accepts only 12 to 14. CustomButton and CustomSynopsis are added by
				// name.
				if ((uint)(context - 7) <= 1u || (uint)(context - 12) <= 2u || context == MenuBarContextsEnum.CustomButton || context == MenuBarContextsEnum.CustomSynopsis)
				{
					return true;
				}
				return false;
			};
		}
	}
}
