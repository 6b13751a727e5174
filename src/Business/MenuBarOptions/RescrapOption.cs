/*
 * Builds the rescrap button and its visibility test. The test first rules out offline and ReadOnly
 * states, then allows a fixed list of show, episode, movie and custom contexts.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class RescrapOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "ContextMenu.Scrap",
				LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-identifier-de-nouveau-96x96",
				OnClick = RootController.Instance.MenuBar.ReScrapSelected,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate
			{
				// Offline and ReadOnly both hide the item whatever the context. HttpBehaviour is
				// not excluded here, unlike in the backup and reset tests.
				if (ZappitiBusiness.Instance.Configuration.IsOffline)
				{
					return false;
				}
				if (ZappitiBusiness.Instance.CurrentBehaviour == RenvetecBehaviourModeEnum.ReadOnly)
				{
					return false;
				}
				// These are the play test's contexts plus TvShowButton and minus
				// SearchMediaButton; any other context hides the item.
				switch (context)
				{
				case MenuBarContextsEnum.TvShowButton:
				case MenuBarContextsEnum.TVShowEpisodeButton:
				case MenuBarContextsEnum.TVShowEpisodeSynopsis:
				case MenuBarContextsEnum.MovieSynopsis:
				case MenuBarContextsEnum.MovieButtonInGroup:
				case MenuBarContextsEnum.MovieButton:
				case MenuBarContextsEnum.CustomButton:
				case MenuBarContextsEnum.CustomSynopsis:
					return true;
				default:
					return false;
				}
			};
		}
	}
}
