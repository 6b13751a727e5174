/*
 * Describes the update-source chooser, a dedicated item type with an empty label and no click
 * handler set here. It is visible only online and outside both read-only modes.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	class ChooseUpdateSourceOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem { ItemType = MenuBarItemTypes.ChooseUpdateSourceButton, Label = "", LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-download-beta-96x96", IsVisible = IsVisible(context, type) };
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate
			{
				if (ZappitiBusiness.Instance.Configuration.IsOffline)
					return false;

				var behaviorMode = ZappitiBusiness.Instance.CurrentBehaviour;
				// Unlike the cache manager, ReadOnlyMoviesOnly also hides this item, so it appears
				// only in any mode other than these two.
				if (behaviorMode == RenvetecBehaviourModeEnum.ReadOnly || behaviorMode == RenvetecBehaviourModeEnum.ReadOnlyMoviesOnly)
					return false;

				return true;
			};
		}
	}
}
