/*
 * Builds a toggle that marks a movie, TV show or custom group as allowed for children. The label
 * depends on context, while the toggle's state and change handler come from the menu bar
 * controller. Visibility is a delegate that rereads connection state and behaviour mode whenever
 * it is invoked.
 */
using System;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;

namespace Assets.Scripts.Business.MenuBarOptions
{
    class AllowForChildrenOption : IMenuBarOption
    {
	    public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
	    {
		    string text;
		    // CustomGroupButton and TvShowButton get their own labels; every other context,
		    // including MediaButton and the custom contexts, falls back to the movie label.
		    if (context == MenuBarContextsEnum.CustomGroupButton)
				text = "CrossBar.AllowGroupForChildren";
		    else if (context == MenuBarContextsEnum.TvShowButton)
				text = "CrossBar.AllowTvShowForChildren";
			else
				text = "CrossBar.AllowMovieForChildren";

			return new MenuBarItem { ItemType = MenuBarItemTypes.Toggle, Label = text, OnToggleValueChange = RootController.Instance.MenuBar.AllowForChildrenValueChanged, IsOn = RootController.Instance.MenuBar.IsAllowedForChildren, IsVisible = IsVisible(context, type) };
	    }

	    public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
	    {
		    return () =>
		    {
				if (ZappitiBusiness.Instance.Configuration.IsOffline)
					return false;

			    var behaviorMode = ZappitiBusiness.Instance.CurrentBehaviour;
			    if (behaviorMode == RenvetecBehaviourModeEnum.ReadOnly)
				    return false;

			    // Reached only when online and not ReadOnly, so ReadOnlyMoviesOnly passes. From
			    // there only these eight contexts show the toggle.
			    switch (context)
			    {
				    case (MenuBarContextsEnum.MediaButton):
				    case (MenuBarContextsEnum.TvShowButton):
				    case (MenuBarContextsEnum.CustomGroupButton):
				    case (MenuBarContextsEnum.MovieSynopsis):
					case (MenuBarContextsEnum.MovieButtonInGroup):
				    case (MenuBarContextsEnum.MovieButton):
				    case (MenuBarContextsEnum.CustomButton):
				    case (MenuBarContextsEnum.CustomSynopsis):
					return true;

				    default:
					    return false;
			    }
		    };
	    }
    }
}
