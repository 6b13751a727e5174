/*
 * Base for launching media. Subclasses supply native playback, streaming, trailers and playlist
 * handling. Shared coroutines build YouTube URLs, ask a remote player to start a video, and check
 * whether a path exists. Long calls run on ThreadedMethod workers and are awaited frame by frame
 * or through the root controller's coroutines, with results returned through callbacks.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.Youtube.YoutubeExtractor;
using Assets.Scripts.Controllers;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Youtube;

namespace Assets.Scripts.Helpers.PlayerHelpers
{
    public abstract class AbstractPlayerHelper
    {
        public abstract bool VideoPlaylist(string[] playlist, string currentVideo);

        public abstract bool OpenMusicFile(string contextualMediaPath, string uiMediaPath, bool subFolderIncluded = false, bool forcePlaylist = false);

        public abstract void OpenWithDefaultSystemApplication(string url);

        public abstract IEnumerator PlayNatif(string contextualMediaPath, string uiMediaPath, Action<PlayNatifResult> playNatifReturn, Guid mediaId = default(Guid));

        public abstract IEnumerator PlayStream(string streamurl, Media media);

        public abstract void SetIsPlaying(bool isPlaying);

        public abstract IEnumerator PlayTrailer(YoutubeTrailerResult[] videoResult, Action<bool> isVideoStarted);

        protected abstract IEnumerator GetYoutubeVideoUrl(string youtubevideoId, Action<string> onResult);

        /// <summary>
        /// Builds the watch URL without any network access and completes on its first step.
        /// </summary>
        public IEnumerator GetYoutubeLaunchUrl(string videoId, Action<string> onResult)
        {
            var launchUrl = $"https://www.youtube.com/watch?v={videoId}";
            if (onResult != null)
            {
                onResult(launchUrl);
            }
            yield break;
        }

        /// <summary>
        /// Reports TIMEOUT when extraction takes longer than ten seconds, Failed when it yields no
        /// usable URL, and Success with the URL otherwise. With no callback, it returns before
        /// doing any work.
        /// </summary>
        public IEnumerator GetYoutubeExtractedLaunchUrl(string videoId, Action<string, ErrorCode> onResult)
        {
            if (onResult == null)
            {
                yield break;
            }

            string uri = $"https://www.youtube.com/watch?v={videoId}";
            string readableUrl = string.Empty;

            yield return YoutubeExtractorHelper.Init();
            ThreadedMethod method = new ThreadedMethod(() =>
            {
                readableUrl = YoutubeExtractorHelper.GetDownloadUrl(uri);
            }
            , TimeSpan.FromSeconds(10));
            var enumTVO = method.WaitThreadOver();
            while (enumTVO.MoveNext())
            {
                yield return null;
            }

            if(method.HasTimedOut)
            {
                onResult(null, ErrorCode.TIMEOUT);
                yield break;
            }

            // On n'a rien pu récupérer
            if (string.IsNullOrWhiteSpace(readableUrl))
            {
                onResult(null, ErrorCode.Failed);
                yield break;
            }

            // On a un lien directement lisible, on le renvoie donc à la caller method
            onResult?.Invoke(readableUrl, ErrorCode.Success);
        }

        /// <summary>
        /// Asks the player at destination to start the media. It first simulates user activity,
        /// then copies the resolved folder's path, credentials, type, host, domain and StorageId
        /// into a new Folder, so only those fields are serialized. The JSON is posted to the
        /// StartVideo endpoint from a worker thread. onResult receives null when no reply arrived
        /// and a Failed result when the request threw; onResult is required, because it is called
        /// directly.
        /// </summary>
        public IEnumerator PlayRemote(Guid mediaId, string databasePath, string destination, Action<API.StartVideoExResult> onResult)
        {
            yield return RootController.Instance.StartCoroutine(RootController.Instance.SimulateUserActivityOnPlayer());

            var folder = PathHelpers.PathHelperFactory.Create().GetFolderFromDatabasePath(databasePath);
            Folder cleanFolder = new Folder() { Path = folder.Path, UserName = folder.UserName, UserCryptedPassword = folder.UserCryptedPassword, Type = folder.Type, Host = folder.Host, Domain = folder.Domain, StorageId = folder.StorageId };

            var request = new API.StartVideoExRequest()
            {
                ApiKey = AbstractZappitiClient.GetApiKey(),
                AuthKey = ZappitiBusiness.Instance.AuthKey,
                Collection = ZappitiBusiness.Instance.Collection,
                Ip = ZappitiBusiness.Instance.Configuration.Ip,
                Port = ZappitiBusiness.Instance.Configuration.Port,
                MediaId = mediaId,
                DatabasePath = databasePath,
                Folder = cleanFolder
            };

            // Serialized on the calling thread; the worker only encodes and sends it.
            var json = JsonFx.Json.JsonWriter.Serialize(request);
            API.StartVideoExResult res = null;

            var startVideoExMethod = new ThreadedMethod(() =>
            {
                var data = System.Text.Encoding.UTF8.GetBytes(json);
                WebRequestHelper webRequest = new WebRequestHelper();

                try
                {
                    // The helper takes its timeout in milliseconds, so 10 seconds becomes 10000.
                    int waitInSeconde = 10;
                    var stringReceived = webRequest.GetStringUtf8($"http://{destination}:8990/StartVideo", null, data, waitInSeconde * 1000);

                    if (stringReceived != null)
                    {
                        res = JsonFx.Json.JsonReader.Deserialize<API.StartVideoExResult>(stringReceived);
                    }
                }
                catch (Exception ex)
                {
                    res = new API.StartVideoExResult() { ErrorCode = API.ErrorCode.Failed };
                    UnityEngine.Debug.LogError(ex);
                }
            });

            yield return RootController.Instance.StartCoroutine(startVideoExMethod.WaitThreadOver());
            onResult(res);
        }


        /// <summary>
        /// Gets the video URL from the subclass and stops if none came back. It then plays the URL
        /// natively with no result callback, using it both as the path to open and as the one to
        /// show.
        /// </summary>
        public IEnumerator PlayYoutubeVideo(string youtubevideoId)
        {
            string videoUrl = null;
            yield return RootController.Instance.StartCoroutine(GetYoutubeVideoUrl(youtubevideoId, (k) => { videoUrl = k; }));
            // Si le download de la page a crash, on ignore
            if (videoUrl == null)
            {
                yield break;
            }
            // On lance ensuite en mode normal la video analysée
            var enumNa = PlayNatif(videoUrl, videoUrl, null);
            while (enumNa.MoveNext())
            {
                yield return null;
            }
        }

        public virtual string GetLastVideoBookmarkValues()
        {
            return "";
        }

        public abstract bool NeedsFourCC(string contextualPath);

        protected bool IsUrl(string videoPath)
        {
            return videoPath.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase)
                || videoPath.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Accepts directories as well as files, so a folder path also passes the check.
        /// </summary>
        protected bool Exist(string videoPath)
        {
            return File.Exists(videoPath) || Directory.Exists(videoPath);
        }
    }
}
