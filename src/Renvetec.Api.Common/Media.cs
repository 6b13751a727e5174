using System;

namespace Renvetec.Api.Common
{
    /// <summary>
    /// A playable item with its description, as shown in the synopsis.
    /// </summary>
    public class Media
    {
        public Guid Id { get; set; }
        public MediaType Type { get; set; }
        public string Title { get; set; }
        public string TvShowName { get; set; }
        public int Season { get; set; }
        public int Episode { get; set; }
        public Guid? AlbumId { get; set; }
        public string Path { get; set; }
        public string Synopsis { get; set; }
        public long? Aired { get; set; }
        public int Rating100 { get; set; }
        public string[] Actors { get; set; }
        public string[] Directors { get; set; }
        public string Poster { get; set; }
        public string Background { get; set; }
        public SeenState SeenState { get; set; }
        public bool AllowedForChildren { get; set; }
        public AdditionalItemType AdditionalItem { get; set; }
        public string AnimatedBackgroundId { get; set; }
        public bool IsAnimatedBackgroundEnabled { get; set; }
        public long? LastTimeAnimatedBackgroundChecked { get; set; }

        /// <summary>
        /// Technical data as stored in the library, possibly edited by the user.
        /// </summary>
        public TechnicalInfo TechnicalInfo { get; set; }

        /// <summary>
        /// Technical data read from the file itself.
        /// </summary>
        public TechnicalInfo TrueTechnicalInfo { get; set; }
    }

    public class TechnicalInfo
    {
        public TechnicalInfoTypeEnum TechnicalInfoType { get; set; }
        public string Container { get; set; }
        public int Runtime { get; set; }
        public string VideoCodec { get; set; }
        public string VideoDefinition { get; set; }
        public string VideoFramerate { get; set; }
        public string VideoAspectRatio { get; set; }
        public int? VideoColorDepth { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
        public string ScanType { get; set; }
        public string HDR { get; set; }
        public string AudioCodec { get; set; }
        public string AudioChannels { get; set; }
        public string AudioFormatProfile { get; set; }
        public string AudioLanguages { get; set; }
        public string Subtitles { get; set; }

        /// <summary>
        /// Fills the values still unset here from the other info; values already set are kept.
        /// </summary>
        public void MergeTechnicalInformation(TechnicalInfo other)
        {
            if (other == null)
                return;
            this.Container = this.Container ?? other.Container;
            if (this.Runtime == 0)
                this.Runtime = other.Runtime;
            this.VideoCodec = this.VideoCodec ?? other.VideoCodec;
            this.VideoDefinition = this.VideoDefinition ?? other.VideoDefinition;
            this.VideoFramerate = this.VideoFramerate ?? other.VideoFramerate;
            this.VideoAspectRatio = this.VideoAspectRatio ?? other.VideoAspectRatio;
            this.VideoColorDepth = this.VideoColorDepth ?? other.VideoColorDepth;
            this.Width = this.Width ?? other.Width;
            this.Height = this.Height ?? other.Height;
            this.ScanType = this.ScanType ?? other.ScanType;
            this.HDR = this.HDR ?? other.HDR;
            this.AudioCodec = this.AudioCodec ?? other.AudioCodec;
            this.AudioChannels = this.AudioChannels ?? other.AudioChannels;
            this.AudioFormatProfile = this.AudioFormatProfile ?? other.AudioFormatProfile;
            this.AudioLanguages = this.AudioLanguages ?? other.AudioLanguages;
            this.Subtitles = this.Subtitles ?? other.Subtitles;
        }
    }

    /// <summary>
    /// A file found by a scan, sent to the server to be added.
    /// </summary>
    public class NewMedia
    {
        public string Hash { get; set; }
        public string Path { get; set; }
        public long Size { get; set; }
        public MediaType Type { get; set; }
    }

    /// <summary>
    /// A file the server could not identify.
    /// </summary>
    public class MediaScas
    {
        public Guid Id { get; set; }
        public ItemType Type { get; set; }
        public string Title { get; set; }
        public string Path { get; set; }
        public string Hash { get; set; }
        public long Size { get; set; }
    }

    /// <summary>
    /// Path and hash of a file already in the library.
    /// </summary>
    public class MediaPathHash
    {
        public string Path { get; set; }
        public string Hash { get; set; }
        public MediaType mediaType { get; set; }
    }

    /// <summary>
    /// A picture to fetch into the local cache.
    /// </summary>
    public class PictureHash
    {
        public string Hash { get; set; }
        public PictureEnum Type { get; set; }
        public ItemType ItemType { get; set; }
        public long Date { get; set; }
    }
}
