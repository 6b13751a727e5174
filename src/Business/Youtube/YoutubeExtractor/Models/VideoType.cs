namespace Assets.Scripts.Business.Youtube.YoutubeExtractor.Models
{
    /// <summary>
    /// Specifies the type of the video format.
    /// </summary>
    public enum VideoType
    {
        /// <summary>
        /// Specifies that the <see cref="VideoDownloadUrl"/> is based on MP4 video type.
        /// </summary>
        Mp4,

        /// <summary>
        /// Specifies that the <see cref="VideoDownloadUrl"/> is based on unknown video type.
        /// </summary>
        Unknown
    }
}
