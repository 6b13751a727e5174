namespace Assets.Scripts.Business.Youtube.YoutubeExtractor
{
    using System.IO;
    using System.Net;

    /// <summary>
    /// Helper class for method pertaining to the HTTP protocol.
    /// </summary>
    internal static class HttpHelper
    {
        /// <summary>
        /// Parses the URL query string.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns> The query string collection.</returns>
        public static System.Collections.Generic.IDictionary<string, string> ParseYoutubeQueryString(string url)
        {
            // Only the text after the first '?' is parsed; input without '?' is treated as a bare
            // query string.
            if (url.Contains("?"))
            {
                url = url.Substring(url.IndexOf('?') + 1);
            }

            var result = new System.Collections.Generic.Dictionary<string, string>();
            var items = System.Text.RegularExpressions.Regex.Split(url, "&");
            foreach (var parameter in items)
            {
                // "t=" gives t → "". "a=b=c" splits into three parts, so its value becomes empty.
                // A repeated name throws because Add rejects duplicate keys.
                var parts = System.Text.RegularExpressions.Regex.Split(parameter, "=");
                result.Add(parts[0], (parts.Length == 2 ? HttpHelper.UrlDecode(parts[1]) : string.Empty));
            }

            return result;
        }

        /// <summary>
        /// Decodes an URL.
        /// </summary>
        /// <param name="url">The encoded URL.</param>
        /// <returns>The url.</returns>
        public static string UrlDecode(string url)
        {
            return System.Net.WebUtility.UrlDecode(url);
        }

        /// <summary>
        /// Read a stream from WebResponse.
        /// </summary>
        /// <param name="response">WebResponse.</param>
        /// <returns>String stream.</returns>
        private static string ReadStreamFromResponse(WebResponse response)
        {
            using (var responseStream = response.GetResponseStream())
            using (var sr = new StreamReader(responseStream))
            {
                var strContent = sr.ReadToEnd();
                return strContent;
            }
        }
    }
}
