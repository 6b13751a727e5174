/*
 * Kinds of picture, also used as the Type of a PictureRequest.
 */
namespace Assets.Scripts.Business.Pictures
{
	public enum PictureTypeEnum
	{
		Poster,
		Background,
		Splash,
		DownloadedPicture,
		Logo
	}
}
