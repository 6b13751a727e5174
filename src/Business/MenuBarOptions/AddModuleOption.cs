/*
 * Supplies the add-module button, whose click goes to the menu bar controller. Its visibility is a
 * delegate that reads the current mode, connection state, main menu variation and showcase focus
 * each time it runs, so it tracks later changes.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
	class AddModuleOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem { ItemType = MenuBarItemTypes.Button, Label = "Modules.Add", OnClick = RootController.Instance.MenuBar.AddModule, LogoResources = "ContextualViews/icons/96x96/icones-barre-plus", IsVisible = IsVisible(context, type) };
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			// Checks run in order and the first failing one hides the item. It shows only when the
			// mode is not ReadOnly, the app is online, the variation string equals Showcase and
			// the showcase menu has a module focused.
			return delegate
			{
				var behaviorMode = ZappitiBusiness.Instance.CurrentBehaviour;
				if (behaviorMode == RenvetecBehaviourModeEnum.ReadOnly)
					return false;

				if (ZappitiBusiness.Instance.Configuration.IsOffline)
					return false;

				if (ZappitiBusiness.Instance.Settings.MainMenuVariation != MainMenuVariation.Showcase.ToString())
					return false;

				if (!ShowcaseMenuComponent.Instance.IsFocusOnModule())
					return false;

				return true;
			};
		}
	}
}
