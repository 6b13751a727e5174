/*
 * Builds the button that groups the selected item. The predicate hides it offline and in ReadOnly
 * or ReadOnlyMoviesOnly mode. Otherwise it shows only for movie synopses, movie buttons inside or
 * outside a group, the audio catalog and soundtracks. No TV show, season or episode context
 * qualifies.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
	class GroupItemOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem()
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "Groups.GroupItem",
				LogoResources = "ContextualViews/icons/96x96/icones-barre-plus",
				OnClick = RootController.Instance.MenuBar.GroupSelected,
				IsVisible = IsVisible(context, type)
			};
		}

		public System.Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return () =>
			{
				if (ZappitiBusiness.Instance.Configuration.IsOffline)
					return false;

				RenvetecBehaviourModeEnum behaviourMode = ZappitiBusiness.Instance.CurrentBehaviour;
				if (behaviourMode == RenvetecBehaviourModeEnum.ReadOnly || behaviourMode == RenvetecBehaviourModeEnum.ReadOnlyMoviesOnly)
					return false;

				// ctx only copies the captured context, which stays the same for the item's
				// lifetime.
				MenuBarContextsEnum ctx = context;
				switch (ctx)
				{
					case MenuBarContextsEnum.MovieSynopsis:
					// MovieButtonInGroup is accepted too, so an already grouped movie still offers
					// grouping.
					case MenuBarContextsEnum.MovieButtonInGroup:
					case MenuBarContextsEnum.MovieButton:
					case MenuBarContextsEnum.AudioCatalog:
					case MenuBarContextsEnum.Soundtrack:
						return true;
					default:
						return false;
				}
			};
		}
	}
}
