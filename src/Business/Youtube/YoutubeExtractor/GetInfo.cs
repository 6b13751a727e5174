/*
 * Builds YouTube thumbnail image URLs from a video id and a quality choice.
 */
namespace Assets.Scripts.Business.Youtube.YoutubeExtractor
{
    public class GetInfo
    {
        public enum ThumbnailYoutubeQuality
        {
            Default,
            HqDefault,
            MqDefault,
            SdDefault,
            MaxResDefault
        }

        public static string GetThumbnails(string idYoutube, ThumbnailYoutubeQuality quality)
        {
            string url;
            switch (quality)
            {
                case ThumbnailYoutubeQuality.Default:
                    url = string.Format("http://img.youtube.com/vi/{0}/default.jpg", idYoutube);
                    break;
                case ThumbnailYoutubeQuality.HqDefault:
                    url = string.Format("http://img.youtube.com/vi/{0}/hqdefault.jpg", idYoutube);
                    break;
                case ThumbnailYoutubeQuality.MqDefault:
                    url = string.Format("http://img.youtube.com/vi/{0}/mqdefault.jpg", idYoutube);
                    break;
                case ThumbnailYoutubeQuality.SdDefault:
                    url = string.Format("http://img.youtube.com/vi/{0}/sddefault.jpg", idYoutube);
                    break;
                case ThumbnailYoutubeQuality.MaxResDefault:
                    url = string.Format("http://img.youtube.com/vi/{0}/maxresdefault.jpg", idYoutube);
                    break;
                // Values outside the enum, such as a cast integer, fall back to the hqdefault
                // image, the same as HqDefault.
                default:
                    url = string.Format("http://img.youtube.com/vi/{0}/hqdefault.jpg", idYoutube);
                    break;
            }
            return url;
        }
    }
}
