/*
 * Builds the reset-categories button. It is hidden offline or in HttpBehaviour and ReadOnly modes,
 * and is otherwise shown for two context values.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class ResetCategoriesOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "CustomCategory.ResetCategories",
				LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-reinitialiser",
				OnClick = RootController.Instance.MenuBar.ResetCategories,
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
					// Range test on the context: subtracting 17 and casting to uint leaves 0 or 1
					// only for 17 and 18, so exactly those two values show the item.
					if ((uint)(context - 17) <= 1u)
					{
						return true;
					}
					return false;
				}
			};
		}
	}
}
