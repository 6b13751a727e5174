/*
 * Picture kind returned: poster or fanart.
 */
namespace Assets.Scripts.Components.NeoSetPicture
{
	public enum PictureResultType
	{
		Poster,
		Fanart
	}
}
