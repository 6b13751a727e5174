// Stands in for the libvideo library (reads a stream address from an online video service):
// the video's address is the address given.
namespace VideoLibrary
{
    public class YouTubeVideo
    {
        public string Uri { get; set; }
    }

    public class YouTube
    {
        public static YouTube Default { get; } = new YouTube();

        public YouTubeVideo GetVideo(string videoUri)
        {
            return new YouTubeVideo { Uri = videoUri };
        }
    }
}
