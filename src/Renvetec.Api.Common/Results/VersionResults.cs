/*
 * AvailableVersionResult lists VersionInfo entries, and VersionChannelResult returns a single
 * VersionChannel.
 */
namespace Renvetec.Api.Common.Results
{
    // Answers about application versions and the update channel.

    public class CheckVersionResult : ErrorCodeResult
    {
        public bool CanUpgrade { get; set; }
    }

    public class DownloadVersionResult : ErrorCodeResult
    {
    }

    public class AvailableVersionResult : ErrorCodeResult
    {
        public VersionInfo[] Versions { get; set; }
    }

    public class VersionInfo
    {
        /// <summary>
        /// Version is a string, so ordering entries by it compares text, and "10.0" sorts before
        /// "9.0".
        /// </summary>
        public string Version { get; set; }
        public VersionChannel Channel { get; set; }
        public string ApplicationPlatform { get; set; }
    }

    public class VersionChannelResult : ErrorCodeResult
    {
        public VersionChannel Channel { get; set; }
    }

    public class SetVersionChannelResult : ErrorCodeResult
    {
    }
}
