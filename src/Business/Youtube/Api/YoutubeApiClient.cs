/*
 * Builds GET requests for the YouTube Data API from request objects and runs them as coroutines
 * that hand a parsed result to a callback. SearchRequest fills a YoutubeSearchRequest and passes
 * it to the typed Get. The typed Get derives the endpoint name from the request type and wraps the
 * callback with UTF-8 decoding and JSON deserialization. The untyped Get builds the URL with
 * MakeRequest, fetches bytes on a ThreadedMethod worker, and yields once per frame until that
 * worker finishes. Each returned IEnumerator does nothing until the caller iterates it.
 */
namespace Assets.Scripts.Business.Youtube.Api
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Diagnostics;
    using System.Reflection;
    using System.Threading;

    using Assets.Scripts.Business.Youtube.Api;
    using Assets.Scripts.Business.Youtube.Api.Requests;
    using Assets.Scripts.Business.Youtube.Api.Results;

    using JsonFx.Json;
    using System.Text;
    using Assets.Scripts.Helpers;

    public static class YoutubeApiClient
    {
        /// <summary>
        /// Topic identifiers meant for the topic argument of SearchRequest, which sends them as the
        /// topicId parameter.
        /// </summary>
        public const string MovieTopicId = "/m/02vxn";
        public const string TvShowTopicId = "/m/0f2f9";
        public const string EntertainmentTopicId = "/m/02jjt";
        public const string MusicTopicID = "/m/04rlf";

        /// <summary>
        /// Base URL; the endpoint name is appended directly after it, so it must end with a slash.
        /// </summary>
        private static string _api = "https://www.googleapis.com/youtube/v3/";
        /// <summary>
        /// Sent as the key parameter of each search request.
        /// </summary>
        private static string _apiKey = "YOUTUBE_API_KEY";

        #region Api methods

        /// <summary>
        /// Returns the coroutine without starting it; onResult receives the deserialized result, or
        /// null when the body cannot be parsed, and is not called when no data arrives.
        /// </summary>
        public static IEnumerator SearchRequest(string query, string topic, int nbResults, Action<YoutubeSearchResult> onResult)
        {
            // Uses a 120 second timeout instead of the default 20; nbResults becomes the
            // maxResults text, and a null or empty topic or language is left out of the URL by
            // MakeRequest.
            return
                Get(
                    _api,
                    new YoutubeSearchRequest
                    {
                        part = "snippet",
                        key = _apiKey,
                        q = query,
                        maxResults = nbResults.ToString(),
                        type = "video",
                        order = "relevance",
                        topicId = topic,
                        relevanceLanguage = ZappitiBusiness.Instance.Settings.Language
                    },
                    onResult,
                    120);
        }

        #endregion

        /// <summary>
        /// When api is null or empty, onGet is called with null at once, before the returned
        /// coroutine is even iterated, and the coroutine then ends without making a request.
        /// </summary>
        private static IEnumerator Get<T, TRequest>(string api, TRequest request, Action<T> onGet, int timeout = 20)
            where T : class
        {
            if (string.IsNullOrEmpty(api))
            {
                if (onGet != null)
                {
                    onGet(default(T));
                }
                return EmptyCoroutine();
            }

            // Remove "Youtube" prefix in the request name
            var function = (request.GetType()).Name.Replace("Youtube", string.Empty);
            // Remove "Request" suffix in the request name
            // Convert to invariant annd to lower to match server API
            function = function.Replace("Request", string.Empty).ToLowerInvariant();

            // For YoutubeSearchRequest the name becomes "search", giving a path ending in
            // v3/search; it uses the runtime type, while MakeRequest reads properties from the
            // static TRequest. The wrapper below runs only when bytes arrive, so on a timeout or
            // null response the caller's onGet is never invoked.
            return Get(api, function, request, data =>
            {
                if (data != null)
                {
                    T result = default(T);
                    try
                    {
                        var response = System.Text.Encoding.UTF8.GetString(data);
                        UnityEngine.Debug.Log(function + " : " + response);

                        // The as cast lets a string caller get the raw body with no JSON parsing.
                        if (typeof(T) == typeof(string))
                        {
                            result = response as T;
                        }
                        else
                        {
                            // A parse error is caught below and leaves result null, which is still
                            // passed to onGet.
                            result = JsonReader.Deserialize<T>(response);
                        }
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogException(e);
                    }

                    // Separate try so an exception thrown by the caller's callback is logged
                    // instead of escaping the coroutine, and is not mixed up with a parse error.
                    try
                    {
                        if (onGet != null)
                        {
                            onGet(result);
                        }
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogException(e);
                    }
                }
            }, timeout);
        }

        /// <summary>
        /// Gets a response from the specified API and function.
        /// </summary>
        /// <param name="api">The Web API.</param>
        /// <param name="function">The function called.</param>
        /// <param name="request">The request object with option.</param>
        /// <param name="onGet">The method called when the request is done.</param>
        private static IEnumerator Get<TRequest>(string api, string function, TRequest request, Action<byte[]> onGet, int timeout)
        {
            // Timing covers URL building and the worker's run, and decides below whether a null
            // response counts as a timeout.
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            var url = MakeRequest(api, function, request);
            byte[] response = null;
            // The blocking fetch runs on a worker thread so the frame loop is not stalled; timeout
            // is converted from seconds to milliseconds, e.g. 120 becomes 120000.
            var thread = new ThreadedMethod(() =>
            {
                var webHelper = new WebRequestHelper();
                response = webHelper.GetData(url, null, null, timeout * 1000);
            });

            // Wait thread to quit
            var e = thread.WaitThreadOver();
            // Yields null once per frame until the worker's enumerator ends; response, set inside
            // the closure, is read only after this loop.
            while (e.MoveNext())
            {
                yield return null;
            }
            
            stopwatch.Stop();
            
            // A null response after at least timeout seconds ends the coroutine without calling
            // onGet, while a quicker null still reaches onGet.
            if (response == null)
            {
                if (stopwatch.Elapsed.TotalSeconds >= timeout)
                {
                    UnityEngine.Debug.LogWarning("Timeout : " + api + function);
                    yield break;
                }
            }

            // Logged for each request that gets this far, with the elapsed time and whether the
            // response was null.
            UnityEngine.Debug.LogWarning(function + " : " + stopwatch.Elapsed + " Error : " + (response == null));

            if (onGet != null)
            {
                onGet(response);
            }
        }

        private static string MakeRequest<TRequest>(string api, string function, TRequest request)
        {
            // The parameter order follows whatever order reflection returns for these properties.
            var properties = typeof(TRequest).GetProperties();

            var sb = new StringBuilder();
            bool first = true;
            foreach (var property in properties)
            {
                var value = property.GetValue(request, null);
                if (value != null)
                {
                    var strValue = value.ToString();
                    // Null values and values whose text is empty are skipped, so unset request
                    // fields never appear in the URL.
                    if (!string.IsNullOrEmpty(strValue))
                    {
                        // The first emitted pair gets '?' and later ones '&', with names and
                        // values URL-escaped, e.g. ?part=snippet&q=cats.
                        sb.AppendFormat("{0}{1}={2}", first ? "?" : "&", UnityEngine.WWW.EscapeURL(property.Name), UnityEngine.WWW.EscapeURL(strValue));
                        if (first)
                        {
                            first = false;
                        }
                    }
                }
            }
            var requestParameters = sb.ToString();

            // With no parameters the URL is just the base followed by the endpoint name.
            if (string.IsNullOrEmpty(requestParameters))
            {
                return api + function;
            }
            else
            {
                return string.Format("{0}{1}{2}", api, function, requestParameters);
            }
        }

        /// <summary>
        /// Coroutine that finishes on its first MoveNext, returned when there is nothing to
        /// request.
        /// </summary>
        private static IEnumerator EmptyCoroutine()
        {
            yield break;
        }
    }
}
