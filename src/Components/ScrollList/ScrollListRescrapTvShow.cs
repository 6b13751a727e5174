/*
 * Scroll list binding RescrapEpisodeEntity items to a RescrapTvShowComponent context.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.RescrapView;

namespace Assets.Scripts.Components.ScrollList
{
	public class ScrollListRescrapTvShow : ScrollListComponent<RescrapEpisodeEntity, RescrapTvShowComponent>
	{
	}
}
