/*
 * Builds the seen button and its visibility test. The item is hidden offline or in ReadOnly mode,
 * and is otherwise shown for a fixed list of contexts.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
	internal class SeenButtonOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "ContextMenu.Seen",
				LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-vu-96x96",
				OnClick = RootController.Instance.MenuBar.SeenSelected,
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
				if (ZappitiBusiness.Instance.CurrentBehaviour == RenvetecBehaviourModeEnum.ReadOnly)
				{
					return false;
				}
				// The default label comes first, but the order of switch labels does not matter in
				// C#; only the ten listed contexts return true. The list is the rescrap contexts
				// plus CustomGroupButton and TvShowSeasonButton.
				switch (context)
				{
				default:
					return false;
				case MenuBarContextsEnum.TvShowButton:
				case MenuBarContextsEnum.CustomGroupButton:
				case MenuBarContextsEnum.TVShowEpisodeButton:
				case MenuBarContextsEnum.TVShowEpisodeSynopsis:
				case MenuBarContextsEnum.TvShowSeasonButton:
				case MenuBarContextsEnum.MovieSynopsis:
				case MenuBarContextsEnum.MovieButtonInGroup:
				case MenuBarContextsEnum.MovieButton:
				case MenuBarContextsEnum.CustomButton:
				case MenuBarContextsEnum.CustomSynopsis:
					return true;
				}
			};
		}
	}
}
