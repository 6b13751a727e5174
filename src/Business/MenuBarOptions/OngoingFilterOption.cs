/*
 * Builds the ongoing filter toggle, wiring its change handler and on-state to the menu bar, with a
 * visibility test based on the last menu component.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;
using UnityEngine.Events;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class OngoingFilterOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Toggle,
				Label = "SortFilter.Ongoing",
				OnToggleValueChange = RootController.Instance.MenuBar.OngoingValueChanged,
				IsOn = RootController.Instance.MenuBar.IsOnGoingOn,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			// Shown only when a last menu component exists and reports CanFilter. With no
			// component the test returns false instead of dereferencing it. The offline flag and
			// behaviour mode are not checked.
			return () => (!(ZappitiController.Instance.LastMenuComponent != null)) ? false : (ZappitiController.Instance.LastMenuComponent.CanFilter ? true : false);
		}
	}
}
