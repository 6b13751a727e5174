/*
 * Builds the play button. Its visibility depends only on the context, so neither the offline flag
 * nor ReadOnly mode hides it.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class PlayMediaOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "ContextMenu.Play",
				LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-changer-bibliotheque-96x96",
				OnClick = RootController.Instance.MenuBar.PlaySelected,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return delegate
			{
				// Only the eight listed contexts return true; every other value falls to default
				// and hides the item. TvShowButton is not among them, unlike in the rescrap test,
				// while SearchMediaButton is.
				switch (context)
				{
				case MenuBarContextsEnum.TVShowEpisodeButton:
				case MenuBarContextsEnum.TVShowEpisodeSynopsis:
				case MenuBarContextsEnum.SearchMediaButton:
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
