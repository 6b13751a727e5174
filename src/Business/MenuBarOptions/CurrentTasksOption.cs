/*
 * Produces the current-tasks item, a Tasks-type entry whose starting label is the no-tasks text
 * and whose click shows running tasks. It is hidden offline and in ReadOnly mode, while
 * ReadOnlyMoviesOnly keeps it visible.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	class CurrentTasksOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem { ItemType = MenuBarItemTypes.Tasks, Label = "CrossBar.NoTasks", OnClick = RootController.Instance.MenuBar.ShowCurrentTasks, IsVisible = IsVisible(context, type) };
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate
			{
				if (ZappitiBusiness.Instance.Configuration.IsOffline)
					return false;

				var behaviorMode = ZappitiBusiness.Instance.CurrentBehaviour;
				if (behaviorMode == RenvetecBehaviourModeEnum.ReadOnly)
					return false;

				return true;
			};
		}
	}
}
