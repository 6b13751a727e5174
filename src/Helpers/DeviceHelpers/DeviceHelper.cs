using System;

namespace Assets.Scripts.Helpers.DeviceHelpers
{
    /// <summary>
    /// Describes the machine the application runs on, as sent to the servers at sign-in.
    /// </summary>
    public class DeviceHelper
    {
        /// <summary>
        /// Largest texture side a desktop graphics card takes.
        /// </summary>
        private const int MaxTextureSize = 16384;

        public string DeviceFamily
        {
            get { return "Desktop"; }
        }

        public string DeviceType
        {
            get { return PlatformHelper.Platform; }
        }

        public string OsVersion
        {
            get { return Environment.OSVersion.VersionString; }
        }

        public bool IsPictureSupported(int width, int height)
        {
            return width > 0 && height > 0 && width <= MaxTextureSize && height <= MaxTextureSize;
        }

        /// <summary>
        /// A desktop screen does not turn, so there is nothing to set.
        /// </summary>
        public void SetScreenAutoRotate()
        {
        }
    }
}
