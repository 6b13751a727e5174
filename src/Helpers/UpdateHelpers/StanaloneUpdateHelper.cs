/*
 * Gives every standalone updater the same translated update prompt text, leaving packaging and
 * installing to subclasses.
 */
using Assets.Scripts.Components;

namespace Assets.Scripts.Helpers.UpdateHelpers
{
	internal abstract class StanaloneUpdateHelper : UpdateHelper
	{
		protected override string UpdateBody
		{
			get { return LocalizationComponent.TranslateText("Update.UpdateStandalone"); }
		}
	}

	
}
