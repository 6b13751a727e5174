/*
 * Wraps each call to the library server as a request object plus a result callback. Most methods
 * fill a request with the API key, the auth key and the current collection from shared business
 * state, then pass it to the inherited Get helper with the callback and, for slower calls, a
 * timeout in seconds and extra flags. The caller drives the returned IEnumerator, for example as a
 * Unity coroutine. The Api property picks the base address from the configured IP and port, while
 * a few methods build an address from an explicit IP and port instead. GetPicture runs its own
 * loop: it downloads from the CDN and then, if the picture is still not cached, from the server
 * through the picture download manager.
 */
using System;
using System.Collections;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Backstage;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.DeviceHelpers;
using UnityEngine;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Containers;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;
using File = System.IO.File;
using Path = System.IO.Path;
using TaskType = Renvetec.Api.Common.TaskType;

namespace Assets.Scripts.Business
{
    /// <summary>
    /// Build all requests/results couples
    /// </summary>
    internal class ZappitiClient : AbstractZappitiClient
    {

        #region Constructor

        /// <summary>
        /// The constructor is private and every member of the class is static, so callers use the
        /// class without creating instances.
        /// </summary>
        private ZappitiClient()
        {
            
        }

        #endregion

        /// <summary>
        /// Base address for calls to the configured server. It is recomputed from configuration on
        /// every read, so a changed IP or port takes effect on the next request built.
        /// </summary>
        public static string Api {
            get {
                // A null IP or a zero port means no server is configured. The property then
                // returns null, and the request methods pass that null on to Get as the address.
                if (ZappitiBusiness.Configuration.Ip == null ||
                    ZappitiBusiness.Configuration.Port == 0) return null;

                // Port 443 selects the cloud address format and any other port selects the local
                // format. Both formats take the IP first and the port second, so an IP with port
                // 8080 fills the local format with that IP and 8080.
                if (ZappitiBusiness.Configuration.Port == 443)
                    return String.Format(ApiCloudFormat, ZappitiBusiness.Configuration.Ip, ZappitiBusiness.Configuration.Port);
                else
                    return String.Format(ApiLocalFormat, ZappitiBusiness.Configuration.Ip, ZappitiBusiness.Configuration.Port);
            }
        }

        /// <summary>
        /// Login request. Unlike most calls it carries the email and password instead of an auth
        /// key, plus the application version, the device identity and the application name.
        /// </summary>
        public static IEnumerator Auth(string email, string password, Action<AuthResult> onAuth)
        {
            // The device helper supplies the family, type and OS version sent with the login.
            var deviceHelper = DeviceHelperFactory.Create();

            // Offline is the inverse of the current internet state, so a device without internet
            // access sends Offline = true. The trailing arguments are 120 in the timeout slot (the
            // slot SetPicture fills with its timeout) and the flags true, true, false.
            var getter = Get<AuthResult, AuthRequest>(Api,  new AuthRequest
            {
                ApiKey = ApiKey,
                Email = email,
                Password = password,
                Version = UnityVersion.Version,
                DeviceId = ZappitiBusiness.Instance.Configuration.DeviceId,
                DeviceFamily = deviceHelper.DeviceFamily,
                DeviceType = deviceHelper.DeviceType,
                OSVersion = deviceHelper.OsVersion,
                ApplicationName = Application.productName,
                Offline = !ZappitiBusiness.Instance.IsInternetActive
            }, onAuth, 120, true, true, false);
            // The request object, including the device ID and internet state, was filled when this
            // method ran, not when the enumerator is later advanced.
            return getter;
        }

        /// <summary>
        /// Asks for the groups tied to one movie; the movie GUID is sent as Id, together with the
        /// current collection.
        /// </summary>
        public static IEnumerator GetAllGroups(Guid movieGuid, Action<AllGroupResult> onUpdate)
        {
            var getter = Get<AllGroupResult, AllGroupRequest>(Api, new AllGroupRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                    Id = movieGuid
                }, onUpdate);
            return getter;
        }

        /// <summary>
        /// Same shape as GetAllGroups but uses the activated-groups request type; the answer still
        /// comes back as AllGroupResult.
        /// </summary>
        public static IEnumerator GetAllActivatedGroups(Guid movieGuid, Action<AllGroupResult> onUpdate)
        {
            var getter = Get<AllGroupResult, AllActivatedGroupRequest>(Api, new AllActivatedGroupRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                    Id = movieGuid
                }, onUpdate);
            return getter;
        }

        /// <summary>
        /// AddToGroup, RemoveFromGroup, UpdateGroup and CreateGroup all send PutGroupRequest and
        /// differ only in which fields they set. Here Id names an existing group and ItemsToAdd
        /// holds the single media GUID.
        /// </summary>
        public static IEnumerator AddToGroup(Guid groupid, Guid mediaId, Action<PutGroupResult> onUpdate)
        {
            // ItemsToRemove is set to null so only an addition is requested. The GUIDs of the
            // menus active at call time travel with the change.
            var getter = Get<PutGroupResult, PutGroupRequest>(Api, new PutGroupRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Id = groupid,
                ItemsToAdd = new Guid[] { mediaId },
                ItemsToRemove = null,
                CurrentActiveMenusGuids = ZappitiController.Instance.GetActiveMenusGuid()
            }, onUpdate);
            return getter;
        }

        /// <summary>
        /// Mirror image of AddToGroup: the single media GUID goes into ItemsToRemove, and
        /// ItemsToAdd is null.
        /// </summary>
        public static IEnumerator RemoveFromGroup(Guid groupid, Guid mediaId, Action<PutGroupResult> onUpdate)
        {
            var getter = Get<PutGroupResult, PutGroupRequest>(Api, new PutGroupRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Id = groupid,
                ItemsToRemove = new Guid[] { mediaId },
                ItemsToAdd = null,
                CurrentActiveMenusGuids = ZappitiController.Instance.GetActiveMenusGuid()
            }, onUpdate);
            return getter;
        }

        /// <summary>
        /// Renames a group by setting Id and Title. Neither item list is assigned here, so this
        /// request asks for no membership change of its own.
        /// </summary>
        public static IEnumerator UpdateGroup(Guid groupid, string groupname, Action<PutGroupResult> onUpdate)
        {
            var getter = Get<PutGroupResult, PutGroupRequest>(Api, new PutGroupRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Id = groupid,
                Title = groupname,
                CurrentActiveMenusGuids = ZappitiController.Instance.GetActiveMenusGuid()
            }, onUpdate);
            return getter;
        }

        /// <summary>
        /// Creates a group by sending a null Id with the new title and one first member. For
        /// example, Title "Favourites" is sent with ItemsToAdd holding one media GUID.
        /// </summary>
        public static IEnumerator CreateGroup(string groupname, Guid mediaId, Action<PutGroupResult> onUpdate)
        {
            var getter = Get<PutGroupResult, PutGroupRequest>(Api, new PutGroupRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Title = groupname,
                Collection = ZappitiBusiness.Collection,
                Id = null,
                ItemsToAdd = new[] { mediaId },
                ItemsToRemove = null,
                CurrentActiveMenusGuids = ZappitiController.Instance.GetActiveMenusGuid()
            }, onUpdate);
            return getter;
        }

        /// <summary>
        /// Asks for the saga name of one item by its GUID within the current collection.
        /// </summary>
        public static IEnumerator GetSagaName(System.Guid itemId, Action<SagaNameResult> onUpdate)
        {
            var getter = Get<SagaNameResult, SagaNameRequest>(Api, new SagaNameRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                ItemId = itemId
            }, onUpdate);
            return getter;
        }

        /// <summary>
        /// Database check with a 300-second timeout. The configured email and the forceMigration
        /// flag go into the request alongside the usual keys.
        /// </summary>
        public static IEnumerator CheckDatabase(bool forceMigration, Action<CheckDatabaseResult> onCheckDatabase)
        {
            var getter = Get<CheckDatabaseResult, CheckDatabaseRequest>(Api, new CheckDatabaseRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Email = ZappitiBusiness.Configuration.Email,
                ForceMigration = forceMigration
            }, onCheckDatabase, 300);
            return getter;
        }

        /// <summary>
        /// Version check that sends only the configured version channel: no API key, auth key or
        /// collection. It uses 300 in the timeout slot and two false flags.
        /// </summary>
        public static IEnumerator CheckVersion(Action<CheckVersionResult> onCheckVersion)
        {
            var getter = Get<CheckVersionResult, CheckVersionRequest>(Api, new CheckVersionRequest
            {
                Channel = ZappitiBusiness.Instance.Configuration.VersionChannel
            }, onCheckVersion, 300, false, false);
            return getter;
        }

        /// <summary>
        /// Initialises a database under the given alias with a 60-second timeout. The request is
        /// tagged with the configured email and the last culture used.
        /// </summary>
        public static IEnumerator InitDatabase(string alias, Action<InitDatabaseResult> onInited)
        {
            var getter = Get<InitDatabaseResult, InitDatabaseRequest>(Api, new InitDatabaseRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Alias = alias,
                Email = ZappitiBusiness.Configuration.Email,
                Language = ZappitiBusiness.Configuration.LastCultureUsed
            }, onInited, 60);
            return getter;
        }

        /// <summary>
        /// Asks for the current collection in CSV form, allowing 300 seconds.
        /// </summary>
        public static IEnumerator SendCollectionCsv(Action<SendCsvCollectionResult> onResult)
        {
            var getter = Get<SendCsvCollectionResult, SendCsvCollectionRequest>(Api, new SendCsvCollectionRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
            }, onResult, 300);
            return getter;
        }

        /// <summary>
        /// Reads settings for the current collection with a 120-second timeout. Device is a fixed
        /// string rather than the device helper's values used by Auth.
        /// </summary>
        public static IEnumerator GetSettings(Action<SettingsResult> onSettings)
        {
            var getter = Get<SettingsResult, SettingsRequest>(Api, new SettingsRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Device = "ZappitiPlayer"
            }, onSettings, 120);
            return getter;
        }

        /// <summary>
        /// A null collection falls back to the current one, so GetTaskList(null, cb) and
        /// GetTaskList(cb) send identical requests.
        /// </summary>
        public static IEnumerator GetTaskList(string collection, Action<TaskListResult> taskListResult)
        {
            var getter = Get<TaskListResult, TaskListRequest>(Api, new TaskListRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = collection ?? ZappitiBusiness.Collection
            }, taskListResult);
            return getter;
        }

        /// <summary>
        /// Convenience overload that delegates with a null collection, which the main overload
        /// replaces with the current collection.
        /// </summary>
        public static IEnumerator GetTaskList(Action<TaskListResult> taskListResult)
        {
            return GetTaskList(null, taskListResult);
        }

        /// <summary>
        /// Loads a menu by GUID. This is the only GetMenu overload that passes a 120-second
        /// timeout, and it forwards the PutInCacheAll value from business state into the fifth
        /// argument, with true as the sixth.
        /// </summary>
        public static IEnumerator GetMenu(Guid menuId, MenuType type,bool isParentalControlActive, Action<MenuResult> onMenu = null)
        {
            var getter = Get<MenuResult, MenuRequest>(Api, new MenuRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Type = type,
                ById = menuId,
                IsParentalControlActive = isParentalControlActive
            }, onMenu, 120, ZappitiBusiness.PutInCacheAll, true);
            return getter;
        }

        /// <summary>
        /// Loads a menu by name, sending the ToString() text of the MenuName value in ByName. The
        /// parental control flag comes from the argument, not from business state.
        /// </summary>
        public static IEnumerator GetMenu(MenuName menuName, MenuType type, bool isParentalControlActive, Action<MenuResult> onMenu, bool isStreamFilter = false)
        {
            var getter = Get<MenuResult, MenuRequest>(Api, new MenuRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Type = type,
                ByName = menuName.ToString(),
                IsParentalControlActive = isParentalControlActive
            }, onMenu);
            return getter;
        }

        /// <summary>
        /// Loads a menu by the letter name passed through as LetterName. Across the three GetMenu
        /// overloads, each sets exactly one of ById, ByName or LetterName.
        /// </summary>
        public static IEnumerator GetMenu(string letterName, MenuType type, bool isParentalControlActive, Action<MenuResult> onMenu, bool isStreamFilter = false)
        {
            var getter = Get<MenuResult, MenuRequest>(Api, new MenuRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Type = type,
                LetterName = letterName,
                IsParentalControlActive = isParentalControlActive
            }, onMenu);
            return getter;
        }

        /// <summary>
        /// Loads one media record from the configured server, using the current auth key and
        /// collection.
        /// </summary>
        public static IEnumerator GetMedia(Guid mediaId, Action<MediaResult> onMedia)
        {
            var getter = Get<MediaResult, MediaRequest>(Api, new MediaRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Id = mediaId,
                Collection = ZappitiBusiness.Collection
            }, onMedia);
            return getter;
        }

        /// <summary>
        /// Same media request aimed at an explicit server. The IP, port, auth key and collection
        /// all come from the arguments, not business state, so the caller can query a server other
        /// than the configured one.
        /// </summary>
        public static IEnumerator GetMedia(string ip,int port, Guid authKey, string collection, Guid mediaId, Action<MediaResult> onMedia)
        {
            var computedUrl = String.Empty;
            // Port 443 picks the cloud format and any other port the local format, the same rule
            // the Api property uses.
            if (port == 443)
                computedUrl = String.Format(ApiCloudFormat, ip, port);
            else
                computedUrl = String.Format(ApiLocalFormat, ip, port);
            
            // The computed address replaces Api here, so this request is independent of the
            // configured IP and port.
            var getter = Get<MediaResult, MediaRequest>(computedUrl, new MediaRequest
            {
                ApiKey = ApiKey,
                AuthKey = authKey,
                Id = mediaId,
                Collection = collection
            }, onMedia);
            return getter;
        }

        /// <summary>
        /// Sends item data and video data together in one put request.
        /// </summary>
        public static IEnumerator PutItem(PutItem putItem, PutVideo putVideo, Action<PutItemResult> onPutItem)
        {
            var getter = Get<PutItemResult, PutItemRequest>(Api, new PutItemRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                PutItem = putItem,
                PutVideo = putVideo
            }, onPutItem);
            return getter;
        }

        /// <summary>
        /// Registers a file as an empty item. The title comes from
        /// PathHelper.GetFileNameWithoutExtension applied to the path, and the file size, hash and
        /// technical info travel with it.
        /// </summary>
        public static IEnumerator CreateEmptyItem(string path, string hash, ItemType type, TechnicalInfo technicalInfo, long size, Action<CreateEmptyResult> onCreateEmptyItem)
        {
            // The request is assembled before calling Get, so the path, title and active menus are
            // captured at call time.
            var request = new CreateEmptyRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Hash = hash,
                Path = path,
                Title = PathHelper.GetFileNameWithoutExtension(path),
                Type = ItemType.Empty,
                TechnicalInformation = technicalInfo,
                FileSize = size,
                CurrentActiveMenus = ZappitiController.Instance.GetActiveMenusGuid()
            };
            // Sent with a 60-second timeout instead of Get's default.
            var emptyGetter = Get<CreateEmptyResult, CreateEmptyRequest>(Api, request, onCreateEmptyItem, 60);
            return emptyGetter;
        }

        /// <summary>
        /// Asks how many media error entries the current collection holds.
        /// </summary>
        public static IEnumerator CountScasMediaError(Action<CountMediaScasErrorResult> onCounted)
        {
            var request = new CountMediaScasErrorRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection
            };
            var countGetter = Get<CountMediaScasErrorResult, CountMediaScasErrorRequest>(Api, request, onCounted);
            return countGetter;
        }

        /// <summary>
        /// Clears the current collection's media error list; the answer is a plain ErrorCodeResult.
        /// </summary>
        public static IEnumerator ClearMediaScasError(Action<ErrorCodeResult> onClearFinished)
        {
            var request = new ClearMediaScasErrorRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection
            };
            var clearGetter = Get<ErrorCodeResult, ClearMediaScasErrorRequest>(Api, request, onClearFinished);
            return clearGetter;
        }

        /// <summary>
        /// Pages through the media error list. Skip and take are sent unchanged, so a view showing
        /// 20 entries per page would ask for page 3 with skip 40 and take 20.
        /// </summary>
        public static IEnumerator GetScasMediaErrorList(int skip, int take,
            Action<ScasMediaErrorListResult> onScasError)
        {
            var request = new ScasMediaErrorListRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Skip = skip,
                Take = take
            };
            var scasErrorGetter = Get<ScasMediaErrorListResult, ScasMediaErrorListRequest>(Api, request, onScasError);
            return scasErrorGetter;
        }

        /// <summary>
        /// Removes the listed error entries; the list object is placed in the request as passed.
        /// </summary>
        public static IEnumerator RemoveListOfMediaScasError(System.Collections.Generic.List<MediaScas> mediaScas, Action<ErrorCodeResult> onRemoveMediaScasError)
        {
            var request = new RemoveListOfMediaScasErrorRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                MediaScas = mediaScas,
            };
            var scasErrorGetter = Get<ErrorCodeResult, RemoveListOfMediaScasErrorRequest>(Api, request, onRemoveMediaScasError);
            return scasErrorGetter;
        }

        /// <summary>
        /// Asks for the media path of an item, given its GUID and the button type. This request
        /// carries the auth key and collection but no API key.
        /// </summary>
        public static IEnumerator GetPathMedia(Guid id, ButtonType button, Action<PathMediaResult> onPathMedia)
        {
            var getter = Get<PathMediaResult, PathMediaRequest>(Api, new PathMediaRequest
            {
                AuthKey = ZappitiBusiness.AuthKey,
                ButtonType = button,
                Collection = ZappitiBusiness.Collection,
                Id = id
            }, onPathMedia);

            return getter;
        }

        /// <summary>
        /// Looks up a folder by path and asks for it to be created when createIfNotExist is true.
        /// No collection is sent.
        /// </summary>
        public static IEnumerator GetStorageId(string path, bool createIfNotExist, Action<FolderInfoResult> onCompleted)
        {
            var getter = Get<FolderInfoResult, FolderInfoRequest>(Api, new FolderInfoRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Path = path,
                CreateIfNotExist = createIfNotExist
            }, onCompleted);

            return getter;
        }

        /// <summary>
        /// Asks for state from the given From value onward.
        /// </summary>
        public static IEnumerator GetState(long from, Action<StateResult> onState)
        {
            // Uses a 20-second timeout and three false flags, shorter than the 120 or 300 used by
            // heavier calls.
            var getter = Get<StateResult, StateRequest>(Api, new StateRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                From = from
            }, onState, 20, false, false, false);
            return getter;
        }

        /// <summary>
        /// Scraper search by identifier, by title, or both, for one item type. Both strings are
        /// passed through unchanged, so the caller chooses which to fill.
        /// </summary>
        public static IEnumerator ScrapSearch(string byId, string byTitle, ItemType type, Action<ScrapSearchResult> onSearchResult)
        {
            var getter = Get<ScrapSearchResult, ScrapSearchRequest>(Api, new ScrapSearchRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                ById = byId,
                ByTitle = byTitle,
                ItemType = type
            }, onSearchResult);
            return getter;
        }

        /// <summary>
        /// Library search by word and search type.
        /// </summary>
        public static IEnumerator Search(string value, SearchType type, Action<SearchResult> onSearchResult)
        {
            // The parental control state is read from business state when the request is built, so
            // a change made afterwards does not affect this request.
            var getter = Get<SearchResult, SearchRequest>(Api, new SearchRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Word = value,
                Type = type,
                IsParentalControlActive = ZappitiBusiness.IsParentalControlActive
            }, onSearchResult);
            return getter;
        }

        /// <summary>
        /// Re-identifies a video file from the chosen search entity. Path, hash, size, type and the
        /// active menus are sent with a 120-second timeout.
        /// </summary>
        public static IEnumerator RescrapVideo(string path, String hash, SearchEntity entity, long size, ItemType mediaType, Action<RescrapVideoResult> onRescrapResult)
        {
            var getter = Get<RescrapVideoResult, RescrapVideoRequest>(Api, new RescrapVideoRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Hash  = hash,
                Path = path,
                Item = entity,
                Size = size,
                Type = mediaType,
                CurrentActiveMenus = ZappitiController.Instance.GetActiveMenusGuid()
            }, onRescrapResult, 120);
            return getter;
        }

        /// <summary>
        /// Fetches a picture into a local file in up to two stages, CDN then server. It yields null
        /// between download steps so the caller's loop spreads the work over frames.
        /// </summary>
        public static IEnumerator GetPicture(string hash, Business.Pictures.PictureTypeEnum type, int width, int height,
            bool forceCDN = false, bool showLoadingBar = false)
        {
            // Starts from the requested size; only Background pictures are resized.
            var targetPictureSize = new Vector2(width, height);
            // For backgrounds, the size is replaced by the one StageDirectorComponent computes
            // from width and height against the current render texture. That adjusted size drives
            // both the CDN segment and the server download.
            if (type == Business.Pictures.PictureTypeEnum.Background)
                targetPictureSize = StageDirectorComponent.AjustWidthHeightToCurrentRenderTextureSize(width, height);
            // Splash pictures go into a folder named after the type alone. Every other type gets a
            // folder named "<assets package>-<type>", so pictures from different asset packages
            // are stored apart.
            var picturesFolder = type != Business.Pictures.PictureTypeEnum.Splash
                ? BusinessPath.GetContextualPath(string.Format("{0}-{1}", ZappitiBusiness.Instance.ThemeSettings.AssetsPackageName,
                    type.ToString()))
                : BusinessPath.GetContextualPath(type.ToString());

            // The file name uses the requested width and height, not the adjusted size: hash "abc"
            // with 1280 and 720 gives "abc_1280x720.jpg", even when the background size was
            // changed.
            var localFilename = string.Format("{0}_{1}x{2}.jpg", hash, width, height);

            // dest is the single local path that both download stages write to.
            var dest = Path.Combine(picturesFolder, localFilename);

            // The CDN stage runs when business state reports a cloud setup, or when the caller
            // sets forceCDN.
            if (ZappitiBusiness.Instance.IsZappitiCloud || forceCDN)
            {
                // Backgrounds ask for a sized variant with the size truncated to whole pixels: an
                // adjusted 1920.6 by 1080 becomes "pictures/1920x1080_100". Every other type uses
                // its lowercase type name as the segment.
                var zappitiCloudPictureSize = type == Business.Pictures.PictureTypeEnum.Background
					? String.Format("pictures/{0}x{1}_{2}", (int) targetPictureSize.x, 
                        (int)targetPictureSize.y, 100) 
                    : type.ToString().ToLowerInvariant();

                // The download address is the CDN base followed by the segment and then the
                // picture hash.
                var cloudUrlPicture = String.Format("http://cdn.media-pictures.example/{0}/{1}", zappitiCloudPictureSize, hash);

                // The download manager's enumerator is stepped here rather than returned, so both
                // stages run inside this one enumerator.
                var cloudUrlGetter = Business.Pictures.ZappitiPictureDownloadManager.Instance.AskDownloadFromUrl(cloudUrlPicture, dest, showLoadingBar);
                // Each step yields null, which a Unity coroutine treats as waiting one frame
                // before the next MoveNext.
                while (cloudUrlGetter.MoveNext())
                    yield return null;
            }

            // The cache check runs after the CDN stage, whether or not that stage ran. The server
            // is asked only when the picture is still reported as missing.
            if (ZappitiBusiness.Instance.IsPictureInCache(hash, type, width, height) == false)
            {
                // The server stage receives the adjusted size cast to int but writes to the same
                // dest, whose name carries the requested size.
                var serverGetter = Business.Pictures.ZappitiPictureDownloadManager.Instance.AskDownloadFromZappitiServer(hash, (int)targetPictureSize.x, (int)targetPictureSize.y, dest, showLoadingBar);
                while (serverGetter.MoveNext())
                    yield return null;
            }
        }

        /// <summary>
        /// Changes an item's picture, given either a URL or base64 bytes, and can apply it to the
        /// item's children as well.
        /// </summary>
        public static IEnumerator SetPicture(string url, string bytes, Guid id, PictureType pictureType, bool applyToChildren, Action<ChangePictureResult> errorCode)
        {
            // With a URL the request allows 20 seconds.
            var timeOut = 20; //Seconds

            // With a null or empty URL the timeout rises to 300 seconds. So SetPicture(null, data,
            // ...) waits up to 300 seconds, while SetPicture("x", null, ...) waits up to 20.
            if (string.IsNullOrEmpty(url))
            {
                timeOut = 300;
            }

            // The chosen timeout goes into Get's fourth argument; the active menus GUIDs travel
            // with the change.
            var setter = Get<ChangePictureResult, ChangePictureRequest>(Api, new ChangePictureRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                ItemId = id,
                Url = url,
                BytesInBase64 = bytes,
                PictureType = pictureType,
                ApplyToChildren = applyToChildren,
                CurrentActiveMenus = ZappitiController.Instance.GetActiveMenusGuid()
            }, errorCode, timeOut);
            return setter;
        }

        /// <summary>
        /// Asks for one item's picture to be used for a group; the active menus travel with the
        /// request.
        /// </summary>
        public static IEnumerator SetGroupPicture(Guid groupId, Guid itemId, Action<SetGroupPictureResult> errorCode)
        {
            var setter = Get<SetGroupPictureResult, SetGroupPictureRequest>(Api, new SetGroupPictureRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                GroupId = groupId,
                ItemId =itemId,
                CurrentActiveMenus = ZappitiController.Instance.GetActiveMenusGuid()
            }, errorCode);
            return setter;
        }

        /// <summary>
        /// Links a group to an item as its saga; the answer is a plain ErrorCodeResult.
        /// </summary>
        public static IEnumerator SetGroupSaga(Guid groupId, Guid itemId, Action<ErrorCodeResult> errorCode)
        {
            var setter = Get<ErrorCodeResult, SetGroupSagaRequest>(Api, new SetGroupSagaRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                GroupId = groupId,
                ItemId = itemId
            }, errorCode);
            return setter;
        }

        /// <summary>
        /// Asks for picture hashes relative to the given date value, which is sent as RecentDate.
        /// </summary>
        public static IEnumerator GetPicturesHash(long date, Action<PicturesHashResult> onpictureresult)
        {
            var getter = Get<PicturesHashResult, PicturesHashRequest>(Api, new PicturesHashRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                RecentDate = date
            }, onpictureresult);
            return getter;
        }


        /// <summary>
        /// Downloads raw picture bytes instead of a typed result. The callback receives either the
        /// bytes or null, never a partial result object.
        /// </summary>
        public static IEnumerator GetPictureFromZappitiServer(string hash, int width, int height, bool showLoadingBar, Action<byte[]> onPictureReceived)
        {
            // This Get overload takes the endpoint name "Picture" explicitly and hands the lambda
            // the raw response data. The trailing arguments are a 120-second timeout, false, true,
            // and the caller's loading-bar choice.
            var getter = Get<PictureRequest>(Api, "Picture", new PictureRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Hash = hash,
                Width = width,
                Height = height
            }, data =>
            {
                // When no data arrives, the caller is told with null and the lambda stops.
                if (data == null)
                {
                    onPictureReceived(null);
                    return;
                }
                    

                // Replies shorter than 100 bytes are treated as an error code, not an image: a
                // 12-byte reply yields null, while a 40,000-byte reply is passed on.
                if (data.Length < 100) // ZappitiErrorCode - no picture received
                {
                    onPictureReceived(null);
                    return;
                }

                // Only data of 100 bytes or more reaches this line.
                onPictureReceived(data);

            }, 120, false, true, showLoadingBar);
            return getter;
        }

        /// <summary>
        /// Asks for the pictures on the first pages of the menus listed in menuToPreload, in one
        /// request.
        /// </summary>
        public static IEnumerator GetFirstPagesPictures(MenuToPreloadPicturesFrom[] menuToPreload, Action<FirstPagesPicturesResult> getFirstPagesButtonsResult) 
        { 
            var getter = Get<FirstPagesPicturesResult, FirstPagesPicturesRequest>(Api, new FirstPagesPicturesRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                MenuToPreloadPicturesFrom = menuToPreload,
            }, getFirstPagesButtonsResult);

            return getter;
        } 

        #region Scan Library

        /// <summary>
        /// Sends a streaming scan request for the current collection; the answer is a plain
        /// ErrorCodeResult.
        /// </summary>
        public static IEnumerator ScanStreaming(Action<ErrorCodeResult> onScanCompleted)
        {
            var getter = Get<ErrorCodeResult, ScanStreamingRequest>(Api, new ScanStreamingRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
            }, onScanCompleted);
            return getter;
        }

        /// <summary>
        /// Liveness check against an explicit IP and port. It carries only the API key, so it needs
        /// no auth key or collection.
        /// </summary>
        public static IEnumerator IsAlive(string ip, int port, Action<IsAliveResult> onIsAlive)
        {
            // The address follows the same 443 rule as Api and the explicit GetMedia overload.
            var computedUrl = String.Empty;
            if (port == 443)
                computedUrl = String.Format(ApiCloudFormat, ip, port);
            else
                computedUrl = String.Format(ApiLocalFormat, ip, port);

            // The computed address, not Api, is the target, so any host can be checked whatever
            // the configuration says.
            var getter = Get<IsAliveResult, IsAliveRequest>(computedUrl, new IsAliveRequest
            {
                ApiKey = ApiKey
            }, onIsAlive);
            return getter;
        }

        #endregion

        /// <summary>
        /// Deletes an item using the given delete type, with the active menus attached. Unlike the
        /// public methods around it, this one is internal.
        /// </summary>
        internal static IEnumerator Delete(Guid id, DeleteType type, Action<DeleteItemResult> onDeleted)
        {
            var getter = Get<DeleteItemResult, DeleteItemRequest>(Api, new DeleteItemRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Id = id,
                Type = type,
                CurrentActiveMenus = ZappitiController.Instance.GetActiveMenusGuid()
            }, onDeleted);
            return getter;
        }

        /// <summary>
        /// Asks for the subtitles of an item identified by GUID and item type.
        /// </summary>
        public static IEnumerator GetElementSubtitle(Guid itemId, ItemType itemType, Action<SubtitleResult> onElement)
        {
            var getter = Get<SubtitleResult, SubtitleRequest>(Api, new SubtitleRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                    ItemId = itemId,
                    ItemType = itemType
                }, onElement);
            return getter;
        }

        /// <summary>
        /// Builds the trailers request from the button's Id and Type, so the caller passes the
        /// whole button rather than its parts.
        /// </summary>
        public static IEnumerator GetTrailers(Renvetec.Api.Common.Button button, Action<TrailersResult> downloaded)
        {
            var getter = Get<TrailersResult, TrailersRequest>(Api, new TrailersRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    MediaId = button.Id,
                    Collection = ZappitiBusiness.Collection,
                    MediaType = button.Type
                }, downloaded);
            return getter;
        }

        /// <summary>
        /// Fetches path and hash for every TV show episode in the current collection, allowing 120
        /// seconds.
        /// </summary>
        public static IEnumerator GetAllTvShowsHashPath(Action<GetAllPathHashTvShowsEpisodeResult> onGetCompleted)
        {
            var getter = Get<GetAllPathHashTvShowsEpisodeResult, GetAllPathHashTvShowsEpisodeRequest>(Api, new GetAllPathHashTvShowsEpisodeRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
            }, onGetCompleted, 120);
            return getter;
        }

        /// <summary>
        /// Same as the TV show version but for movies, also allowing 120 seconds.
        /// </summary>
        public static IEnumerator GetAllMoviesHashPath(Action<GetAllPathHashMoviesResult> onGetCompleted)
        {
            var getter = Get<GetAllPathHashMoviesResult, GetAllPathHashMoviesRequest>(Api, new GetAllPathHashMoviesRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
            }, onGetCompleted, 120);
            return getter;
        }

        /// <summary>
        /// Removes medias identified by file path; the array is sent as PathArray.
        /// </summary>
        public static IEnumerator RemoveMedias(string[] pathsList, Action<RemoveMediasResult> onRemoveCompleted)
        {
            var getter = Get<RemoveMediasResult, RemoveMediasRequest>(Api, new RemoveMediasRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                PathArray = pathsList
            }, onRemoveCompleted);
            return getter;
        }

        /// <summary>
        /// Sends the pre-scanned medias together with mediaNumber, which goes out as
        /// PreviewTotalMedias.
        /// </summary>
        public static IEnumerator ScanMedias(NewMedia[] preScannedMedias, int mediaNumber, Action<ScanMediasResult> onScanCompleted)
        {
            var getter = Get<ScanMediasResult, ScanMediasRequest>(Api, new ScanMediasRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                    PreviewTotalMedias = mediaNumber,
                    ScannedMedias = preScannedMedias
                }, onScanCompleted);
            return getter;
        }

        /// <summary>
        /// Searches candidate pictures of one picture type for an item.
        /// </summary>
        public static IEnumerator SearchPictures(Guid itemId,PictureType pictureType, Action<SearchPictureResult> onSearchPictureCompleted)
        {
            var getter = Get<SearchPictureResult, SearchPictureRequest>(Api, new SearchPictureRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                ItemId = itemId,
                Collection = ZappitiBusiness.Collection,
                PictureType = pictureType
            }, onSearchPictureCompleted);
            return getter;
        }

        /// <summary>
        /// Removes the named collection. Only the auth key and collection are sent, with no API
        /// key.
        /// </summary>
        public static IEnumerator RemoveCollection(string collection, Action<ErrorCodeResult> onRemoveCollection)
        {
            var getter = Get<ErrorCodeResult, RemoveCollectionRequest>(Api, new RemoveCollectionRequest
            {
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = collection
            }, onRemoveCollection);
            return getter;
        }

        /// <summary>
        /// Renames a collection to newAlias. Like RemoveCollection, it sends no API key.
        /// </summary>
        public static IEnumerator RenameCollection(string collection, string newAlias, Action<ErrorCodeResult> onRenameCollection)
        {
            var getter = Get<ErrorCodeResult, RenameCollectionRequest>(Api, new RenameCollectionRequest
            {
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = collection,
                NewAlias = newAlias
            }, onRenameCollection);
            return getter;
        }

        /// <summary>
        /// Shares a folder; only the API key and the folder description are sent.
        /// </summary>
        public static IEnumerator ShareFolder(Renvetec.Api.Common.Folder folder, Action<ShareFolderResult> onGetFoldersCompleted)
        {
            var getter = Get<ShareFolderResult, ShareFolderRequest>(Api, new ShareFolderRequest
            {
                ApiKey = ApiKey,
                Folder = folder
            }, onGetFoldersCompleted);
            return getter;
        }

        /// <summary>
        /// Lists folders at a path on a host. The user, domain and the password argument are passed
        /// through as given; the password goes out as Password.
        /// </summary>
        public static IEnumerator GetFolderRequest(string path, string username, string host, string domain, string encryptedPassword, Action<FoldersResult> onGetFoldersCompleted)
        {
            var getter = Get<FoldersResult, FoldersRequest>(Api, new FoldersRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Path = path,
                    User = username,
                    Host = host,
                    Domain = domain,
                    Password = encryptedPassword
                }, onGetFoldersCompleted);
            return getter;
        }

        /// <summary>
        /// Starts a collection from the cloud. This request type uses an Authkey field and takes a
        /// full CollectionInfo, not a collection name.
        /// </summary>
        public static IEnumerator StartCollectionRequest(Renvetec.Api.Common.Results.CollectionInfo collection, Action<ErrorCodeResult> onDownloadFromCloud)
        {
            var getter = Get<ErrorCodeResult, Renvetec.Api.Common.StartCollectionFromCloudRequest>(Api, new Renvetec.Api.Common.StartCollectionFromCloudRequest
                {
                    Authkey = ZappitiBusiness.AuthKey,
                    Collection = collection
                }, onDownloadFromCloud);
            return getter;
        }

        /// <summary>
        /// Lists files under a path filtered by the given extensions, which are sent in the
        /// Extentions field.
        /// </summary>
        public static IEnumerator GetFilesRequest(string path, string[] extensions, Action<FilesResult> onGetFoldersCompleted)
        {
            var getter = Get<FilesResult, FilesRequest>(Api, new FilesRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Extentions = extensions,
                    Path = path
                }, onGetFoldersCompleted);
            return getter;
        }

        /// <summary>
        /// Shares a collection with an email address; a null collection falls back to the current
        /// one.
        /// </summary>
        public static IEnumerator ShareWithRequest(string email, string collection, Action<ShareWithResult> onShareWithRequestCompleted) 
        {
            var getter = Get<ShareWithResult, ShareWithRequest>(Api, new ShareWithRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Email = email,
                Collection = collection ?? ZappitiBusiness.Collection
            }, onShareWithRequestCompleted);
            return getter;
        }

        /// <summary>
        /// Lists the shares of a collection, with the same fallback to the current collection on
        /// null.
        /// </summary>
        public static IEnumerator GetSharesRequest(string collection, Action<SharesResult> onGetSharesRequestCompleted)
        {
            var getter = Get<SharesResult, SharesRequest>(Api, new SharesRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = collection ?? ZappitiBusiness.Collection
            }, onGetSharesRequestCompleted);
            return getter;
        }

        /// <summary>
        /// Removes the share for an email address, always on the current collection.
        /// </summary>
        public static IEnumerator RemoveShareRequest(string email, Action<RemoveShareResult> onRemoveShareRequestCompleted)
        {
            var getter = Get<RemoveShareResult, RemoveShareRequest>(Api, new RemoveShareRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Email = email,
                    Collection = ZappitiBusiness.Collection
                }, onRemoveShareRequestCompleted);
            return getter;
        }

        /// <summary>
        /// Saves the whole settings object held in business state, not a diff. It uses 20 in the
        /// timeout slot and one false flag.
        /// </summary>
        public static IEnumerator SaveSettings(Action<SettingsResult> onSetSettingsCompleted)
        {
            var getter = Get<SettingsResult, SetSettingsRequest>(Api, new SetSettingsRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Settings = ZappitiBusiness.Settings,
                    Collection = ZappitiBusiness.Collection
                }, onSetSettingsCompleted, 20, false);
            return getter;
        }

        /// <summary>
        /// Saves edits made to a media object within the current collection.
        /// </summary>
        public static IEnumerator SaveEditMedia(Renvetec.Api.Common.Media media, Action<ErrorCodeResult> onMedia)
        {
            var getter = Get<ErrorCodeResult, EditRequest>(Api, new EditRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Media = media,
                Collection = ZappitiBusiness.Collection
            }, onMedia);
            return getter;
        }

        /// <summary>
        /// Sends the given category GUIDs as the item's associated categories.
        /// </summary>
        public static IEnumerator SetAssociatedCategories(System.Guid itemId, System.Guid[] categories, Action<EditCategoryLinksResult> onResult)
        {
            var getter = Get<EditCategoryLinksResult, EditCategoryLinksRequest>(Api, new EditCategoryLinksRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    ItemId = itemId,
                    Collection = ZappitiBusiness.Collection,
                    Categories = categories
                }, onResult);
            return getter;
        }

        /// <summary>
        /// Lists the categories of the current collection.
        /// </summary>
        public static IEnumerator GetCategories(Action<CategoriesResult> result)
        {
            var getter = Get<CategoriesResult, CategoriesRequest>(Api, new CategoriesRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection
            }, result);
            return getter;
        }

        /// <summary>
        /// Asks which categories an item belongs to, given its GUID and type.
        /// </summary>
        public static IEnumerator GetAssociatedCategories(System.Guid itemId, ItemType itemType, Action<ItemCategoriesResult> result)
        {
            var getter = Get<ItemCategoriesResult, ItemCategoriesRequest>(Api, new ItemCategoriesRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                    ItemId = itemId,
                    Type = itemType
                }, result);
            return getter;
        }

        /// <summary>
        /// Explorer, music and Garvera modules are always requested as disabled by this client.
        /// </summary>
        public static IEnumerator GetModules(Renvetec.Api.Common.Requests.ModuleRequestSubSet moduleRequestSubSet, Action<ModulesResult> result)
        {
            // The subset argument, which selects the modules asked for, is passed through
            // unchanged.
            var getter = Get<ModulesResult, ModulesRequest>(Api, new ModulesRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                    ModuleRequestSubSet = moduleRequestSubSet,
                    IsExplorerAndMusicEnabled = false,
                    IsGarveraEnabled = false
                }, result);
            return getter;
        }

        /// <summary>
        /// The disabled argument goes out as ActivationStatus unchanged, so SetModule(id, true, cb)
        /// sends ActivationStatus true.
        /// </summary>
        public static IEnumerator SetModule(Guid targetId, bool disabled, Action<SetModuleResult> result)
        {
            var getter = Get<SetModuleResult, SetModuleRequest>(Api, new SetModuleRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                    ModuleId = targetId,
                    ActivationStatus = disabled
                }, result);
            return getter;
        }

        /// <summary>
        /// Resets the modules of the current collection.
        /// </summary>
        public static IEnumerator ResetModules( Action<ResetModulesResult> result)
        {
            var getter = Get<ResetModulesResult, ResetModulesRequest>(Api, new ResetModulesRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
            }, result);
            return getter;
        }

        /// <summary>
        /// Asks which module is the showcase for the current collection.
        /// </summary>
        public static IEnumerator GetShowcaseModule(Action<ModuleShowcaseResult> result)
        {
            var getter = Get<ModuleShowcaseResult, ModuleShowcaseRequest>(Api, new ModuleShowcaseRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                }, result);
            return getter;
        }

        /// <summary>
        /// Marks the given module as the showcase.
        /// </summary>
        public static IEnumerator SetModuleAsShowcase(Guid targetId, Action<SetModuleAsShowcaseResult> result)
        {
            var getter = Get<SetModuleAsShowcaseResult, SetModuleAsShowcaseRequest>(Api, new SetModuleAsShowcaseRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                ModuleId = targetId
            }, result);
            return getter;
        }

        /// <summary>
        /// Sends the module order as a map from module GUID to position; for example, two modules A
        /// and B sent as A→0 and B→1 put A first.
        /// </summary>
        public static IEnumerator UpdateModulesPositions(System.Collections.Generic.Dictionary<System.Guid,int> positions,  Action<ModulesPositionsResult> result)
        {
            var getter = Get<ModulesPositionsResult, ModulesPositionsRequest>(Api, new ModulesPositionsRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Positions = positions
            }, result);
            return getter;
        }

        /// <summary>
        /// Sets an item's seen state. The recursive flag is passed through, so the caller decides
        /// whether the change applies recursively.
        /// </summary>
        public static IEnumerator ChangeState(Guid itemId, SeenState newState, bool recursive, Action<SetSeenStateResult> onChangeStateCompleted)
        {
            var getter = Get<SetSeenStateResult, SetSeenStateRequest>(Api, new SetSeenStateRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                    ItemId = itemId,
                    State = newState,
                    Recursive = recursive,
                    CurrentActiveMenus = ZappitiController.Instance.GetActiveMenusGuid()
                }, onChangeStateCompleted);
            return getter;
        }

        /// <summary>
        /// Sets whether an item is allowed for children; the active menus travel with the change.
        /// </summary>
        public static IEnumerator UpdateAllowForChildrenValue(Guid itemId, bool isAllowed, Action<SetAllowedForChildrenResult> onChangeStateCompleted)
        {
            var getter = Get<SetAllowedForChildrenResult, SetAllowedForChildrenRequest>(Api, new SetAllowedForChildrenRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                ItemId = itemId,
                AllowedForChildren = isAllowed,
                CurrentActiveMenus = ZappitiController.Instance.GetActiveMenusGuid()
            }, onChangeStateCompleted);
            return getter;
        }        
        
        /// <summary>
        /// Enables or disables the animated background for an item. Unlike the setters around it,
        /// this one sends no active menus.
        /// </summary>
        public static IEnumerator UpdateIsAnimatedBackgroundEnabledValue(Guid itemId, bool isEnabled, Action<SetIsAnimatedBackgroundEnabledResult> onChangeStateCompleted)
        {
            var getter = Get<SetIsAnimatedBackgroundEnabledResult, SetIsAnimatedBackgroundEnabledRequest>(Api, new SetIsAnimatedBackgroundEnabledRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                ItemId = itemId,
                EnableAnimatedBackground = isEnabled
            }, onChangeStateCompleted);
            return getter;
        }

        /// <summary>
        /// Rescraps a TV show using a year, a new title and a scraper identifier (sent as Id), plus
        /// the show's GUID. It allows 120 seconds.
        /// </summary>
        public static IEnumerator RescrapTvShow(string year, string newtitle, Guid tvShowId, string scraperId, Action<RescrapTvShowResult> errorCodeAction)
        {
            var getter = Get<RescrapTvShowResult, RescrapTvShowRequest>(Api, new RescrapTvShowRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Id = scraperId,
                Title = newtitle,
                TvShowId = tvShowId,
                Year = year,
                CurrentActiveMenus = ZappitiController.Instance.GetActiveMenusGuid()
            }, errorCodeAction, 120);
            return getter;
        }

        /// <summary>
        /// Forces the given technical info onto an item.
        /// </summary>
        public static IEnumerator ForceTechnicalInfo(Guid id, TechnicalInfo technical, Action<ForceTechnicalInfoResult> onResult)
        {
            var getter = Get<ForceTechnicalInfoResult, ForceTechnicalInfoRequest>(Api, new ForceTechnicalInfoRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Id = id,
                TechnicalInfo = technical
            }, onResult);
            return getter;
        }

        /// <summary>
        /// Sets technical info through a separate request type from ForceTechnicalInfo, with the
        /// same Id and TechnicalInfo fields.
        /// </summary>
        public static IEnumerator SetTechnicalInfo(Guid id, TechnicalInfo technical, Action<SetTechnicalInfoResult> errorCodeAction)
        {
            var getter = Get<SetTechnicalInfoResult, SetTechnicalInfoRequest>(Api, new SetTechnicalInfoRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Id = id,
                TechnicalInfo = technical
            }, errorCodeAction);
            return getter;
        }

        /// <summary>
        /// Asks for the media info of one item by GUID.
        /// </summary>
        public static IEnumerator GetTrueMediaInfo(Guid id, Action<GetTrueMediaInfoResult> errorCodeAction)
        {
            var getter = Get<GetTrueMediaInfoResult, GetTrueMediaInfoRequest>(Api, new GetTrueMediaInfoRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Id = id
            }, errorCodeAction);
            return getter;
        }

        /// <summary>
        /// Like CheckVersion it sends only the version channel, but it allows 20 seconds instead of
        /// 300.
        /// </summary>
        public static IEnumerator DownloadVersion(Action<DownloadVersionResult> downloadVersionResult)
        {
            var getter = Get<DownloadVersionResult, DownloadVersionRequest>(Api, new DownloadVersionRequest
                {
                    Channel = ZappitiBusiness.Instance.Configuration.VersionChannel,
                }, downloadVersionResult, 20, false, false);
            return getter;
        }

        /// <summary>
        /// Tests credentials against a folder, using 20 in the timeout slot and two false flags.
        /// </summary>
        public static IEnumerator TestCredentialRequest(Renvetec.Api.Common.Results.FolderInfo folder, string username, string password, Action<TestCredentialResult> onResult)
        {
            var getter = Get<TestCredentialResult, TestCredentialRequest>(Api, new TestCredentialRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    FolderInfo = folder,
                    Username = username,
                    Password = password
                }, onResult, 20, false, false);
            return getter;
        }

        /// <summary>
        /// Lists shared folders on a path using the given credentials and workgroup, with 20
        /// seconds and two false flags.
        /// </summary>
        public static IEnumerator GetSharedFolders(string path, string username, string password, string workgroup, Action<SharedFoldersResult> onResult)
        {
            var getter = Get<SharedFoldersResult, SharedFoldersRequest>(Api, new SharedFoldersRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Path = path,
                    Username = username,
                    Password = password,
                    Workgroup = workgroup
                }, onResult, 20, false, false);
            return getter;
        }

	   /// <summary>
	   /// Codec query sent to an explicit IP and port.
	   /// </summary>
	   public static IEnumerator GetCodecRipAudio(Action<CodecRipAudioResult> getCodecResult, System.Collections.Generic.List<string> codecs, string ip, int port)
        {
            // The local address format is used for every port, including 443, unlike the IsAlive
            // and GetMedia overloads.
            var getter = Get<CodecRipAudioResult, CodecRipAudioRequest>(string.Format(ApiLocalFormat, ip, port),
                new CodecRipAudioRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Codecs = codecs
                }, getCodecResult);
            return getter;
        }

        /// <summary>
        /// Sets the status of one codec on the given server, again through the local address
        /// format.
        /// </summary>
        public static IEnumerator SetCodecRipAudio(Action<SetCodecRipAudioResult> setCodecResult, string codec, bool status, string ip, int port)
        {
            var getter = Get<SetCodecRipAudioResult, SetCodecRipAudioRequest>(string.Format(ApiLocalFormat, ip, port),
                new SetCodecRipAudioRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Codec = codec,
                    Status = status
                }, setCodecResult);
            return getter;
        }

        /// <summary>
        /// Asks the server to mount a remote path from a host with the given user name and
        /// password, with 20 seconds and two false flags.
        /// </summary>
        public static IEnumerator ServerMountRequest(string host, string path, string username, string password, Action<ServerMountResult> onResult)
        {
            var getter = Get<ServerMountResult, ServerMountRequest>(Api, new ServerMountRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Host = host,
                Path = path,
                UserName = username,
                Password = password
            }, onResult, 20, false, false);
            return getter;
        }

        /// <summary>
        /// Resolves the identifiers linked to an item, given its GUID and type.
        /// </summary>
        public static IEnumerator GetIdsFromItemId(Guid itemId, ItemType itemType, Action<GetIdsFromItemIdResult> ongetIdsFromItemIdResult)
        {
            var getter = Get<GetIdsFromItemIdResult, GetIdsFromItemIdRequest>(Api, new GetIdsFromItemIdRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                    ItemId = itemId,
                    ItemType = itemType
                }, ongetIdsFromItemIdResult);
            return getter;
        }

	    /// <summary>
	    /// Starts a server task of the given task type for the current collection.
	    /// </summary>
	    public static IEnumerator StartTask(TaskType taskType, Action<StartTaskResult> onStartTaskCompleted)
	    {
	        var getter = Get<StartTaskResult, StartTaskRequest>(Api, new StartTaskRequest
	        {
	            ApiKey = ApiKey,
	            AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                TaskType = taskType
            }, onStartTaskCompleted);
	        return getter;
	    }


        /// <summary>
        /// Creates a custom category with a name and an icon hash, checking the name locally before
        /// anything is sent.
        /// </summary>
        public static IEnumerator CreateCustomCategory(string newCategoryName, string newIconHashCategory, Action<CreateCategoryResult> onResult)
        {
            // Check empty category name
            if (newCategoryName == "")
            {
                // Only the exact empty string triggers this branch: a null or whitespace-only name
                // skips it and is sent. The error message is a translated text shown as a
                // notification.
                NotifierHelper.Show(LocalizationComponent.TranslateText("CustomCategory.NameEmpty"),
                                        NotificationType.Error);
                // Returns null instead of an enumerator, so a caller must check for null before
                // running the result. The callback is not invoked in this case.
                return null;
            }

            // The name and icon hash go out as NameCategory and IconHashCategory.
            var getter = Get<CreateCategoryResult, CreateCategoryRequest>(Api, new CreateCategoryRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                    NameCategory = newCategoryName,
                    IconHashCategory = newIconHashCategory
                }, onResult);

            return getter;
        }

        /// <summary>
        /// Updates a category by id, sending the new name as NewCategoryName and the icon hash as
        /// NewCategoryIcon.
        /// </summary>
        public static IEnumerator EditCustomCategory(System.Guid categoryId, string newCategoryName, string newIconHashCategory, string newKeywordsCategory, Action<EditCategoryResult> onResult)
        {
            var getter = Get<EditCategoryResult, EditCategoryRequest>(Api, new EditCategoryRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                    NewCategoryName = newCategoryName,
                    NewCategoryIcon = newIconHashCategory,
                    CategoryId = categoryId
                }, onResult);

            return getter;
        }

        /// <summary>
        /// Deletes one category by id from the current collection.
        /// </summary>
        public static IEnumerator DeleteCategory(System.Guid categoryId, Action<DeleteCategoryResult> onResult)
        {
            var getter = Get<DeleteCategoryResult, DeleteCategoryRequest>(Api, new DeleteCategoryRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                    CategoryId = categoryId
                }, onResult);

            return getter;
        }

        /// <summary>
        /// Resets the categories of the current collection.
        /// </summary>
        public static IEnumerator ResetCategories(Action<ResetCategoryResult> onResult)
        {
            var getter = Get<ResetCategoryResult, ResetCategoryRequest>(Api, new ResetCategoryRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                }, onResult);

            return getter;
        }

        /// <summary>
        /// Sends the moved categories as one array, in the order given.
        /// </summary>
        public static IEnumerator MoveCategories(Renvetec.Api.Common.MoveCategory[] categoryList, Action<MoveCategoryResult> onResult)
        {
            var getter = Get<MoveCategoryResult, MoveCategoryRequest>(Api, new MoveCategoryRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                    ListCategoryMoved = categoryList
                }, onResult);

            return getter;
        }

        /// <summary>
        /// Requests the media list starting at startIndex.
        /// </summary>
        public static IEnumerator MediasList(int startIndex,
	        Action<MediaListResult> onResult)
	    {
            var getter = Get<MediaListResult, MediaListRequest>(Api, new MediaListRequest
				{
					ApiKey = ApiKey,
					AuthKey = ZappitiBusiness.AuthKey,
					Collection = ZappitiBusiness.Collection,
					StartIndex = startIndex
				}, onResult);

			return getter;
	    }

        /// <summary>
        /// Asks for the default excluded articles of the current collection.
        /// </summary>
        public static IEnumerator GetDefaultExcludeArticle(Action<DefaultExcludeArticleResult> onResult)
        {
            var getter = Get < DefaultExcludeArticleResult, DefaultExcludeArticleRequest > (Api, new DefaultExcludeArticleRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                }, onResult);

            return getter;
        }

        /// <summary>
        /// Asks for the episode after the given one. The callback comes first in this method's
        /// parameter list, the reverse of the usual order here.
        /// </summary>
        public static IEnumerator GetNextEpisode(Action<NextEpisodeResult> onGettingNextEpisode, Guid currentEpisode)
        {
            var getter = Get < NextEpisodeResult, NextEpisodeRequest > (Api, new NextEpisodeRequest
                {
                    ApiKey = ApiKey,
                    AuthKey = ZappitiBusiness.AuthKey,
                    Collection = ZappitiBusiness.Collection,
                    CurentEpisodeId = currentEpisode
                }, onGettingNextEpisode);

            return getter;
        }

        /// <summary>
        /// Removes an item from the next module by item id.
        /// </summary>
        public static IEnumerator DeleteItemFromNextModule(Guid itemId, Action<DeleteItemFromNextModuleResult> onResult)
        {
            var getter = Get < DeleteItemFromNextModuleResult, DeleteItemFromNextModuleRequest > (Api, new DeleteItemFromNextModuleRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Id = itemId
            }, onResult);

            return getter;
        }

        /// <summary>
        /// Adds a soundtrack to an item from base64 data, with an optional comment and the active
        /// menus.
        /// </summary>
        public static IEnumerator AddSoundtrackToItem(Guid buttonGuid, ButtonType buttonType, string soundtrackBytes, string comment, Action<AddSoundtrackToItemResult> errorCode)
        {
            // A fixed 300 seconds allows for the base64 soundtrack upload.
            var timeOut = 300; //Seconds

            var getter = Get<AddSoundtrackToItemResult, AddSoundtrackToItemRequest>(Api, new AddSoundtrackToItemRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                ButtonGuid = buttonGuid,
                ButtonType = buttonType,
                BytesInBase64 = soundtrackBytes,
                Comment = comment,
                CurrentActiveMenus = ZappitiController.Instance.GetActiveMenusGuid()
            }, errorCode, timeOut);
            return getter;
        }

        /// <summary>
        /// Fetches a soundtrack by id; isDefaultSoundtrack tells the request which kind of id it
        /// is.
        /// </summary>
        public static IEnumerator GetSoundtrack(string soundtrackId, bool isDefaultSoundtrack, Action<GetSoundtrackResult> onResult)
        {
            var getter = Get<GetSoundtrackResult, GetSoundtrackRequest>(Api, new GetSoundtrackRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                SoundtrackId = soundtrackId,
                IsDefaultSoundtrack = isDefaultSoundtrack
            }, onResult);
            return getter;
        }

        /// <summary>
        /// Asks for the updated soundtrack of a button, with the active menus attached.
        /// </summary>
        public static IEnumerator GetUpdatedSoundtrack(Guid buttonGuid, Action<GetUpdatedSoundtrackResult> onResult)
        {
            var getter = Get<GetUpdatedSoundtrackResult, GetUpdatedSoundtrackRequest>(Api, new GetUpdatedSoundtrackRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                ButtonGuid = buttonGuid,
                CurrentActiveMenus = ZappitiController.Instance.GetActiveMenusGuid()
            }, onResult);
            return getter;
        }

        /// <summary>
        /// Deletes a personal soundtrack from an item; the item GUID is sent as ButtonId.
        /// </summary>
        public static IEnumerator DeletePersonalSoundtrack(Guid itemId, string personalSoundtrackId, Action<DeletePersonalSoundtrackResult> onResult)
        {
            var getter = Get<DeletePersonalSoundtrackResult, DeletePersonalSoundtrackRequest>(Api, new DeletePersonalSoundtrackRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                ButtonId = itemId,
                SoundtrackId = personalSoundtrackId,
                CurrentActiveMenus = ZappitiController.Instance.GetActiveMenusGuid()
            }, onResult);
            return getter;
        }

        /// <summary>
        /// Asks for statistics on the current collection.
        /// </summary>
        public static IEnumerator GetCollectionStats(Action<GetStatisticsCollectionResult> onResult)
        {
            var getter = Get<GetStatisticsCollectionResult, GetStatisticsCollectionRequest>(Api, new GetStatisticsCollectionRequest()
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection
            }, onResult);
            return getter;
        }

        /// <summary>
        /// Sends a rescrap-to-empty request for a file.
        /// </summary>
        public static IEnumerator RescrapToEmptyItem(string path, string hash, ItemType type, long size, Action<RescrapToEmptyResult> onRescrapToEmptyItem)
        {
            // Type takes the caller's type argument, and the title comes from
            // PathHelper.GetFileNameWithoutExtension of the path.
            var request = new RescrapToEmptyRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
                Hash = hash,
                Path = path,
                Title = PathHelper.GetFileNameWithoutExtension(path),
                Type = type,
                FileSize = size,
                CurrentActiveMenus = ZappitiController.Instance.GetActiveMenusGuid()
            };
            // Like CreateEmptyItem, it allows 60 seconds.
            var rescrapToEmptyGetter = Get<RescrapToEmptyResult, RescrapToEmptyRequest>(Api, request, onRescrapToEmptyItem, 60);
            return rescrapToEmptyGetter;
        }

        /// <summary>
        /// Lists the seasons and episodes for a scraper identifier. It sends only the API key and a
        /// language, with no auth key or collection.
        /// </summary>
        public static IEnumerator GetTVShowSeasonsAndEpisodes(string scrapperId, Action<TVShowEpisodesResult> onResult)
        {
            // The language is the part of the last culture before the first hyphen: "fr-FR"
            // becomes "fr", and "de" stays "de".
            var getter = Get<TVShowEpisodesResult, TVShowEpisodesRequest>(Api, new TVShowEpisodesRequest()
            {
                ApiKey = ApiKey,
                ScrapperId = scrapperId,
                Language = ZappitiBusiness.Instance.Configuration.LastCultureUsed.Split('-')[0]
            }, onResult);
            return getter;
        }

        /// <summary>
        /// onResult defaults to null, so callers may cancel without passing a callback.
        /// </summary>
        public static IEnumerator CancelScasTask(Action<CancelScasTaskResult> onResult = null)
        {
            var getter = Get<CancelScasTaskResult, CancelScasTaskRequest>(Api, new CancelScasTaskRequest
            {
                ApiKey = ApiKey,
                AuthKey = ZappitiBusiness.AuthKey,
                Collection = ZappitiBusiness.Collection,
            }, onResult);
            return getter;
        }

        /// <summary>
        /// Saves video search statuses for an item. The auth key comes from the argument, not
        /// business state, as in the two methods that follow.
        /// </summary>
        public static IEnumerator SaveYoutubeSearch(Guid authkey, Guid itemId, YoutubeVideoStatus[] status, Action<SaveYoutubeSearchResult> onCompleted)
        {
            var getter = Get<SaveYoutubeSearchResult, SaveYoutubeSearchRequest>(Api, new SaveYoutubeSearchRequest()
                                                                            {
                                                                                ApiKey = ApiKey,
                                                                                AuthKey = authkey,
                                                                                Collection = ZappitiBusiness.Collection,
                                                                                ItemId = itemId,
                                                                                Status = status,
                                                                            }, onCompleted);
            return getter;
        }

        /// <summary>
        /// Asks for an item's title in the given culture, using the caller-supplied auth key.
        /// </summary>
        public static IEnumerator GetTitleByItemId(Guid authkey, Guid itemId, string cultureName, Action<TitleByItemIdResult> onCompleted)
        {
            var getter = Get<TitleByItemIdResult, TitleByItemIdRequest>(Api, new TitleByItemIdRequest()
                                                                                  {
                                                                                      ApiKey = ApiKey,
                                                                                      AuthKey = authkey,
                                                                                      ItemId = itemId,
                                                                                      Collection = ZappitiBusiness.Collection,
                                                                                      CultureName = cultureName
                                                                                  }, onCompleted);
            return getter;
        }

        /// <summary>
        /// Starts a video search for an item in the given language, using the caller-supplied auth
        /// key.
        /// </summary>
        public static IEnumerator YoutubeStartSearchRequest(Guid authkey, Guid itemId, string language, Action<YoutubeStartSearchResult> onCompleted)
        {
            var getter = Get<YoutubeStartSearchResult, YoutubeStartSearchRequest>(Api, new YoutubeStartSearchRequest()
                                                                                      {
                                                                                          ApiKey = ApiKey,
                                                                                          AuthKey = authkey,
                                                                                          ItemId = itemId,
                                                                                          Language = language,
                                                                                          Collection = ZappitiBusiness.Collection
                                                                                      }, onCompleted);
            return getter;
        }

        /// <summary>
        /// Fetches an animated background by id for a button.
        /// </summary>
        public static IEnumerator GetAnimatedBackground(string animatedBackgroundId, Guid buttonGuid, Action<GetAnimatedBackgroundResult> onCompleted)
        {
            // Allows 120 seconds instead of Get's default.
            var timeOut = 120; //Seconds
            var getter = Get<GetAnimatedBackgroundResult, GetAnimatedBackgroundRequest>(Api, new GetAnimatedBackgroundRequest
                                                                                              {
                                                                                                  ApiKey = ApiKey,
                                                                                                  AuthKey = ZappitiBusiness.AuthKey,
                                                                                                  Collection = ZappitiBusiness.Collection,
                                                                                                  AnimatedBackgroundId = animatedBackgroundId,
                                                                                                  ButtonGuid = buttonGuid
                                                                                              }, onCompleted,timeOut);
            return getter;
        }

        /// <summary>
        /// Asks for animated background info for a button in the current collection.
        /// </summary>
        public static IEnumerator GetAnimatedBackgroundInfo(Guid buttonGuid, Action<GetAnimatedBackgroundInfoResult> onCompleted)
        {
            var getter = Get<GetAnimatedBackgroundInfoResult, GetAnimatedBackgroundInfoRequest>(Api, new GetAnimatedBackgroundInfoRequest()
                                                                                                        {
                                                                                                            ApiKey = ApiKey,
                                                                                                            AuthKey = ZappitiBusiness.AuthKey,
                                                                                                            Collection = ZappitiBusiness.Collection,
                                                                                                            ButtonGuid = buttonGuid
                                                                                                        },onCompleted);
            return getter;
        }
    }
}
