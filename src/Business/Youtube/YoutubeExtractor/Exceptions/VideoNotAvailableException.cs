namespace Assets.Scripts.Business.Youtube.YoutubeExtractor.Exceptions
{
    using System;

    /// <summary>
    /// Exception that is thrown when the video is still available on youtube.com but could not be extract because of placed restrictions.
    /// </summary>
    public class VideoNotAvailableException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VideoNotAvailableException"/> class.
        /// </summary>
        public VideoNotAvailableException() : base() { }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="VideoNotAvailableException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public VideoNotAvailableException(string message)
            : base(message)
        { }
    }
}
