namespace Assets.Scripts.Business.Youtube.YoutubeExtractor.Models
{
    /// <summary>
    /// Specifies the type of the adaptive stream.
    /// </summary>
    public enum AdaptiveType
    {
        /// <summary>
        /// Specified that the stream is not adaptive.
        /// </summary>
        None,

        /// <summary>
        /// Specifies that the stream holds audio only.
        /// </summary>
        Audio,

        /// <summary>
        /// Specifies that the stream holds video only.
        /// </summary>
        Video
    }
}
