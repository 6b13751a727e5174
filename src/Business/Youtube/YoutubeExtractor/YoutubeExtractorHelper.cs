/*
 * Turns YouTube page URLs into a direct stream URL. Init is a coroutine that replaces three
 * built-in regex patterns with ones fetched from the cloud client. GetDownloadUrl first checks
 * IsInit, then normalizes the URL with TryNormalizeYoutubeUrl and asks VideoLibrary's
 * YouTube.Default for the video's Uri. The pattern fields are static and shared by all callers.
 */
namespace Assets.Scripts.Business.Youtube.YoutubeExtractor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using Assets.Scripts.Business.Youtube.YoutubeExtractor.Exceptions;
    using Assets.Scripts.Business.Youtube.YoutubeExtractor.Models;

    using Renvetec.Api.Common;
    using Renvetec.Api.Common.Results;

    /// <summary>
    /// The YouTube extractor
    /// </summary>
    public static class YoutubeExtractorHelper
    {
        /// <summary>
        /// Set only after the cloud fetch returns a result, so Init tries again on each call until
        /// one succeeds.
        /// </summary>
        private static bool _isInit;

        /// <summary>
        /// Built-in patterns, used until Init overwrites all three with the cloud's values.
        /// </summary>
        private static string _dataRegex = @"var\sytInitialPlayerResponse\s=\s(\{.+?\});";
        private static string _titleRegex = "\"videoDetails\":{.*?\"title\":\"(?<Title>.*?)\".*?";
        private static string _videoRegex = "{\"itag\":(?<Itag>[\\d]+),\"url\":\"(?<Url>.*?)\",.*?(?<Cipher>\"cipher\")?.*?}";

        /// <summary>
        /// Init regex from cloud.
        /// </summary>
        /// <returns>Result.</returns>
        public static IEnumerator Init()
        {
            if (_isInit)
            {
                yield break;
            }

            GetYoutubeRegexResult result = null;
            // Waits for the cloud request; result stays null unless the callback delivers a value.
            yield return RenvetecCloudClient.GetYoutubeRegex(k => { result = k; });

            if (result != null)
            {
                _isInit = true;
                _dataRegex = result.DataRegex;
                _titleRegex = result.TitleRegex;
                _videoRegex = result.VideoRegex;
            }
        }

        /// <summary>
        /// True when at least one of the three patterns is non-empty, so with the built-in defaults
        /// it holds even before Init has run.
        /// </summary>
        private static bool IsInit()
        {
            return
                !string.IsNullOrEmpty(_dataRegex) ||
                !string.IsNullOrEmpty(_titleRegex) ||
                !string.IsNullOrEmpty(_videoRegex);
        }

        /// <summary>
        /// Gets the download URL.
        /// </summary>
        /// <param name="videoUrl">The youtube video's URL.</param>
        /// <returns>The stream URL of the video, or null if it could not be retrieved.</returns>
        public static string GetDownloadUrl(string videoUrl)
        {
            // This check comes before the null check, so a null videoUrl returns null rather than
            // throwing when all patterns are empty.
            if (!IsInit())
            {
                return null;
            }

            if (videoUrl == null)
            {
                throw new ArgumentNullException("videoUrl");
            }

            // A URL without a v parameter is rejected with ArgumentException; otherwise the
            // normalized form replaces videoUrl.
            if (!YoutubeExtractorHelper.TryNormalizeYoutubeUrl(videoUrl, out videoUrl))
            {
                throw new ArgumentException("URL is not a valid youtube URL!");
            }

            try
            {
                // Any exception thrown by the library propagates unchanged to the caller.
                var video = VideoLibrary.YouTube.Default.GetVideo(videoUrl);
                if(video == null)
                {
                    return null;
                }

                return video.Uri;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Normalizes the given YouTube URL to the format http://youtube.com/watch?v={youtube-id}
        /// </summary>
        /// <param name="url">The URL to parse.</param>
        /// <param name="normalizedUrl">The normalized URL.</param>
        /// <returns>A boolean value indicating whether the URL could be normalized.</returns>
        public static bool TryNormalizeYoutubeUrl(string url, out string normalizedUrl)
        {
            // Trim throws on a null url.
            url = url.Trim();

            url = url.Replace("youtu.be/", "youtube.com/watch?v=");
            url = url.Replace("www.youtube", "youtube");
            url = url.Replace("youtube.com/embed/", "youtube.com/watch?v=");

            if (url.Contains("/v/"))
            {
                url = "http://youtube.com" + new Uri(url).AbsolutePath.Replace("/v/", "/watch?v=");
            }

            // Turns fragment-style links such as youtube.com/watch#v=abc123 into a query the
            // parser can read.
            url = url.Replace("/watch#", "/watch?");

            // Everything after the first '?' is split on '&' and then '='; a name repeated in the
            // query makes the parser's Dictionary.Add throw.
            IDictionary<string, string> query = HttpHelper.ParseYoutubeQueryString(url);
            
            string v;
            if (!query.TryGetValue("v", out v))
            {
                normalizedUrl = null;
                return false;
            }
            
            normalizedUrl = "http://youtube.com/watch?v=" + v;
            return true;
        }
    }
}
