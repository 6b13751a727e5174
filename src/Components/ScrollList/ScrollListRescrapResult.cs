/*
 * Scroll list binding SearchEntity results to a RescrapViewComponent context.
 */
using Assets.Scripts.Components.RescrapView;
using Renvetec.Api.Common;

namespace Assets.Scripts.Components.ScrollList
{
	public class ScrollListRescrapResult : ScrollListComponent<SearchEntity, RescrapViewComponent>
	{
	}
}
