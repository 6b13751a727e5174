/*
 * Menu bar item kinds with explicit values zero to ten; Default is ten, so the enum's default
 * value is Button, not Default.
 */
namespace Assets.Scripts.Models.MenuBar
{
	public enum MenuBarItemTypes
	{
		Button = 0,
		Toggle = 1,
		InputField = 2,
		Popup = 3,
		Tasks = 4,
		ScrapErrors = 5,
		SortButton = 6,
		SlideshowTransitionTypeButton = 7,
		SlideshowSpeedButton = 8,
		ChooseUpdateSourceButton = 9,
		Default = 10
	}
}
