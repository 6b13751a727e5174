using System;
using System.Collections.Generic;

namespace Renvetec.Api.Common.Helpers
{
    /// <summary>
    /// Names the cloud servers that serve a given version of the program.
    /// </summary>
    public class CloudServerAttributionHelper
    {
        private const string CloudServerFormat = "media-server-{0}-{1}.example";

        /// <summary>
        /// Host names to try, in order; each cloud server serves one major.minor version.
        /// </summary>
        public List<string> GetCloudServersUrlList(Version version)
        {
            return new List<string> { string.Format(CloudServerFormat, version.Major, version.Minor) };
        }
    }
}
