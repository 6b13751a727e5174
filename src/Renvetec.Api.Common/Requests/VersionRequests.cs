/*
 * Request bodies for versions and for the update channel. AvailableVersionRequest needs only the
 * ApiKey, while the channel requests also need AuthKey and name the application by a string.
 */
using System;

namespace Renvetec.Api.Common.Requests
{
    // Application versions and update channel. CheckVersion and DownloadVersion carry no key, so
    // they can run before sign-in.

    public class CheckVersionRequest
    {
        /// <summary>
        /// Channel takes the VersionChannel member whose value is 0 when a caller omits it.
        /// </summary>
        public VersionChannel Channel { get; set; }
    }

    public class DownloadVersionRequest
    {
        public VersionChannel Channel { get; set; }
    }

    public class AvailableVersionRequest
    {
        public Guid ApiKey { get; set; }
        public string Application { get; set; }
        public string Platform { get; set; }
    }

    public class VersionChannelRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Application { get; set; }
    }

    public class SetVersionChannelRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Application { get; set; }
        public VersionChannel Channel { get; set; }
    }
}
