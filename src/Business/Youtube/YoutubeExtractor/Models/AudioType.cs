namespace Assets.Scripts.Business.Youtube.YoutubeExtractor.Models
{
    /// <summary>
    /// Specifies the type of the audio format.
    /// </summary>
    public enum AudioType
    {
        /// <summary>
        /// Specifies that the <see cref="AudioDownloadUrl"/> is based on AAC audio type.
        /// </summary>
        Aac,

        /// <summary>
        /// Specifies that the <see cref="AudioDownloadUrl"/> is based on MP3 audio type.
        /// </summary>
        Mp3,

        /// <summary>
        /// Specifies that the <see cref="AudioDownloadUrl"/> is based on Vorbis audio type.
        /// </summary>
        Vorbis,

        /// <summary>
        /// Specifies that the <see cref="AudioDownloadUrl"/> is based on unknown audio type.
        /// </summary>
        Unknown
    }
}
