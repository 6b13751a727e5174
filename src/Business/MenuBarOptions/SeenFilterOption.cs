/*
 * Builds the seen filter toggle, wired to the menu bar's SeenValueChanged handler and IsSeenOn
 * state.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;
using UnityEngine.Events;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class SeenFilterOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Toggle,
				Label = "SortFilter.Seen",
				OnToggleValueChange = RootController.Instance.MenuBar.SeenValueChanged,
				IsOn = RootController.Instance.MenuBar.IsSeenOn,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			// Same test as the ongoing filter: false when there is no last menu component,
			// otherwise that component's CanFilter value, read each time the delegate runs.
			return () => (!(ZappitiController.Instance.LastMenuComponent != null)) ? false : (ZappitiController.Instance.LastMenuComponent.CanFilter ? true : false);
		}
	}
}
