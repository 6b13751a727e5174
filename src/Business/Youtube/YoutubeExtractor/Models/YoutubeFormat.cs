/*
 * Plain data holder pairing a YouTube URL with its itag string, with no logic.
 */
namespace Assets.Scripts.Business.Youtube.YoutubeExtractor.Models
{
    public class YoutubeFormat
    {
        public string UrlYoutube { get; set; }

        public string ItagYoutube { get; set; }
    }
}
