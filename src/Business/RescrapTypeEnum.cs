/*
 * Rescrap kinds, from Unknown by default to movie and episode conversions.
 */
namespace Assets.Scripts.Business
{
	public enum RescrapTypeEnum
	{
		Unknown,
		MovieToMovie,
		MovieToTVShow,
		TVShowEpisodesToTVShowEpisodes
	}
}
