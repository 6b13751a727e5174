/*
 * Builds the move-module button for the menu bar and supplies its visibility test. GetMenuBarItem
 * binds the click to the menu bar's MoveModule handler and stores the delegate returned by
 * IsVisible. Visibility is therefore decided each time that delegate runs, not once when the item
 * is built.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class MoveModuleOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "Modules.MoveModule",
				LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-deplacer",
				OnClick = RootController.Instance.MenuBar.MoveModule,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			// The checks run in order and stop at the first failure. The showcase component is
			// queried only after the layout is known to be Showcase. HttpBehaviour is not excluded
			// here, unlike in the reset-modules test.
			return delegate
			{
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
				if (!ShowcaseMenuComponent.Instance.IsFocusOnModule())
				{
					return false;
				}
				return true;
			};
		}
	}
}
