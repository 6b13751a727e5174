/*
 * Scroll list binding ShowcaseModuleElement items to a ShowcaseModuleComponent context.
 */
namespace Assets.Scripts.Components.ScrollList
{
	public class ScrollListShowcaseModule : ScrollListComponent<ShowcaseModuleElement, ShowcaseModuleComponent>
	{
	}
}
