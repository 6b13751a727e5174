/*
 * Viewing progress of a media item: seen, ongoing or unseen.
 */
namespace Assets.Scripts.API
{
	public enum SeenState
	{
		Seen,
		Ongoing,
		Unseen,
	}
}
