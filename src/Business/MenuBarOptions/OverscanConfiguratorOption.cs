using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.CanvasScalers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.MenuBar;
using System;

namespace Assets.Scripts.Business.MenuBarOptions
{
	/// <summary>
	/// Screen calibration button; shown in every context and mode while the overscan margins are
	/// applied.
	/// </summary>
	internal class OverscanConfiguratorOption : IMenuBarOption
	{
		public MenuBarItem GetMenuBarItem(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			return new MenuBarItem
			{
				ItemType = MenuBarItemTypes.Button,
				Label = "CrossBar.OverscanConfigurator",
				LogoResources = "ContextualViews/icons/96x96/icones-barre-haut-overscan-96x96",
				OnClick = ZappitiController.Instance.ShowOversvanConfigurator,
				IsVisible = IsVisible(context, type)
			};
		}

		public Func<bool> IsVisible(MenuBarContextsEnum context, MenuBarItemsEnum type)
		{
			// The calibration needs no server: only the switch that applies the margins hides it.
			return () => Config.OverscanEnabled;
		}
	}
}
