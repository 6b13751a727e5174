/*
 * Sends JSON API requests from coroutines and hands back either a parsed object or raw bytes, with
 * an on-disk cache that answers the same requests when the configuration is offline. The typed Get
 * derives an endpoint name from the request type, wraps the caller's callback in a decoder, and
 * defers to the byte-level Get. That method serializes the request and runs the HTTP call on a
 * worker thread while yielding each frame. It stores non-empty answers under a SHA-1 of the
 * function name followed by the request JSON, and offline lookups hash that same string, so both
 * sides must keep that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using Assets.Scripts.Controllers;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using JsonFx.Json;


namespace Assets.Scripts.Business
{
    internal abstract class AbstractZappitiClient
    {
        /// <summary>
        /// Format strings taking a host as {0} and a port as {1}; the local form uses plain HTTP
        /// and the cloud form HTTPS, both on the same API path.
        /// </summary>
        protected const string ApiLocalFormat = "http://{0}:{1}/api/1.2/";
        protected const string ApiCloudFormat = "https://{0}:{1}/api/1.2/";

        protected static readonly Guid ApiKey = new Guid("00000000-0000-0000-0000-000000000000");

        /// <summary>
        /// Public accessor so code outside the class hierarchy can read the protected key.
        /// </summary>
        public static Guid GetApiKey()
        {
            return ApiKey;
        }

        /// <summary>
        /// Shared instance; the byte-level Get reads its offline flag and reports timeouts through
        /// it.
        /// </summary>
        protected static ZappitiBusiness ZappitiBusiness
        {
            get { return ZappitiBusiness.Instance; }
        }

        /// <summary>
        /// Null or empty answers are never written, so a failed request leaves any earlier entry
        /// for the same request in place. Menu and Media answers go to their own folder. The file
        /// name hashes function then pathName, and callers pass the serialized request as pathName,
        /// matching the offline lookup key.
        /// </summary>
        private static void SaveRequestCache(string pathName, byte[] result, string function)
        {
            if (result == null || result.Length == 0)
            {
                return;
            }

            string cachePath = BusinessPath.RequestCachePath;
            if ("Menu".Equals(function) || "Media".Equals(function))
            {
                cachePath = BusinessPath.MediaMenuRequestCachePath;
            }

            File.WriteAllBytes(Path.Combine(cachePath, Sha1Helper.ComputeSHA1FromUTF8(function + pathName)), result);
        }

        /// <summary>
        /// Checks the general cache folder before the menu/media one, and returns null when neither
        /// holds the hash.
        /// </summary>
        private static byte[] GetRequestCache(string hashname)
        {
            if (File.Exists(Path.Combine(BusinessPath.RequestCachePath, hashname)))
            {
                return File.ReadAllBytes(Path.Combine(BusinessPath.RequestCachePath, hashname));
            }

            if (File.Exists(Path.Combine(BusinessPath.MediaMenuRequestCachePath, hashname)))
            {
                return File.ReadAllBytes(Path.Combine(BusinessPath.MediaMenuRequestCachePath, hashname));
            }

            return null;
        }

        /// <summary>
        /// Lets the empty-api path return a finished enumerator instead of null, so callers can
        /// iterate the result without a check.
        /// </summary>
        private static IEnumerator EmptyCoroutine()
        {
            yield break;
        }

        /// <summary>
        /// Not an iterator itself, so everything up to the final return runs as soon as it is
        /// called; the network work starts only when the returned enumerator is iterated.
        /// </summary>
        protected static IEnumerator Get<T, TRequest>(string api, TRequest request, Action<T> onGet, int timeout = 20, bool useCache = true, bool displayError = true, bool showLoadingBar = false) where T : class
        {
            string function = null;
            // Decoder handed to the byte-level Get; it reads function when it runs, after the
            // assignment below.
            Action<byte[]> onData = data =>
             {
                 // A null payload, from a failed request or a cache miss, skips the caller's
                 // callback entirely.
                 if (data != null)
                 {
                     T result = null;
                     try
                     {
                         string stringResult = Encoding.UTF8.GetString(data);
                         Debug.Log(function + " : " + stringResult);
                         if (typeof(T) == typeof(string))
                         {
                             result = stringResult as T; //On ne Deserialize pas car ça peut couper les underscores indésirablement
                         }
                         else
                         {
                             result = JsonReader.Deserialize<T>(stringResult);
                         }
                     }
                     catch (Exception e)
                     {
                         // Decoding or parsing failures are only logged; result stays null and
                         // onGet still runs with null.
                         Debug.LogException(e);
                     }
                     // Separate from the parse block so an exception thrown by the caller's
                     // handler is logged and does not escape into the request coroutine.
                     try
                     {
                         if (onGet != null)
                         {
                             onGet(result);
                         }
                     }
                     catch (Exception e)
                     {
                         Debug.LogException(e);
                     }
                 }
             };
            // With no API address the callback gets null at once, during this call.
            if (String.IsNullOrEmpty(api))
            {
                if (onGet != null)
                {
                    onGet(null);
                }
                return EmptyCoroutine();
            }
            // Every "Request" in the type name is removed, e.g. a type named MenuRequest gives
            // "Menu", so the URL becomes api + "Menu".
            function = request.GetType().Name.Replace("Request", String.Empty);
            return Get(api, function, request, onData, timeout, useCache, displayError, showLoadingBar);
        }

        /// <summary>
        /// In offline mode the cached bytes, or null on a miss, go to onGet without any wait.
        /// Online, the method yields once per frame until the worker thread ends, then calls onGet
        /// and optionally caches.
        /// </summary>
        protected static IEnumerator Get<TRequest>(string api, string function, TRequest request, Action<byte[]> onGet, int timeout, bool useCache = true, bool displayError = true, bool showLoadingBar = false)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            string url = api + function;
            string serializedRequest = JsonWriter.Serialize(request);

            if (ZappitiBusiness.Configuration.IsOffline)
            {
                // Must be built exactly as in SaveRequestCache: function name followed by the
                // serialized request.
                string hashcode = Sha1Helper.ComputeSHA1FromUTF8(function + serializedRequest);
                byte[] cache = GetRequestCache(hashcode);
                onGet(cache);
            }
            else
            {
                UnityEngine.Debug.Log(url + "\n" + serializedRequest);
                byte[] result = null;
                // Body bytes use UTF-8, the same encoding answers are decoded with.
                byte[] requestData = Encoding.UTF8.GetBytes(serializedRequest);
                Dictionary<HttpRequestHeader, string> headers = new Dictionary<HttpRequestHeader, string>();
                headers.Add(HttpRequestHeader.ContentType, "application/json");
                // The blocking HTTP call runs off the calling thread; result is written by the
                // worker and read only after the wait below finishes.
                ThreadedMethod threadedMethod = new ThreadedMethod(() =>
                                                    {
                                                        WebRequestHelper requestHelper = new WebRequestHelper();
                                                        if (showLoadingBar)
                                                        {
                                                            long size = 0;
                                                            requestHelper.OnStart += l => size = l;
                                                            // size holds the total reported by OnStart and is
                                                            // passed with each progress value, together with the
                                                            // URL.
                                                            requestHelper.OnProgress += l => RootController.Instance.SetLoadingBarValue(l, size, url);
                                                        }
                                                        // timeout is in seconds and the helper takes
                                                        // milliseconds, so the default 20 becomes 20000.
                                                        result = requestHelper.GetData(url, null, requestData, timeout * 1000, "application/json", headers);
                                                    });
                // Steps the wait enumerator once per yielded frame, keeping this coroutine
                // suspended until the thread is over.
                IEnumerator enumerator = threadedMethod.WaitThreadOver();
                while (enumerator.MoveNext())
                {
                    yield return null;
                }
                stopwatch.Stop();
                // A null result after at least timeout seconds ends the coroutine without calling
                // onGet or caching; a null that came sooner falls through, so onGet still receives
                // null.
                if (result == null)
                {
                    if (stopwatch.Elapsed.TotalSeconds >= timeout)
                    {
                        UnityEngine.Debug.LogWarning("Timeout : " + url);
                        if (displayError)
                        {
                            ZappitiBusiness.DisplayTimeoutOnCurrentContext();
                        }
                        yield break;
                    }
                }
                UnityEngine.Debug.LogWarning(function + " : " + stopwatch.Elapsed + " Error : " + (result == null));

                if (onGet != null)
                {
                    onGet(result);
                }
                // Runs after onGet, and SaveRequestCache ignores null or empty results, so
                // failures never overwrite a cached entry.
                if (useCache)
                {
                    SaveRequestCache(serializedRequest, result, function);
                }
            }
        }
    }
}
