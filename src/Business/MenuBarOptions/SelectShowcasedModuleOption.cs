/*
 * Builds the select-showcased-module button. Its visibility test requires a writable, online state
 * and the Showcase menu layout.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class SelectShowcasedModuleOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "Modules.SelectShowcasedModule",
				OnClick = RootController.Instance.MenuBar.SelectShowcasedModule,
				LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-favorite-96x96",
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate
			{
				// Only ReadOnly is excluded here; HttpBehaviour passes, unlike in the
				// reset-modules test.
				if (ZappitiBusiness.Instance.CurrentBehaviour == RenvetecBehaviourModeEnum.ReadOnly)
				{
					return false;
				}
				if (ZappitiBusiness.Instance.Configuration.IsOffline)
				{
					return false;
				}
				if (ZappitiBusiness.Instance.Settings.MainMenuVariation != MainMenuVariation.Showcase.ToString())
				{
					return false;
				}
				// The item hides only when focus is on neither a module nor the showcase. By
				// contrast, the move and reset-module tests accept module focus alone.
				if (!ShowcaseMenuComponent.Instance.IsFocusOnModule() && !ShowcaseMenuComponent.Instance.IsFocusOnShowcase())
				{
					return false;
				}
				return true;
			};
		}
	}
}
