/*
 * Builds the reset-modules button, tied to the menu bar's ResetModules handler. Its visibility
 * test needs an online, writable state, the Showcase menu layout and focus on a module.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class ResetModulesOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "Modules.ResetModules",
				OnClick = RootController.Instance.MenuBar.ResetModules,
				LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-reinitialiser",
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate
			{
				// There is no default branch, so behaviours other than HttpBehaviour and ReadOnly
				// fall through to the later checks. Unlike the move test, HttpBehaviour also hides
				// this item.
				switch (ZappitiBusiness.Instance.CurrentBehaviour)
				{
				case RenvetecBehaviourModeEnum.HttpBehaviour:
				case RenvetecBehaviourModeEnum.ReadOnly:
					return false;
				}
				if (ZappitiBusiness.Instance.Configuration.IsOffline)
				{
					return false;
				}
				// The setting is a string compared with the enum's name, so only an exact match of
				// the Showcase name passes. The showcase component is queried only after that.
				if (ZappitiBusiness.Instance.Settings.MainMenuVariation != MainMenuVariation.Showcase.ToString())
				{
					return false;
				}
				if (!ShowcaseMenuComponent.Instance.IsFocusOnModule())
				{
					return false;
				}
				return true;
			};
		}
	}
}
