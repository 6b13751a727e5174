/*
 * Central singleton service for the Unity client: it holds the loaded configuration and session
 * state, resolves the cloud server host from a periodically fetched version, and turns pictures
 * from theme resources, a disk cache, URLs or the picture client into sprites. Pictures follow one
 * path: a cache check by hash and size, then a download or fetch that writes into the same cache
 * file name, then a second read of that file. It also walks media folders to find new video files
 * and disc structures, checks folder conflicts, and manages theme variations, parental control and
 * launch arguments. Most state lives on Instance, whose Configuration is read lazily from disk
 * under a shared lock and written back only when SaveConfiguration is called. Long operations are
 * coroutines that callers must iterate or start, and they report through callbacks that are
 * skipped on most failures.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Business.Results;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.Settings;
using Assets.Scripts.Components.RenvetecExplorer;
using Assets.Scripts.Controllers.ToolTips;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.DeviceHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Helpers.Security;
using Assets.Scripts.Models;
using Assets.Scripts.Theme;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.Events;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Licence;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;
using Renvetec.Api.Common.UdpMessage;
using Renvetec.Security.Licence;
using Path = System.IO.Path;

using ArabicSupport;
using RenvetecSoundtrackHelper;
using Group = Renvetec.Api.Common.Group;
#endregion

namespace Assets.Scripts.Business
{
    internal class ZappitiBusiness
    {
        #region Fields
        public bool AutoConnect = true;
        /// <summary>
        /// Starts true and is overwritten only by CheckForInternetConnection; the timeout methods
        /// read it to tell a missing connection apart from a server that does not answer.
        /// </summary>
        public bool IsInternetActive = true;
        private DeviceLicenceFile _deviceLicenceFile;
        private string _lastTypedEmail;
        public string LastTypedPassword = "";
        public bool PutInCacheAll;
        private UnityEvent _openUrlTriggered;
        private Dictionary<string, string> _launchArguments;
        public readonly IdentifyAfterRescrapState IdentifyAfterRescrapState = new IdentifyAfterRescrapState();
        #endregion

        #region Cloud Server
        /// <summary>
        /// Cached cloud version. It starts as the app's own version, so CloudServerUrl has a value
        /// before any fetch succeeds, and it is replaced only by a fetched version that is not
        /// older than the app.
        /// </summary>
        private static Version _cloudVersion = new Version(UnityVersion.Version);
        /// <summary>
        /// Time of the last fetch whose text parsed as a version; its default value lies far in the
        /// past, so the first call always fetches.
        /// </summary>
        private static DateTime _lastCheckCloudVersion;

        public Group PreviousGroupSelected;
        internal const int CloudServerPort = 443;
        /// <summary>
        /// Scan mode optimized.
        /// </summary>
        public bool InternalScan = false;
        /// <summary>
        /// Minimum size in bytes that a cached picture file must exceed to count as cached;
        /// IsPictureInCache treats a file of 100 bytes or less as missing.
        /// </summary>
        internal const int ValCompression = 100;

        /// <summary>
        /// The event is created on first access, so this getter never returns null and the null
        /// test in OnOpenUrl always passes.
        /// </summary>
        public UnityEvent OpenUrlTriggered
        {
            get { return _openUrlTriggered ?? (_openUrlTriggered = new UnityEvent()); }
        }

        /// <summary>
        /// Filled by ParseLaunchUrl and never cleared here, so keys from earlier URLs stay until a
        /// later URL overwrites them.
        /// </summary>
        public Dictionary<string, string> LaunchArguments
        {
            get { return _launchArguments ?? (_launchArguments = new Dictionary<string, string>()); }
        }

        /// <summary>
        /// Returns the cached version for six hours after the last parsed fetch, so a check at
        /// 10:00 serves the cache until 16:00. Otherwise it downloads a version text with a
        /// 10-second timeout. A text that fails to parse leaves the timestamp unchanged, so the
        /// next call retries. When the app's own version is newer it is returned without being
        /// cached, yet the timestamp is still set, so later calls within six hours return the
        /// previously cached value.
        /// </summary>
        public static Version GetCurrentCloudVersion()
        {
            if (_lastCheckCloudVersion.AddHours(6.0) > DateTime.UtcNow)
                return _cloudVersion;
            var webRequestHelper = new WebRequestHelper();

            var versionString = webRequestHelper.GetStringUtf8("http://cloud-storage.example/download/cloud-version.txt", null, null, 10000);
            try
            {
                var cloudVersion = new Version(versionString);

                _lastCheckCloudVersion = DateTime.UtcNow;

                var appVersion = new Version(UnityVersion.Version);

                if (appVersion > cloudVersion)
                    return appVersion;

                _cloudVersion = cloudVersion;
            }
            catch (Exception)
            {
            }
            return _cloudVersion;
        }
        #endregion

        #region Server
        public const int BroadcastPort = 8777;

        /// <summary>
        /// Resolved lazily by CloudServerUrl and kept for the life of the process unless
        /// SetServerUrl replaces it.
        /// </summary>
        private static string _cloudServerUrl = null;

        public static string WinProcessHandlerPath => Application.streamingAssetsPath + "/Tools/Windows/WinProcessHandler.exe";

        /// <summary>
        /// Builds the host name from only the Major and Minor parts of the cloud version, so
        /// version 3.2.7 fills the two slots with 3 and 2. The first read may block on the network
        /// through GetCurrentCloudVersion. After that the stored name is reused even if the cloud
        /// version later changes.
        /// </summary>
        public static string CloudServerUrl
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_cloudServerUrl))
                {
                    var version = GetCurrentCloudVersion();
                    _cloudServerUrl = string.Format("media-server-{0}-{1}.example", version.Major, version.Minor);
                }

                return _cloudServerUrl;
            }
        }

        /// <summary>
        /// Overrides the cloud host. Passing null or whitespace makes the next CloudServerUrl read
        /// rebuild the name from the version.
        /// </summary>
        public static void SetServerUrl(string url)
        {
            _cloudServerUrl = url;
        }
        #endregion

        /// <summary>
        /// Last list returned by GetSharedCollection; null until that call succeeds.
        /// </summary>
        public SharedCollectionResult[] Shared; 

        public bool IsZappitiCloud { get { return Configuration.ServerRuntimeType == ServerRuntimeType.Cloud; } }

        public bool IsZappitiNas { get { return Configuration.ServerRuntimeType == ServerRuntimeType.Renvetec_NAS; } }

        public bool IsLoggedIn { get; set; }

        /// <summary>
        /// One static lock guards both the creation of Instance and the lazy load of Configuration.
        /// </summary>
        private static readonly object Lock = new object();
        private Configuration _configuration;
        private static ZappitiBusiness _instance;

        /// <summary>
        /// Reads never return null: a null field, including one set through the setter, becomes an
        /// empty string on the next read.
        /// </summary>
        public string LastTypedEmail
        {
            get {
                if (_lastTypedEmail == null)
                {
                    _lastTypedEmail = "";
                }
                return _lastTypedEmail; 
            }
            set { _lastTypedEmail = value; }
        }

        public NorveTixlication? CurrentApplication { get; set; }

        /// <summary>
        /// Parses the configured key on every read. A null or malformed string gives Guid.Empty,
        /// which makes IpInfo return without sending a request.
        /// </summary>
        public Guid AuthKey
        {
            get
            {
                try
                {
                    return new Guid(Configuration.AuthKey);
                }
                catch (Exception)
                {
                    return Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Session override of the mode stored in Configuration; while it is null, the configured
        /// mode applies.
        /// </summary>
        private RenvetecBehaviourModeEnum? _currentBehaviour;
        public RenvetecBehaviourModeEnum CurrentBehaviour
        {
            get
            {
                return _currentBehaviour.HasValue ? _currentBehaviour.Value : Configuration.ZappitiBehaviourMode;
            }

            set
            {
                _currentBehaviour = value;
            }

        }

        /// <summary>
        /// Drops the override so CurrentBehaviour falls back to the configured mode;
        /// ActiveParentalControl calls this when parental control is turned off.
        /// </summary>
        public void ResetBehaviour()
        {
            _currentBehaviour = null;
        }

        public string Collection { get { return Configuration.LastCollectionUsed; } }

        public Renvetec.Api.Common.Settings Settings { get; set; }

        public ThemeSettings ThemeSettings { get; set; }

        /// <summary>
        /// Created lazily under Lock, so concurrent first reads share one instance.
        /// </summary>
        public static ZappitiBusiness Instance
        {
            get
            {
                lock (Lock)
                {
                    return _instance ?? (_instance = new ZappitiBusiness());
                }
            }
        }

        /// <summary>
        /// Drops the singleton without taking Lock, so the next Instance read builds a fresh object
        /// with no cached configuration.
        /// </summary>
        public static void Reset()
        {
            _instance = null;
            var dataPath = BusinessPath.PersistentDataPath;
        }

        /// <summary>
        /// Time of the most recent timeout report. It is updated on every call, even when the
        /// message is suppressed.
        /// </summary>
        private DateTime? _lastTimeOut;

        /// <summary>
        /// Limits timeout messages to one per 10-second quiet period, measured from the last
        /// report. Calls at 0 s, 5 s and 12 s show a message only at 0 s: the 5 s call moves the
        /// reference time, and 12 − 5 is under 10.
        /// </summary>
        public void DisplayTimeoutOnCurrentContext()
        {
            if (!_lastTimeOut.HasValue || (DateTime.Now - _lastTimeOut.Value).TotalSeconds > 10)
                RootController.Instance.AddCoroutine(DisplayTimeoutOnCurrentContextCoroutine());

            _lastTimeOut = DateTime.Now;
        }

        /// <summary>
        /// Refreshes IsInternetActive, then chooses a message. No internet shows nothing, internet
        /// with the cloud runtime shows the cloud message, and any other case shows the server-down
        /// message.
        /// </summary>
        public IEnumerator DisplayTimeoutOnCurrentContextCoroutine()
        {
            // The nested enumerator is advanced by hand, one frame per step, rather than being
            // yielded to Unity.
            var enumerator = CheckForInternetConnection();
            while (enumerator.MoveNext())
            {
                yield return null;
            }

            var timeoutType = IsInternetActive ? IsZappitiCloud ? TimeoutTypes.CloudDown : TimeoutTypes.ServerDownOrSleeping : TimeoutTypes.NoInternet;

            switch (timeoutType)
            {
                case TimeoutTypes.CloudDown:
                    NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.TimeoutCloud"), NotificationType.Information);
                    break;
                case TimeoutTypes.ServerDownOrSleeping:
                    NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.Timeout"), NotificationType.Information);
                    break;
            }
        }

        /// <summary>
        /// Uses the same classification as the display coroutine but passes the result to the
        /// callback instead of showing it. A null callback still runs the check and updates
        /// IsInternetActive.
        /// </summary>
        public IEnumerator CheckConnection(Action<TimeoutTypes> restResult)
        {
            var enumerator = CheckForInternetConnection();
            while (enumerator.MoveNext())
            {
                yield return null;
            }

            var timeoutType = IsInternetActive ? IsZappitiCloud ? TimeoutTypes.CloudDown : TimeoutTypes.ServerDownOrSleeping : TimeoutTypes.NoInternet;

            if (restResult != null)
                restResult(timeoutType);
        }

        /// <summary>
        /// Check if internet is connected.
        /// </summary>
        public IEnumerator CheckForInternetConnection()
        {
            // The check runs as its own Unity coroutine, and its callback is the only place where
            // IsInternetActive is written.
            yield return RootController.Instance.StartCoroutine(
                CheckForConnections(result =>
                {
                    IsInternetActive = result;
            }));
        }

        /// <summary>
        /// Does nothing at all, not even the check, when the callback is null. Otherwise it starts
        /// the connectivity helper's check, waits for it to end and reports the helper's
        /// availability flag.
        /// </summary>
        public IEnumerator CheckForConnections(Action<bool> onResult)
        {
            if (onResult == null)
            {
                yield break;
            }

            ConnectivityHelper.Instance.CheckForInternet();
            yield return ConnectivityHelper.Instance.WaitEndOfCheck();

            onResult(ConnectivityHelper.Instance.IsInternetAvailable);
        }

        /// <summary>
        /// Builds a cache key from the URL and tries the cache. Only on a miss does it download the
        /// URL straight into the cache file and read the cache again. The callback runs only when a
        /// texture was finally read; a failed download or an unreadable file ends the coroutine
        /// silently.
        /// </summary>
        public IEnumerator DownloadPicture(string url, int width, int height, Action<Texture2D> onPicture)
        {
            var result = (Texture2D)null;
            var invalidChars = Path.GetInvalidFileNameChars();

            // Strips characters that are invalid in file names. Where ':' and '/' are invalid,
            // 'x:/a/b.jpg' becomes 'xab.jpg'.
            var urlHash = new string(url.Where(x => !invalidChars.Contains(x)).ToArray());

            yield return GetFromCache(urlHash, PictureTypeEnum.DownloadedPicture, width, height, d => { result = d; });
            if (result == null)
            {

                // This folder must match the one GetFromCache computes for DownloadedPicture, and
                // the name below must match its '{hash}_{w}x{h}.jpg' pattern, or the read after
                // the download misses.
                string folder = BusinessPath.GetContextualPath(
                    string.Format("{0}", PictureTypeEnum.DownloadedPicture));

                string contextualCachedFileName = string.Format(
                            "{0}_{1}x{2}.jpg", urlHash, width, height);

                var fileMovedPath = Path.Combine(folder, contextualCachedFileName);


                // The download manager writes to fileMovedPath. The texture is then taken from the
                // cache, not from this call.
                yield return ZappitiPictureDownloadManager.Instance.AskDownloadFromUrl(url, fileMovedPath, false);


                yield return GetFromCache(urlHash, PictureTypeEnum.DownloadedPicture, width, height, d => { result = d; });

            }
            if (result != null)
            {
                if (onPicture != null)
                {
                    onPicture(result);
                }
            }
        }

        /// <summary>
        /// Hashes the address with MD5 exactly as passed, without trimming or lowercasing, and
        /// appends each byte as two lowercase hex digits, giving 32 characters. The d=404 parameter
        /// asks the service to answer with HTTP 404 instead of a default image when no avatar
        /// exists.
        /// </summary>
        public string GetGravatarUrl(string email)
        {
            var trimmedEmail = email;

            var homePage =
            new StringBuilder();
            homePage.Append("https://www.gravatar.com/avatar/");

            var imageHash = new MD5CryptoServiceProvider().ComputeHash(new UTF8Encoding().GetBytes(trimmedEmail));

            for (var i = 0; i <= imageHash.Length - 1; i++)
            {
                homePage.Append(imageHash[i].ToString("x2"));
            }

            homePage.Append("?&d=404");

            return homePage.ToString();
        }
        /// <summary>
        /// Loads the file as a texture and wraps it in a sprite that covers the whole texture, with
        /// a centred pivot and 96 pixels per unit. A null texture is reported as null, and a null
        /// callback ends the coroutine before any work.
        /// </summary>
        public IEnumerator GetSpriteFromPictureFileCoroutine(string path, Action<Sprite> onSpriteLoaded)
        {
            if (onSpriteLoaded == null)
                yield break;

            Texture2D textureLoaded = null;

            var enumerator = GetTexture2DFromPictureFile(path, result =>
            {
                textureLoaded = result;
            });
            while (enumerator.MoveNext())
            {
                yield return null;
            }

            if (textureLoaded == null)
            {
                onSpriteLoaded(null);
                yield break;
            }

            Sprite sprite = null;

            sprite = Sprite.Create(textureLoaded, new Rect(0.0f, 0.0f, textureLoaded.width, textureLoaded.height), new Vector2(0.5f, 0.5f), 96.0f);
            onSpriteLoaded(sprite);
            yield break;
        }

        public IEnumerator GetTexture2DFromPictureFile(string path, Action<Texture2D> onTextureLoaded)
        {
            if (onTextureLoaded == null)
                yield break;

            Texture2D result = null;
            WWW www = new WWW("file://" + path);
            while (!www.isDone && www.error == null)
            {
                yield return null;
            }

            if (www.error != null)
            {
                Debug.LogError(www.error);
                onTextureLoaded(null);
                yield break;
            }

            try
            {
                // A non-readable texture keeps its pixels on the GPU only, so callers cannot read
                // them back on the CPU.
                result = www.textureNonReadable;

                var device = DeviceHelperFactory.Create();
                if( device.IsPictureSupported( result.width, result.height ) == false )
                {
                    result = null;
                }

                onTextureLoaded(result);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public IEnumerator GetSpriteFromBundle(string name, Action<Sprite> onResult)
        {
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.GetSpriteFromBundle(name, onResult));
        }

        /// <summary>
        /// Maps two prefixes to Resources paths and loads synchronously; any other name returns
        /// null. 'component/Themes/x' becomes 'Themes/{package}/x', for example 'Themes/Dark/x' for
        /// package Dark, and 'Resources/x' becomes 'x'. The theme rewrite yields a 'Themes/' path,
        /// so the second block does not run on it. Load failures are logged and then rethrown.
        /// </summary>
        public Sprite GetSpriteFromResource(string nameOrHash)
        {
            if (nameOrHash == null)
            {
                Debug.LogError("nameOrHash is null");
                return null;
            }

            Sprite sprite = null;

            if (nameOrHash.StartsWith("component/Themes/"))
            {
                nameOrHash = nameOrHash.Replace("component/Themes/", "");

                nameOrHash = string.Format("Themes/{0}/{1}", ThemeSettings.AssetsPackageName, nameOrHash);

                try
                {
                    sprite = Resources.Load<Sprite>(nameOrHash);
                }
                catch
                {
                    Debug.Log(("Fail to load : " + nameOrHash));
                    throw;
                }
            }

            if (nameOrHash.StartsWith("Resources/"))
            {
                nameOrHash = nameOrHash.Replace("Resources/", "");

                try
                {
                    sprite = Resources.Load<Sprite>(nameOrHash);
                }
                catch
                {
                    Debug.Log(("Fail to load : " + nameOrHash));
                    throw;
                }
            }

            return sprite;
        }

        /// <summary>
        /// Resolves a picture in one of three ways. Theme names load from Resources, names starting
        /// with 'http' are downloaded through DownloadPicture, and anything else is treated as a
        /// picture hash. onCompleted is called only with a non-null sprite; every failure ends the
        /// coroutine without a callback.
        /// </summary>
        public IEnumerator GetSprite(string nameOrHash, PictureTypeEnum type, int width, int height, bool forceCdn, Action<Sprite> onCompleted, bool showLoadingBar = false)
        {
            if (nameOrHash == null)
            {
                Debug.LogError("nameOrHash is null");
                yield break;
            }

            Sprite sprite = null;
            Texture2D texture = null;

            if (nameOrHash.StartsWith("component/Themes/"))
            {
                nameOrHash = nameOrHash.Replace("component/Themes/", "");

                nameOrHash = string.Format("Themes/{0}/{1}", ThemeSettings.AssetsPackageName, nameOrHash);

                try
                {
                    sprite = Resources.Load<Sprite>(nameOrHash);
                }
                catch
                {
                    Debug.Log(("Fail to load : " + nameOrHash));
                    throw;
                }
            }
            else if (HashIsUrl(nameOrHash))
            {
                // Started as a separate Unity coroutine and awaited, unlike the hash branch, which
                // steps its enumerators by hand.
                yield return RootController.Instance.StartCoroutine(DownloadPicture(nameOrHash, width, height, result =>
                {
                    texture = result;
                }));

                if (texture != null)
                {
                    try
                    {
                        sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 96.0f);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            else
            {

                // Hash branch: the cache is tried first. On a miss, the picture client is asked to
                // fetch the picture, and the result must land in the same cache file, because the
                // texture is only ever taken from the second cache read.
                var enumerator = GetFromCache(nameOrHash, type, width, height, k => { texture = k; });
                while (enumerator.MoveNext())
                {
                    yield return null;
                }
                if (texture == null)
                {
                    enumerator = ZappitiClient.GetPicture(nameOrHash, type, width, height, forceCdn, showLoadingBar);
                    while (enumerator.MoveNext())
                    {
                        yield return null;
                    }

                    enumerator = GetFromCache(nameOrHash, type, width, height, k => { texture = k; });
                    while (enumerator.MoveNext())
                    {
                        yield return null;
                    }
                }

                if (texture != null)
                {
                    try
                    {
                        sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 96.0f);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }

            if (sprite == null)
            {
                yield break;
            }
            if (onCompleted != null)
            {
                onCompleted(sprite);
            }
        }

        private bool HashIsUrl(string nameOrHash)
        {
            return nameOrHash.ToLowerInvariant().StartsWith("http");
        }

        /// <summary>
        /// Overload that passes false for forceCdn.
        /// </summary>
        public IEnumerator GetSprite(string nameOrHash, PictureTypeEnum type, int width, int height, Action<Sprite> onCompleted, bool showLoadingBar = false)
        {
            return GetSprite(nameOrHash, type, width, height, false, onCompleted, showLoadingBar);
        }

        /// <summary>
        /// Logo, DownloadedPicture and Splash pictures share one folder per type across all themes.
        /// Every other type is kept per theme package, in a folder named '{package}-{type}'. The
        /// file must exist and be larger than ValCompression bytes, so an 80-byte file counts as
        /// not cached.
        /// </summary>
        public bool IsPictureInCache(string hash, PictureTypeEnum type, int width, int height)
        {
            string folder = null;
            switch (type)
            {
                case PictureTypeEnum.Logo:
                case PictureTypeEnum.DownloadedPicture:
                case PictureTypeEnum.Splash:
                    folder = BusinessPath.GetContextualPath(type.ToString());
                    break;
                default:
                    folder = BusinessPath.GetContextualPath(string.Format("{0}-{1}", ThemeSettings.AssetsPackageName, type.ToString()));
                    break;
            }

            var contextualCachedFileName = string.Format(
                        "{0}_{1}x{2}.jpg", hash, width, height);

            if (File.Exists(Path.Combine(folder, contextualCachedFileName)))
            {
                var fileInfo = new FileInfo(Path.Combine(folder, contextualCachedFileName));
                return fileInfo.Length > ZappitiBusiness.ValCompression;
            }

            return false;
        }

        /// <summary>
        /// Reads the cached file's bytes through ThreadedMethod, yielding until it ends, then
        /// decodes them into a texture inside the coroutine. The callback is skipped on a cache
        /// miss, a failed read or a rejected texture.
        /// </summary>
        private IEnumerator GetFromCache(string hash, PictureTypeEnum type, int width, int height, Action<Texture2D> onTexture)
        {
            string folder = null;
            switch (type)
            {
                case PictureTypeEnum.Logo:
                case PictureTypeEnum.DownloadedPicture:
                case PictureTypeEnum.Splash:
                    folder = BusinessPath.GetContextualPath(type.ToString());
                    break;
                default:
                    folder = BusinessPath.GetContextualPath(string.Format("{0}-{1}", ThemeSettings.AssetsPackageName, type.ToString()));
                    break;
            }

            var contextualCachedFileName = string.Format(
                        "{0}_{1}x{2}.jpg", hash, width, height);

            var picturePathInCache = Path.Combine(folder, contextualCachedFileName);

            // IsPictureInCache repeats the folder choice above, so the two switch blocks must stay
            // identical.
            if (IsPictureInCache(hash, type, width, height))
            {
                byte[] bytes = null;

                var readFile = new ThreadedMethod(() => { bytes = File.ReadAllBytes(picturePathInCache); });
                var waitReadOver = readFile.WaitThreadOver();
                while (waitReadOver.MoveNext())
                {
                    yield return null;
                }

                if (onTexture != null && bytes != null)
                {
                    try
                    {
                        // The width and height given here do not last: LoadImage resizes the
                        // texture to the decoded image and, with true, marks it non-readable.
                        var texture = new Texture2D(width, height, TextureFormat.RGB24, false);
                        texture.LoadImage(bytes, true);

                        if ( texture.height != 8 || texture.width != 8) ///This is an error texture unity generates
                        {
                            onTexture(texture);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        /// <summary>
        /// Lists the immediate subfolders of path, skipping names that begin with '.' or '$'. The
        /// hidden test is applied to path itself, so when path is hidden every entry is skipped and
        /// the list is empty. An entry whose check throws is skipped. A failure to list path is
        /// logged and returns null, not a result with an error code.
        /// </summary>
        public FoldersResult GetFoldersFromUnity(string path)
        {
            try
            {
                var foldersNames = new List<string>();
                foreach (var folder in Directory.GetDirectories(path))
                {
                    try
                    {
                        var folderName = Path.GetFileName(folder);

                        if (folderName == null)
                        {
                            continue;
                        }

                        if (folderName.StartsWith(".") || folderName.StartsWith("$") ||
                            PathHelper.IsDirectoryHidden(path))
                        {
                            continue;
                        }

                    }
                    catch (Exception e)
                    {
                        continue;
                    }

                    foldersNames.Add(folder);
                }

                // Each entry carries its name and full path and is marked as reachable directly,
                // without mounting.
                return new FoldersResult
                {
                    ErrorCode = ErrorCode.Success,
                    Folders = foldersNames.Select(k => FolderInfo.Create(Path.GetFileName(k), k, FolderInfoType.NoMount, BrowseStorageMethod.Direct)).ToArray()
                };
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Lists the files of path with the same '.', '$' and hidden-path filters as
        /// GetFoldersFromUnity. With a non-empty extensions array, only files whose lowercased
        /// extension, dot included, is in the array are kept. So '.mkv' matches 'Film.MKV', while
        /// 'mkv' or '.MKV' in the array match nothing.
        /// </summary>
        public FilesResult GetFilesFromUnity(string path, string[] extensions = null)
        {
            try
            {
                var foldersNames = new List<string>();
                var filesWithPath = new List<string>();

                bool isWildCard = extensions!= null &&  extensions.Any();
                foreach (var file in Directory.GetFiles(path))
                {
                    string fileName = null;
                    
                    try
                    {
                        fileName = PathHelper.GetFileName(file);
                        if (fileName == null)
                        {
                            continue;
                        }

                        if (fileName.StartsWith(".") || fileName.StartsWith("$") ||
                            PathHelper.IsDirectoryHidden(path))
                        {
                            continue;
                        }

                    }
                    catch (Exception e)
                    {
                        continue;
                    }
                    if( isWildCard == false || extensions.Contains( Path.GetExtension(fileName).ToLowerInvariant() ) )
                    {
                        // Files and FilesWithPath stay parallel: index i of each refers to the
                        // same file.
                        foldersNames.Add(fileName);
                        filesWithPath.Add(file);
                    }

                }

                return new FilesResult
                {
                    ErrorCode = ErrorCode.Success,
                    Files = foldersNames.ToArray(),
                    FilesWithPath = filesWithPath.ToArray()
                };
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Requests the shared collections for the current auth key and waits at most 3 seconds,
        /// reporting null on a timeout. An HTTP error is only logged, and the callback is not
        /// called. On success, Shared is replaced by the returned array before the callback runs. A
        /// parse failure, including a response without collections, is logged and reported as null.
        /// </summary>
        public IEnumerator GetSharedCollection(Action<GetSharedCollectionsResult> onGetShared)
        {


            string serverUrl = "http://api-west-eu.example/api/1.1/json/APP_ID_PLACEHOLDER/";
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            


            string path = string.Format("{0}GetSharedCollections?authkey={1}",  serverUrl, AuthKey);



            var headers = new Dictionary<string, string> {
                { "Accept", "application/json" },
                { "Content-Type", "application/json" }
            };
            var config = new WWW(path, null, headers);

            while (!config.isDone)
            {
                if (stopwatch.Elapsed.TotalSeconds >= 3)
                {
                    if (onGetShared != null)
                    {
                        onGetShared(null);
                    }
                    yield break;
                }

                yield return null;
            }

            if (!config.isDone)
            {
                yield break;
            }

            if (config.error != null)
            {
                Debug.LogError("IpInfo : " + config.error);
                yield break;
            }

            try
            {

                if (config.text != null)
                {
                    Debug.Log(config.text);
                }
                var result = JsonReader.Deserialize<GetSharedCollectionsResult>(config.text);
                Shared = new SharedCollectionResult[result.SharedCollections.Length];
                Shared = result.SharedCollections;
                if (onGetShared != null)
                {
                    onGetShared(result);
                    yield break;
                }

                
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                if( onGetShared != null )
                {
                    onGetShared(  null );
                }
            }
        }
        /// <summary>
        /// Same request pattern as GetSharedCollection, sent to the IpInfo endpoint. There is no
        /// request and no callback when AuthKey is empty; the callback gets null after 3 seconds,
        /// nothing on an HTTP error, and null when parsing fails. The request object is disposed
        /// when the coroutine ends.
        /// </summary>
        public IEnumerator IpInfo(Action<IpInfoResult> onIpInfo)
        {
            if (AuthKey == Guid.Empty)
            {
                yield break;
            }

            string serverUrl = "http://api-west-eu.example/api/1.1/json/APP_ID_PLACEHOLDER/";
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            string path = string.Format("{0}IpInfo?authkey={1}",  serverUrl, AuthKey);



            var headers = new Dictionary<string, string> {
                { "Accept", "application/json" },
                { "Content-Type", "application/json" }
            };
            using (var config = new WWW(path, null, headers))
            {
                while (!config.isDone)
                {
                    if (stopwatch.Elapsed.TotalSeconds >= 3)
                    {
                        if (onIpInfo != null)
                        {
                            onIpInfo(null);
                        }
                        yield break;
                    }

                    yield return null;
                }

                if (!config.isDone)
                {
                    yield break;
                }

                if (config.error != null)
                {
                    Debug.LogError("IpInfo : " + config.error);
                    yield break;
                }

                try
                {

                    if (config.text != null)
                    {
                        Debug.Log(config.text);
                    }
                    var result = JsonReader.Deserialize<IpInfoResult>(config.text);

                    if (onIpInfo != null)
                    {
                        onIpInfo(result);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    if( onIpInfo != null )
                    {
                        onIpInfo( null );
                    }
                }
            }
        }

        /// <summary>
        /// Downloads text with a 30-second timeout inside a ThreadedMethod action and returns the
        /// wait enumerator, which the caller must iterate. The callback is called from inside that
        /// action, not after the wait, with whatever the helper returned.
        /// </summary>
        public static IEnumerator GetDistanFileContent(string url, Action<string> onGetStringUTF8)
        {
            var distanFileContent = new ThreadedMethod(() =>
            {
                var webRequestHelper = new WebRequestHelper();
                var result = webRequestHelper.GetStringUtf8(url, null, null, 30000);
                if (onGetStringUTF8 != null)
                {
                    onGetStringUTF8(result);
                }
            });
            return distanFileContent.WaitThreadOver();
        }

        /// <summary>
        /// Gives a storage a lasting identifier, kept in an info.dat JSON file inside a dot folder
        /// at its root. The separator is '\' if path contains any backslash and '/' otherwise, so
        /// 'D:\Media' leads to 'D:\Media\&lt;dot folder&gt;\info.dat'. An existing non-empty id is
        /// returned. Otherwise, with createIfNotExist, a new Guid is written and returned,
        /// replacing an unreadable file. Guid.Empty comes back when not creating or when a file
        /// operation throws.
        /// </summary>
        public Guid GetStorageId(string path, bool createIfNotExist)
        {
            try
            {
                string directorySeparator = "/";

                if (path.Contains("\\"))
                {
                    directorySeparator = "\\";
                }

                var foldersPath = path + directorySeparator + ".Zappiti";
                if (!Directory.Exists(foldersPath))
                {
                    Directory.CreateDirectory(foldersPath);
                }

                var zappitiInfoFilePath = foldersPath + directorySeparator + "info.dat";
                if (File.Exists(zappitiInfoFilePath))
                {
                    try
                    {
                        var s = File.ReadAllText(zappitiInfoFilePath);
                        var zappitiInfo = JsonReader.Deserialize<RenvetecInfo>(s);
                        if (zappitiInfo.StorageId != Guid.Empty)
                        {
                            return zappitiInfo.StorageId;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }

                if (createIfNotExist)
                {
                    var zappitiInfo = new RenvetecInfo { StorageId = Guid.NewGuid() };
                    var jsonString = JsonWriter.Serialize(zappitiInfo);
                    File.WriteAllText(zappitiInfoFilePath, jsonString);
                    return zappitiInfo.StorageId;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Loaded once under Lock from ConfigurationPath. A missing, unreadable or
        /// null-deserializing file yields defaults: the loopback address, BroadcastPort, a fresh
        /// DeviceId and the new-home-menu tooltip sequence marked done. Defaults are not written to
        /// disk here, so each run makes a new DeviceId until SaveConfiguration stores one.
        /// </summary>
        public Configuration Configuration
        {
            get
            {
                lock (Lock)
                {
                    if (_configuration != null)
                    {
                        return _configuration;
                    }


                    try
                    {
                        if (File.Exists(BusinessPath.ConfigurationPath))
                        {
                            var json = File.ReadAllText(BusinessPath.ConfigurationPath);
                            _configuration = JsonReader.Deserialize<Configuration>(json);
                        }
                    }
                    catch (Exception e)
                    {

                        Debug.LogException(e);
                    }

                    if (_configuration == null)
                    {
                        _configuration = new Configuration
                        {
                            Ip = "127.0.0.1",
                            Port = BroadcastPort,
                            DeviceId = Guid.NewGuid(),
                            DoneSequences = new Dictionary<string, bool>()
                            {
                                {TooltipSequences.NewHomeMenu.ToString(), true},
                            }
                        };

                    }
                    return _configuration;
                }
            }
        }

        /// <summary>
        /// Offline mode counts as complete whatever the other fields hold. Otherwise the email,
        /// auth key, server address and last collection must all be non-empty.
        /// </summary>
        public bool IsConfigurationCompleted()
        {
            if (Configuration.IsOffline)
                return true;

            if (Configuration == null || string.IsNullOrEmpty(Configuration.Email) || string.IsNullOrEmpty(Configuration.AuthKey) || string.IsNullOrEmpty(Configuration.Ip) || string.IsNullOrEmpty(Configuration.LastCollectionUsed))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads configuration.dat from another folder without touching the cached Configuration.
        /// Returns null when the file is missing or cannot be read or parsed.
        /// </summary>
        public static Configuration GetConfigurationAtPath(string path)
        {
            try
            {
                var configurationFilePath = Path.Combine(path, "configuration.dat");

                if (File.Exists(configurationFilePath))
                {
                    var json = File.ReadAllText(configurationFilePath);
                    return JsonReader.Deserialize<Configuration>(json);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
            return null;
        }

        public bool IsAdminUser
        {
            get { return CurrentBehaviour == RenvetecBehaviourModeEnum.Administrator; }
        }

        public bool IsFullThemeEditor
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Two folders conflict only when their StorageId values are equal. With a non-empty
        /// StorageId, any second folder on that storage conflicts, whatever its path. With
        /// Guid.Empty, the paths are compared after a trailing backslash is added. 'C:\Movies' and
        /// 'C:\Movies\Kids' conflict because one is a prefix of the other, while 'C:\Movies2' and
        /// 'C:\Movies' do not, thanks to the added backslash. The comparison is case-sensitive, and
        /// an empty source path never conflicts.
        /// </summary>
        public static bool CheckIfFolderConflictsWithOthers(Folder folderSource, Folder[] folders)
        {
            if (string.IsNullOrEmpty(folderSource.Path))
            {
                return false;
            }

            var path = folderSource.Path;
            if (!path.EndsWith("\\"))
            {
                path = path + "\\";
            }

            foreach (var f in folders)
            {
                var path2 = f.Path;
                if (!path2.EndsWith("\\"))
                {
                    path2 = path2 + "\\";
                }

                if (folderSource.StorageId == f.StorageId)
                {
                    if (folderSource.StorageId != Guid.Empty)
                    {
                        return true;
                    }

                    if (path2 == path || path2.StartsWith(path) || path.StartsWith(path2))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compares every folder against all the others, so the cost grows with the square of the
        /// count. The first conflict found returns true.
        /// </summary>
        public static bool CheckIfFoldersConflictWithThemselves(Folder[] folders)
        {
            foreach (var folder in folders)
            {
                var otherFolders = folders.Where(item => item != folder).ToArray();
                    
                if (CheckIfFolderConflictsWithOthers(folder, otherFolders))
                {
                    return true;
                }


            }

            return false;
        }

        /// <summary>
        /// Writes the cached configuration object as JSON. Failures are only logged, so callers
        /// cannot tell whether the file was written.
        /// </summary>
        public void SaveConfiguration()
        {
            try
            {
                var json = JsonWriter.Serialize(_configuration);
                File.WriteAllText(BusinessPath.ConfigurationPath, json);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Serializes ThemeSettings to '{variation}_{package}.json' in ThemesPath inside a
        /// ThreadedMethod action, then saves the configuration only if the write succeeded. The
        /// callback receives that success flag.
        /// </summary>
        public IEnumerator SaveCurrentThemeSettingsToJson(string variationName, Action<bool> isSaved)
        {
            var isSuccessful = true;
            var saveToJson = new ThreadedMethod(() =>
            {
                var themesPath = Path.Combine(BusinessPath.ThemesPath, string.Format("{0}_{1}.json", variationName, ThemeSettings.AssetsPackageName));
                try
                {
                    var json = JsonWriter.Serialize(ThemeSettings);
                    File.WriteAllText(themesPath, json);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    isSuccessful = false;
                }
                // Runs even when the write failed, so the in-memory ThemeVariation can differ from
                // the saved configuration until the next SaveConfiguration.
                Instance.Configuration.ThemeVariation = variationName; 
            });
            var waitThreadOver = saveToJson.WaitThreadOver();
            while (waitThreadOver.MoveNext())
            {
                yield return null;
            }

            if (isSuccessful)
            {
                SaveConfiguration();
            }

            if (isSaved != null)
                isSaved(isSuccessful);
        }

        /// <summary>
        /// Administrators get every file in ThemesPath. Other users get only the
        /// '{theme}_custom.json' file for the current theme, and only if it exists.
        /// </summary>
        private string[] GetCustomThemesFromCache()
        {
            if (IsAdminUser)
            {
                return Directory.GetFiles(BusinessPath.ThemesPath);
            }

            var customThemeFile = Path.Combine(BusinessPath.ThemesPath,
                string.Format("{0}_custom.json", ZappitiBusiness.Instance.Settings.Theme));

            if (File.Exists(customThemeFile))
            {
                return new[] { customThemeFile };
            }
            return new string[] { };
        }

        /// <summary>
        /// Format strings in which {0} is replaced by the current theme name;
        /// GetAvailableThemeVariations filters out the entries containing '2-35'.
        /// </summary>
        public string[] GetAllThemeVariations()
        {
            return new[]
            {
                "{0}_2x6", "{0}_2x8_2-35", "{0}_3x10_2-35", "{0}_3x8", "{0}_4x10", "{0}_Wall", "Scroll_{0}_2x5", "Scroll_{0}_2x6", "Scroll_{0}_3x8", "Scroll_{0}_4x10",
                "Scroll_{0}_Wall",
            };
        }

        /// <summary>
        /// Combines the built-in layouts suited to the current layout type with the custom theme
        /// files. For theme Neo in Page mode the built-ins are Neo_2x6, Neo_3x8, Neo_4x10 and
        /// Neo_Wall. In Scroll mode they are Scroll_Neo_2x5, Scroll_Neo_2x6, Scroll_Neo_3x8,
        /// Scroll_Neo_4x10 and Scroll_Neo_Wall. Any other layout type yields only custom themes.
        /// Unused assets are unloaded before returning.
        /// </summary>
        public string[] GetAvailableThemeVariations()
        {
            var variatons = new List<string>();
            // List of layouts.
            foreach (var layout in GetAllThemeVariations())
            {
                var name = string.Format(layout, Settings.Theme);

                if (!name.Contains("2-35"))
                {
                    // Only add layouts suited for the current mode (Scrolling or page).
                    if (NeoOptionsView.LayoutType == "Scroll" && name.StartsWith("Scroll"))
                    {
                        variatons.Add(name);
                        continue;
                    }
                    if (NeoOptionsView.LayoutType == "Page" && !name.StartsWith("Scroll"))
                    {
                        variatons.Add(name);
                        continue;
                    }
                }

            }

            // Custom themes.
            foreach (var name in GetCustomThemesFromCache())
            {
                // Custom entries are file names without their extension, such as 'Neo_custom'.
                variatons.Add(Path.GetFileNameWithoutExtension(name));
            }

            RootController.Instance.UnloadUnusedAssets();
            return variatons.ToArray();
        }

        /// <summary>
        /// Returns the first available variation, or null when there is none.
        /// </summary>
        public string GetDefaultThemeVariation()
        {
            var variations = GetAvailableThemeVariations();

            foreach (var v in variations)
            {
                return v;
            }

            return variations.FirstOrDefault();
        }

        /// <summary>
        /// Builds the settings synchronously and reports them in the same frame. Nothing is
        /// reported for a null callback or an empty name.
        /// </summary>
        public IEnumerator LoadThemeSettingsResources(string variationName, Action<ThemeSettings> onResult)
        {
            if (onResult == null || String.IsNullOrEmpty(variationName))
                yield break;

            ThemeSettings themeSettings = null;
            themeSettings = ThemeSettingsLoader.BuildThemeSettings(variationName);
            if (onResult != null) onResult(themeSettings);
            yield break;
        }
        

        public IEnumerator LaunchApp(string packageName, Action<bool> onSuccessResult)
        {
            yield break;
        }


        /// <summary>
        /// Returns the raw JSON text of '{themeName}.json' in ThemesPath, or null when the file is
        /// missing or cannot be read.
        /// </summary>
        private string LoadThemeSettingsFromJson(string themeName)
        {
            var fileName = Path.Combine(BusinessPath.ThemesPath, string.Format("{0}.json", themeName));
            try
            {
                if (File.Exists(fileName))
                {
                    return File.ReadAllText(fileName);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        /// <summary>
        /// Walks contextualFolderPath breadth-first and records new media in hashToNewMedia, keyed
        /// by content hash and counted in newMediaCount. A subfolder that holds a VIDEO_TS or BDMV
        /// folder is taken as one disc media and not descended into; everywhere else, video files
        /// are taken one by one. Paths already in the database dictionaries are recorded as their
        /// stored key mapped to null, without being hashed. isempty ends false once any subfolder
        /// or file is seen.
        /// </summary>
        public void ScanOptimized(Dictionary<string, NewMedia> hashToNewMedia, Dictionary<string, string> moviePaths, Dictionary<string,string> customPaths, Dictionary<string, string> tvShowPaths, Folder folderToScan, string contextualFolderPath, string prefix, ClientTask task, out bool isempty, ref int newMediaCount, List<MediaScas> mediaScasErrors, bool isWantingToScanMediaScasError, out List<MediaScas> mediaScasErrorsToDelete)
        {
            Debug.Log("Start scan optimized");
            isempty = true;
            // Starts as a copy of all known errors. When isWantingToScanMediaScasError is false,
            // each error met again during the scan is removed, so the list that remains refers to
            // media that were not found.
            mediaScasErrorsToDelete = new List<MediaScas>(mediaScasErrors);
            var queue = new Queue<string>();
            string nasPath = null;
            queue.Enqueue(contextualFolderPath);
            while (queue.Count > 0)
            {
                var folder = queue.Dequeue();
                try
                {
                    // Exclude directories starting with a dot.
                    if (PathHelper.GetFileName(folder).StartsWith(".") || PathHelper.IsDirectoryHidden(folder))
                    {
                        // Hidden folders are skipped too. When the root itself is skipped, the
                        // scan ends with isempty still true.
                        continue;
                    }


                    var directories = Directory.GetDirectories(folder);
                    if (directories.Length > 0)
                    {
                        isempty = false;
                    }
                    // The root is never treated as a disc folder, even if it holds VIDEO_TS or
                    // BDMV directly.
                    if (folder != contextualFolderPath && directories.Any(IsStructure))
                    {
                        // Converts the local path to its database form. The local root is replaced
                        // by prefix at every occurrence, not only at the start; then '/' becomes
                        // '\' and the text is Unicode-normalized. With root /mnt/share and prefix
                        // N:, /mnt/share/Films/Alien becomes N:\Films\Alien.
                        nasPath = folder.Replace(contextualFolderPath, prefix).Replace("/", "\\");
                        nasPath = nasPath.Normalize();

                        // AlreadyInDatabase needs an exact string match, so this conversion must
                        // produce the same form as the stored keys.
                        string pathKey = AlreadyInDatabase(folderToScan, nasPath, moviePaths, customPaths, tvShowPaths);

                        if (!string.IsNullOrEmpty(pathKey))
                        {
                            // A known media is recorded under its stored key with a null value,
                            // and the continue skips this folder's files and subfolders.
                            hashToNewMedia[pathKey] = null;
                            continue;
                        }

                        // The hash is read back from the shared getHash object's Result right
                        // after ComputeHash runs on the folder.
                        ZappitiController.Instance.getHash.ComputeHash(folder);
                        string computedHash = ZappitiController.Instance.getHash.Result;

                        if (!isWantingToScanMediaScasError)
                        {
                            // Unless errors are being rescanned, media whose hash matches a
                            // recorded error are skipped. The matching error is taken off the
                            // delete list, and so kept, when the last segment of its stored path
                            // equals this name, with '\', '<' and '>' read as separators.
                            var knownMediaScasError = mediaScasErrors.Where(k => k.Hash == computedHash).FirstOrDefault();

                            if( knownMediaScasError != null )
                            {
                                mediaScasErrorsToDelete.RemoveAll(k => k.Hash == knownMediaScasError.Hash && string.Equals(Path.GetFileName(k.Path.Replace('\\', '/').Replace('<', '/').Replace('>', '/')), Path.GetFileName(folder)));
                                continue;
                            }
                        }

                        // The first path seen for a hash wins; identical content found elsewhere
                        // is neither added nor counted again.
                        if (!hashToNewMedia.ContainsKey(computedHash))
                        {
                            hashToNewMedia[computedHash] = new NewMedia
                                {
                                    Path = nasPath,
                                    Type = GetMediaType(folderToScan.Type),
                                    Hash = computedHash,
                                };
                            newMediaCount++;
                        }
                        continue;
                    }
                    else
                    {
                        // Folders that are not disc folders queue their subfolders and then fall
                        // through to scan their own files.
                        foreach (var directory in directories)
                        {
                            queue.Enqueue(directory);
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }

                // This is a separate try, so a failure to list subfolders still lets this folder's
                // files be scanned.
                try
                {
                    var files = Directory.GetFiles(folder);

                    if (files.Length > 0)
                        isempty = false;

                    for (var i = 0; i < files.Length; i++)
                    {
                        // The progress text shows the current file and the running count for every
                        // file, video or not.
                        task.TaskItemModel.Info = string.Format(LocalizationComponent.TranslateText("ScanTask.ScanFolder"), files[i], newMediaCount);
                        var extension = Path.GetExtension(files[i]);
                        // Only files whose names do not start with '.' and whose lowercased
                        // extension, dot included, is in ScanConst.VideoExtension are considered.
                        if (!string.IsNullOrEmpty(extension) && !PathHelper.GetFileName(files[i]).StartsWith(".") && ScanConst.VideoExtension.Contains(extension.ToLowerInvariant()))
                        {
                            nasPath = files[i].Replace(contextualFolderPath, prefix).Replace("/", "\\");
                            nasPath = nasPath.Normalize();

                            string pathKey = AlreadyInDatabase(folderToScan, nasPath, moviePaths, customPaths, tvShowPaths);

                            if (!string.IsNullOrEmpty(pathKey))
                            {
                                // Unlike the folder branch, an already-present key decrements the
                                // counter before the entry is set to null.
                                if (hashToNewMedia.ContainsKey(pathKey))
                                {
                                    newMediaCount--;
                                }
                                hashToNewMedia[pathKey] = null;
                                continue;
                            }

                            ZappitiController.Instance.getHash.ComputeHash(files[i]);
                            string computedHash = ZappitiController.Instance.getHash.Result;

                            if( !isWantingToScanMediaScasError )
                            {
                                var knownMediaScasError = mediaScasErrors.Where(k => k.Hash == computedHash).FirstOrDefault();

                                if( knownMediaScasError != null )
                                {
                                    mediaScasErrorsToDelete.RemoveAll(k => k.Hash == knownMediaScasError.Hash && string.Equals(Path.GetFileName(k.Path.Replace('\\', '/').Replace('<', '/').Replace('>', '/')), Path.GetFileName(files[i])));
                                    continue;
                                }
                            }
                            
                            if (!hashToNewMedia.ContainsKey(computedHash))
                            {
                                // Files record their size in bytes; disc folders do not.
                                hashToNewMedia[computedHash] = new NewMedia
                                {
                                    Path = nasPath,
                                    Hash = computedHash,
                                    Size = new FileInfo(files[i]).Length,
                                    Type = GetMediaType(folderToScan.Type)
                                };
                                newMediaCount++;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>
        /// Returns the stored value for an exact path match. Movies and Video look in moviePaths
        /// and then customPaths, and TvShows looks in tvShowPaths; other folder types always give
        /// null.
        /// </summary>
        private string AlreadyInDatabase(Folder folderToScan, string databasePath, Dictionary<string, string> moviePaths, Dictionary<string,string> customPaths, Dictionary<string, string> tvShowPaths)
        {
            switch (folderToScan.Type) {
                case FolderType.Movies:
                case FolderType.Video:
                    if (moviePaths.ContainsKey(databasePath)) {
                        return moviePaths[databasePath];
                    } else if (customPaths.ContainsKey(databasePath)) {
                        return customPaths[databasePath];
                    } 
                    break;
                case FolderType.TvShows:
                    if (tvShowPaths.ContainsKey(databasePath)) {
                        return tvShowPaths[databasePath];
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// Deletes every file in the downloaded-picture folder inside a ThreadedMethod action and
        /// yields until it ends. A failure is logged and, when an application is current, shown as
        /// a notification.
        /// </summary>
        public IEnumerator ClearDownloadCacheCoroutine()
        {
            Action unthreaded = () =>
            {
                try
                {
                    BusinessPath.DeleteAllFilesInsideFolder(BusinessPath.DownloadedPicturePath);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    if (RootController.Instance.CurrentApplication != null)
                        NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.CacheNotCleared"),
                            NotificationType.Error);
                }
            };

            var deleteDownloadCacheFiles = new ThreadedMethod(unthreaded);
            var waitOver = deleteDownloadCacheFiles.WaitThreadOver();
            while (waitOver.MoveNext())
            {
                yield return null;
            }
        }

        /// <summary>
        /// Any other folder type throws. Inside ScanOptimized the handlers catch and log this,
        /// which ends the current directory or file step for that folder.
        /// </summary>
        private MediaType GetMediaType(FolderType folderType)
        {
            switch (folderType)
            {
                case FolderType.Movies:
                    return MediaType.Movie;
                case FolderType.Video:
                    return MediaType.Custom;
                case FolderType.TvShows:
                    return MediaType.TVEpisode;
                default:
                    throw new ArgumentOutOfRangeException("folderType");
            }
        }

        /// <summary>
        /// Compares the last path segment without its extension, uppercased, so 'bdmv' and even
        /// 'VIDEO_TS.old' both count.
        /// </summary>
        public bool IsStructure(string folder)
        {
            var folderName = (Path.GetFileNameWithoutExtension(folder) ?? string.Empty).ToUpper();

            return folderName == "VIDEO_TS" || folderName == "BDMV";
        }

        /// <summary>
        /// Looks for the disc folders as children of folder. VIDEO_TS is checked first, so a folder
        /// holding both is reported as DVD.
        /// </summary>
        public StructureType GetStructureType(string folder)
        {
            if (Directory.Exists(Path.Combine(folder, "VIDEO_TS")))
            {
                return StructureType.DVD;
            }
            if (Directory.Exists(Path.Combine(folder, "BDMV")))
            {
                return StructureType.BDMV;
            }

            return StructureType.None;
        }

        private bool _isParentalControlActive;

        public bool IsParentalControlActive
        {
            get { return _isParentalControlActive; }
        }

        /// <summary>
        /// True once a non-empty code is stored in Settings, whether or not control is currently
        /// active.
        /// </summary>
        public bool IsParentalControlConfigured
        {
            get { return !string.IsNullOrEmpty(Settings.ParentalControlCode); }
        }

        #region Tradeshow

        public bool UseTradeshowScreenSaver { get; set; }

        #endregion

        #region Video

        public PlayType PlayType
        {
            get { return PlayType.Natif; }
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Value of the 'source' argument from the parsed launch URLs, or null when absent. Keys
        /// are lowercased when parsed, so 'Source=' also matches.
        /// </summary>
        public string LaunchSource
        {
            get
            {
                if (LaunchArguments.ContainsKey("source"))
                {
                    return LaunchArguments["source"];
                }
                return null;
            }
        }

        /// <summary>
        /// Returns false when offline, in read-only or integrator mode, or while parental control
        /// is active; returns true otherwise.
        /// </summary>
        public bool CategoriesRestriction()
        {
            if (Configuration.IsOffline || CurrentBehaviour == RenvetecBehaviourModeEnum.ReadOnly || CurrentBehaviour == RenvetecBehaviourModeEnum.Integrator || IsParentalControlActive)
                return false;

            return true;
        }

        // Media
        public IEnumerator GetHash(string pathMedia, Action<string> onResult)
        {
            // A directory path is first resolved to a file inside its disc structure, and the hash
            // is computed on that file. The callback gets whatever the hash helper reported, which
            // can be null.
            if (Directory.Exists(pathMedia))
            {
                pathMedia = AbstractPathHelper.GetFilepathInStructureIso(pathMedia);
            }

            string result = null;

            var enumerator = HashHelper.ComputeHash(pathMedia, s => { result = s; });
            while (enumerator.MoveNext())
            {
                yield return null;
            }
      
            if (onResult != null)
                onResult(result);
        }

        /// <summary>
        /// Turns a stored database path into a local mounted path and then hashes it. When no
        /// mounted path results, the coroutine ends without calling the callback. The using block
        /// spans the yields, so the MountResult is disposed only when the coroutine finishes.
        /// </summary>
        public IEnumerator GetHashFromDatabasePath(string databasePathMedia, Action<string> onResult)
        {
            using (var mountResult = new MountResult())
            {
                var pathHelper = PathHelperFactory.Create();
                var enumerator = pathHelper.GetContextualMediaPathCoroutine(databasePathMedia, false, cmp =>
                {
                    mountResult.CopyFrom(cmp);
                });
                while (enumerator.MoveNext())
                {
                    yield return null;
                }

               if (mountResult.MountedPath == null)
                    yield break;

                string result = null;
                enumerator = GetHash(mountResult.MountedPath, s => { result = s; });
                while (enumerator.MoveNext())
                {
                    yield return null;
                }

                if (onResult != null)
                {
                    onResult(result);
                }

            }
        }

        #endregion

        #region Update

        /// <summary>
        /// Opens the download page through the shell: the French page when the last culture was
        /// fr-FR, the general one otherwise. The URL is wrapped in double quotes for the process
        /// start, and any failure is only logged.
        /// </summary>
        public void GotoZMCGeneralPage()
        {
            var url = ZappitiBusiness.Instance.Configuration.LastCultureUsed == "fr-FR" ? "http://vendor.example/FR/media_center_telechargement.html" : "http://vendor.example/download.html";

            try
            {
                var p = new Process()
                {
                    StartInfo = new ProcessStartInfo('\"' + url + '\"')
                };

                p.Start();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// Opens a fixed download page the same way; failures are only logged.
        /// </summary>
        public void GetLastServer()
        {
            var url = "http://vendor.example/download-media-player-series-4k-select2.html";

            try
            {
                var p = new Process
                {
                    StartInfo = new ProcessStartInfo('\"' + url + '\"')
                };
                p.Start();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// Stores the server reported by IpInfo and saves. For a cloud runtime the address comes
        /// from CloudServerUrl rather than the reported Ip; the port, runtime type and name are
        /// always copied. A null server changes nothing.
        /// </summary>
        public void SaveServerInConfiguration(IpInfoResult server)
        {
            if (server == null)
            {
                return;
            }

            if (server.ServerRuntimeType == ServerRuntimeType.Cloud)
            {
                Configuration.Ip = CloudServerUrl;
            }
            else
            {
                Configuration.Ip = server.Ip;
            }

            Configuration.Port = server.Port;
            Configuration.ServerRuntimeType = server.ServerRuntimeType;
            Configuration.ServerName = server.Name;

            SaveConfiguration();
        }

        /// <summary>
        /// Changes and saves the configured mode. While a session override is set, CurrentBehaviour
        /// keeps returning the override.
        /// </summary>
        public void ChangeCurrentMode(RenvetecBehaviourModeEnum newBehaviourMode)
        {
            Configuration.ZappitiBehaviourMode = newBehaviourMode;
            NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("Messages.ModeUpdated"), newBehaviourMode), NotificationType.Information);
            SaveConfiguration();
        }

        /// <summary>
        /// Opens this product's changelog on the cloud host over plain HTTP. It may block while
        /// CloudServerUrl resolves the version.
        /// </summary>
        public static void ShowChangelog()
        {
            var serverAddress = CloudServerUrl;
            var url = serverAddress + "/Changelog/" + Application.productName;

            Process.Start(string.Format("http://{0}", url));
        }

        public void IgnoreVersion(VersionInfo version)
        {
            Configuration.IgnoreVersion = version.Version;
            SaveConfiguration();
        }

        #endregion

        /// <summary>
        /// Deserializes the licence only after LicenceHelper.Verify returns Verified. Null input,
        /// any other verify result or an exception gives null.
        /// </summary>
        private static DeviceLicenceFile TryLoadSecurityFile(string xmlFile)
        {
            try
            {
                if (xmlFile == null || LicenceHelper.Verify(xmlFile) != VerifyResult.Verified)
                {
                    return null;
                }

                return XmlHelper.DeserializeDeviceLicenceFile(xmlFile);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Produces an id only when running in the editor; anywhere else, and on any exception, the
        /// result is null. The id is the MAC address of the network interface used to reach a
        /// public host, written as colon-separated uppercase hex pairs (bytes 00 1A 2B give
        /// '00:1A:2B') and then encrypted with CryptoHelper.
        /// </summary>
        public static string GetDeviceId()
        {
            try
            {
                string result = null;

                if (ApplicationHelper.IsRunningInEditor)
                {
                    var physicalAddress = GetCurrentMAC("www.google.com");
                    result = string.Join(":", physicalAddress.GetAddressBytes().Select(z => z.ToString("X2")).ToArray());
                    result = CryptoHelper.Encrypt(result, "DEVICE_ID_KEY_PLACEHOLDER");
                }
                return result;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// True while the category placer exists or the showcase menu is moving a module.
        /// </summary>
        public bool IsEditModeRunning()
        {
            if (CategoryPlacerTouchComponent.Instance != null || (ShowcaseMenuComponent.Instance != null && ShowcaseMenuComponent.Instance.MovingModuleMode()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Connects over TCP to the host's first address on port 80 so the operating system chooses
        /// the outgoing interface. It then takes the local address of that socket and returns the
        /// physical address of the interface that owns it, or null when none matches. DNS and
        /// connection failures are thrown to the caller.
        /// </summary>
        private static PhysicalAddress GetCurrentMAC(string allowedURL)
        {
            var client = new TcpClient();
            client.Client.Connect(new IPEndPoint(Dns.GetHostAddresses(allowedURL)[0], 80));
            // Connect blocks until it is connected or throws, so this wait normally does not loop.
            while (!client.Connected)
            {
                Thread.Sleep(500);
            }

            var ipInformation = ((IPEndPoint)client.Client.LocalEndPoint).Address;

            client.Client.Disconnect(false);
            var networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            client.Close();

            if (networkInterfaces.Length > 0)
            {
                foreach (var networkInterface in networkInterfaces)
                {
                    var unicastIpAddressInformationCollection = networkInterface.GetIPProperties().UnicastAddresses;
                    if (unicastIpAddressInformationCollection != null && unicastIpAddressInformationCollection.Count > 0)
                    {
                        for (var i = 0; i < unicastIpAddressInformationCollection.Count; i++)
                        {
                            if ((unicastIpAddressInformationCollection[i].Address).Equals(ipInformation))
                            {
                                return networkInterface.GetPhysicalAddress();
                            }
                        }
                    }
                }
            }
            return null;
        }

        #region Parental control

        /// <summary>
        /// Stores the code in Settings and saves the settings through the controller. An empty code
        /// leaves parental control unconfigured.
        /// </summary>
        public void SetParentalCode(string code)
        {
            Settings.ParentalControlCode = code;
            ZappitiController.Instance.SaveSettings(false);
        }

        /// <summary>
        /// Enabling forces a read-only session override. Disabling drops the override unless
        /// offline, where read-only stays. Notifications appear only when the state actually
        /// changes, and an active showcase is reloaded to reflect the new mode.
        /// </summary>
        public void ActiveParentalControl(bool isActive)
        {
            if (isActive)
            {
                CurrentBehaviour = RenvetecBehaviourModeEnum.ReadOnly;
                if (!_isParentalControlActive)
                    NotifierHelper.Show("ParentalControl.ParentalControlEnabled", NotificationType.Information);
            }
            else
            {
                if (!Configuration.IsOffline)
                {
                    ResetBehaviour();
                }
                if (_isParentalControlActive)
                    NotifierHelper.Show("ParentalControl.ParentalControlDisabled", NotificationType.Information);
            }

            _isParentalControlActive = isActive;

            if (ShowcaseMenuComponent.IsShowcaseActive())
            {
                ShowcaseMenuComponent.Instance.Reload();
            }
        }

        private const string MasterCode = "MASTER_CODE_PLACEHOLDER";

        /// <summary>
        /// Accepts either the configured code or MasterCode; a null input throws.
        /// </summary>
        public bool CheckParentalCode(string codeToTest)
        {
            if (codeToTest.Equals(Settings.ParentalControlCode))
            {
                return true;
            }

            if (codeToTest.Equals(MasterCode))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Cache
        /// <summary>
        /// Does nothing when the tool file already exists. Otherwise it creates the tools folder if
        /// needed and downloads url, reporting the name and a progress value from 0 to 1 each
        /// frame. On an error it calls OnError and writes nothing.
        /// </summary>
        private static IEnumerator InstallTool(string name, string url, string path, Action<string, float> OnToolDownloadProgress, Action<string> OnError)
        {
            if( System.IO.File.Exists( path ))
            {
                yield break;
            }

            if (!System.IO.Directory.Exists(BusinessPath.SoundtrackToolsDirectory))
            {
                System.IO.Directory.CreateDirectory(BusinessPath.SoundtrackToolsDirectory);
            }

            var resultTool = new WWW(url);
            while (!resultTool.isDone)
            {
                OnToolDownloadProgress?.Invoke( name, resultTool.progress );
                yield return null;
            }

            if (!string.IsNullOrEmpty(resultTool.error))
            {
                OnError(resultTool.error);
                yield break;
            }

            // The bytes are written only after a complete download, so an interrupted download
            // leaves no file and the next call tries again; the file is then marked executable.
            System.IO.File.WriteAllBytes(path, resultTool.bytes);
            RenvetecSoundtrackHelper.RenvetecSoundtrackHelper.UnixMakeFileExecutable(path);
        }

        /// <summary>
        /// Installs both tools in sequence. The second is attempted even when the first reported an
        /// error, because InstallTool ends normally after OnError.
        /// </summary>
        public static IEnumerator InstallFFMpegTools(Action<string, float> OnToolDownloadProgress, Action<string> OnError)
        {
            string toolPath = BusinessPath.SoundtrackToolsDirectory;

            yield return InstallTool("FFmpeg", BusinessPath.FFmpegToolDownloadUrl, System.IO.Path.Combine(toolPath, BusinessPath.FFmpegToolFileName), OnToolDownloadProgress, OnError);
            yield return InstallTool("FFprobe", BusinessPath.FFprobeToolDownloadUrl, System.IO.Path.Combine(toolPath, BusinessPath.FFprobeToolFileName), OnToolDownloadProgress, OnError);
        }
        #endregion

        #region Tradeshow
        /// <summary>
        /// Toggles the flag in Configuration, which is separate from this class's
        /// UseTradeshowScreenSaver property, then saves and shows the new state.
        /// </summary>
        public void SwitchTradeshowMode()
        {
            Configuration.UseTradeshowScreenSaver = !Configuration.UseTradeshowScreenSaver;
            SaveConfiguration();
            NotifierHelper.Show(string.Format("Tradeshow Mode {0}", Configuration.UseTradeshowScreenSaver ? "Enabled" : "Disabled"), NotificationType.Information);
        }
        #endregion

        #region NAS
        /// <summary>
        /// Keeps the first of each group of folders that SameFolder treats as equal and preserves
        /// their order. The cost grows with the square of the folder count.
        /// </summary>
        public void CleanFolderDuplicates()
        {
            var results = new List<Folder>();
            foreach (var folder in Settings.Folders)
            {
                if (!results.Any(f => SameFolder(f, folder)))
                {
                    results.Add(folder);
                }
            }

            Settings.Folders = results.ToArray();
        }

        // UTILITY
        private bool SameFolder(Folder folder1, Folder folder2)
        {
            // All seven fields must match. Strings are compared ordinally and case-sensitively, so
            // 'C:\A' and 'c:\a' count as different folders.
            if (folder1.StorageId != folder2.StorageId)
            {
                return false;
            }
            if (folder1.Path != folder2.Path)
            {
                return false;
            }

            if (folder1.Host != folder2.Host)
            {
                return false;
            }
            if (folder1.UserName != folder2.UserName)
            {
                return false;
            }
            if (folder1.UserCryptedPassword != folder2.UserCryptedPassword)
            {
                return false;
            }
            if (folder1.Domain != folder2.Domain)
            {
                return false;
            }
            if (folder1.Type != folder2.Type)
            {
                return false;
            }

            return true;
        }
        #endregion
        /// <summary>
        /// Extracts key=value pairs that follow '?' or '&amp;'; the '|' inside the character class
        /// is also accepted as a separator. Keys are lowercased, and values are kept as written,
        /// without URL decoding. A later value replaces an earlier one. For
        /// '...?Source=menu&amp;id=5' the arguments become source=menu and id=5.
        /// </summary>
        public void ParseLaunchUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            
            var pattern = @"[\?|\&]([^=]+)\=([^&]+)";
            foreach (Match match in Regex.Matches(url, pattern))
            {
                if (match.Groups.Count >= 2)
                {
                    var key = match.Groups[1].Value.ToLowerInvariant();
                    
                    if (!LaunchArguments.ContainsKey(key))
                    {
                        LaunchArguments.Add(key, match.Groups[2].Value);
                    }
                    else
                    {
                        LaunchArguments[key] = match.Groups[2].Value;
                    }
                }
            }
        }

        /// <summary>
        /// Parses before raising the event, so listeners already see the new arguments.
        /// </summary>
        public void OnOpenUrl(string url)
        {
            ParseLaunchUrl( url );
            if (OpenUrlTriggered != null)
            {
                OpenUrlTriggered.Invoke();
            }
        }

        /// <summary>
        /// Opens a sign-in page on the cloud host, port 80, through the shell. The email, the auth
        /// key and a return path are each escaped before being added to the query.
        /// </summary>
        public void ShowZappitiNasStats()
        {
            var path = string.Format("http://{0}:{1}/SignIn?email={2}&authkey={3}&returnUrl={4}", CloudServerUrl, 80, Uri.EscapeDataString(Configuration.Email), Uri.EscapeDataString(AuthKey.ToString()), Uri.EscapeDataString("/StatisticNas"));
            new Process { StartInfo = { FileName = path, UseShellExecute = true } }.Start();
        }

        /// <summary>
        /// Update external accounts.
        /// Verify token and update user info. Store user and save configuration.
        /// </summary>
        /// <returns></returns>
        public static IEnumerator VerifyAccounts()
        {
            // Yields the cloud client's coroutine directly. Only a successful result replaces the
            // known users and saves them, so a null or failed result leaves the stored list
            // untouched.
            VerifyAccountListResult verifyAccountListResult = null;
            yield return RenvetecCloudClient.VerifyAccounts(Instance.Configuration.KnowedUsers, result => {
                verifyAccountListResult = result;
            });

            if (verifyAccountListResult == null || verifyAccountListResult.ErrorCode != ErrorCode.Success)
            {
                yield break;
            }
            Instance.Configuration.KnowedUsers = verifyAccountListResult.AccountList;
            Instance.SaveConfiguration();
        }
    }
}
