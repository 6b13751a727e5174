/*
 * Implements the media context actions of the application controller as Unity coroutines:
 * scanning, a sprite buffer, cache filling, editing, rescraping, picture selection, subtitle
 * download, trailers and play overlays. Most actions follow one path: check a busy flag, ask
 * ZappitiClient for data through a callback, instantiate an asset-bundle view, then hand it the
 * result. The shared `_isLoadingView` flag keeps these view-opening actions from overlapping, so
 * each exit path must clear it again. Sprite buffer access goes through `_lockBuffer`, and scan
 * start-up goes through `_lockScan` plus the global `InternalScan` flag. The public void methods
 * only start the matching coroutine on this MonoBehaviour.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components;
using Assets.Scripts.Components.ClientTasks;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.NeoSetPicture;
using Assets.Scripts.Components.OpenSubtitles;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.PutInCache;
using Assets.Scripts.Components.RescrapView;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.ImageHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Helpers.PlayerHelpers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Popups;
using UnityEngine;
using UnityEngine.Events;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Controllers.Applications
{
    public partial class ZappitiController : AbstractApplicationController
    {
        #region Scan

        /// <summary>
        /// Starts at most one identification scan. If another is running it shows a notice and
        /// exits. Otherwise the work is handed to an InternalScanTask component attached to this
        /// GameObject.
        /// </summary>
        [SuppressMessage("ReSharper", "Unity.InefficientPropertyAccess")]
        private IEnumerator ScanCoroutine(bool isSilentScan, bool isFullScan, bool isWantingToScanMediaScasError = false)
        {
            // The lock makes reading and setting `InternalScan` one step, so two callers cannot
            // both find it false and both start a scan. This method sets the flag but never clears
            // it.
            lock (_lockScan)
            {
                if (ZappitiBusiness.Instance.InternalScan)
                {
                    NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.AnotherIdentificationRunning"), NotificationType.Information);
                    yield break;
                }
                ZappitiBusiness.Instance.InternalScan = true;

                // Silent scans skip the notificator, so a background rescan shows no progress UI
                // here.
                if (!isSilentScan)
                {
                    NotificatorShow();
                }
            }

            // The task is added as a component and configured before `Run` starts, because `Run`
            // reads these properties.
            var scanRunner = gameObject.AddComponent<InternalScanTask>();
            scanRunner.IsSilentScan = isSilentScan;
            scanRunner.IsFullScan = isFullScan;
            scanRunner.PathHelper = _pathHelper;
            scanRunner.IsWantingToScanMediaScasError = isWantingToScanMediaScasError;

            // Waiting on the nested coroutine keeps this coroutine alive until the scan task's
            // `Run` finishes.
            yield return StartCoroutine(scanRunner.Run());

        }
        #endregion Scan

        /// <summary>
        /// Passes the removal policy straight to the buffer. This call does not take `_lockBuffer`.
        /// </summary>
        public void SetSpriteBufferStrategy(SpriteBufferRemoveStrategy remStrategy)
        {
            _spriteBuffer.SetRemoveStrategy(remStrategy);
        }

        /// <summary>
        /// Looks up a cached sprite by image hash and target size. A null hash returns null without
        /// touching the buffer, and callers treat null as a cache miss.
        /// </summary>
        public Sprite GetSpriteFromBuffer(string hash, int width, int height)
        {
            if (hash == null)
            {
                return null;
            }
            // `_lockBuffer` serializes every lookup and insertion made through these two methods.
            lock (_lockBuffer)
            {
                return _spriteBuffer.GetSprite(hash, width, height);
            }
        }

        /// <summary>
        /// Stores a sprite under its hash and container size. A null hash or null sprite is
        /// ignored, so a failed download never puts an empty entry in the buffer.
        /// </summary>
        public void AddSpriteToBuffer(string hash, Sprite s, int containerWidth, int containerHeight)
        {
            if (hash == null || s == null)
            {
                return;
            }
            
            lock (_lockBuffer)
            {
                _spriteBuffer.AddSprite(hash, s, containerWidth, containerHeight);   
            }
        }

        public void PreloadBackgroundData(string background)
        {
            StartCoroutine(PreloadBackgroundCoroutine(background));
        }

        /// <summary>
        /// Warms the sprite buffer with a synopsis background at the theme's background size, so
        /// the synopsis view can later find it in the buffer. It does nothing without synopsis
        /// settings.
        /// </summary>
        public IEnumerator PreloadBackgroundCoroutine(string background)
        {
            var synoSettings = ZappitiBusiness.Instance.ThemeSettings.MovieSynopsisSettings;
            if (synoSettings == null)
            {
                yield break;
            }
            
            // The lookup uses the same width and height as the later insert. A sprite cached at
            // another size would not satisfy this check.
            var s = GetSpriteFromBuffer(background, synoSettings.BackgroundWidth, synoSettings.BackgroundHeight);
            if (s == null)
            {
                // On a miss, the sprite is fetched as a Background picture. If the fetch yields
                // null, AddSpriteToBuffer ignores it, so the next preload tries again.
                yield return StartCoroutine(ZappitiBusiness.Instance.GetSprite(background, PictureTypeEnum.Background, synoSettings.BackgroundWidth, synoSettings.BackgroundHeight, (result) => { s = result; }));
                AddSpriteToBuffer(background, s, synoSettings.BackgroundWidth, synoSettings.BackgroundHeight);
            }
        }

        public void GetPictureNotInCacheYetCoroutine()
        {
            StartCoroutine(GetPictureNotInCacheYet());
        }

        /// <summary>
        /// Fills the local picture cache for the selected collection. It asks the server for
        /// picture hashes relative to the collection's stored date, then runs a FillCacheTask over
        /// them. It exits quietly if the collection has no date entry or the request returns
        /// nothing.
        /// </summary>
        public IEnumerator GetPictureNotInCacheYet()
        {
            PicturesHashResult picturesResult = null;
            var selectedCollection = ZappitiBusiness.Instance.Configuration.GetCollectionDate(ZappitiBusiness.Instance.Collection);
            if (selectedCollection == null)
            {
                yield break;
            }

            // The collection date is sent to the server, and the picture list it returns is handed
            // to the FillCacheTask.
            yield return StartCoroutine(ZappitiClient.GetPicturesHash(selectedCollection.Date, (result) => { picturesResult = result; }));
            if (picturesResult == null)
            {
                yield break;
            }

            // A new FillCacheTask component is attached for each call. It gets both the picture
            // list and the collection entry before `Run` starts.
            var runner = gameObject.AddComponent<FillCacheTask>();
            runner.Pictures = picturesResult.Pictures;
            runner.Collection = selectedCollection;

            yield return StartCoroutine(runner.Run());
        }

        /// <summary>
        /// Opens the edit view for a button's media. `_isLoadingView` blocks a second view from
        /// opening while this one loads.
        /// </summary>
        private IEnumerator EditSelectedCoroutine(Renvetec.Api.Common.Button selected)
        {
            if (_isLoadingView)
            {
                yield break;
            }

            _isLoadingView = true;

            Media getMedia = null;
            // The media is fetched before the view exists. If the callback never runs, `getMedia`
            // stays null and is still passed to SetMedia.
            yield return StartCoroutine(
                ZappitiClient.GetMedia(
                    selected.Id,
                    (r) =>
                        {
                            getMedia = r.MediaInfo;
                        }));

            EditMediaComponent compnt = null;
            yield return
                StartCoroutine(
                    Prefabs.Instance.InstanciateAssetBundleView<EditMediaComponent>(
                        "ContextualViews/EditMedia/EditMediaView",
                        CanvasGrid,
                        (r) =>
                        {
                            compnt = r;
                        }));
            // If the view cannot be instantiated, the coroutine stops here and the fetched media
            // is discarded.
            if (compnt == null)
            {
                // This exit clears _isLoadingView before leaving.
                _isLoadingView = false;
                yield break;
            }

            compnt.SetMedia(getMedia);
            _isLoadingView = false;
        }

        public void EditSelected(Renvetec.Api.Common.Button selected)
        {
            StartCoroutine(EditSelectedCoroutine(selected));
        }

        /// <summary>
        /// Opens the rescrap view for a button. It refuses to start if the task list cannot be
        /// read, reports an error, or already has a task whose id is "Rescrap" or "SCAS". It then
        /// builds a MediaScas from the media path, file size, title, id and a type derived from the
        /// button.
        /// </summary>
        public IEnumerator ReScrapSelectedCoroutine(Renvetec.Api.Common.Button selected)
        {
            if (_isLoadingView)
            {
                yield break;
            }

            TaskListResult getTaskListRes = null;
            yield return StartCoroutine(ZappitiClient.GetTaskList(r => getTaskListRes = r));
            // Any failed or unsuccessful task-list response counts as busy, so the user sees the
            // same message as for a running identification.
            if (getTaskListRes == null || !ErrorCode.Success.Equals(getTaskListRes.ErrorCode) || getTaskListRes.TaskArrays.Any(info => info.Id == "Rescrap" || info.Id == "SCAS"))
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.AnotherIdentificationRunning"), NotificationType.Information);
                yield break;
            }

            // The busy flag is raised only after the task-list check has passed.
            _isLoadingView = true;

            var sIdButton = selected.Id;
            var transportType = selected.Type;

            var getPath = new PathMediaResult();
            yield return StartCoroutine(ZappitiClient.GetPathMedia(sIdButton, transportType, (result) => { getPath = result; }));
            // The size is best effort. If the path is null, invalid or the file cannot be read
            // from this machine, the exception is swallowed and size stays 0.
            long size = 0;
            try
            {
                var fileInfo = new FileInfo(getPath.Path);
                size = fileInfo.Length;

            }
            catch (Exception)
            {
            }
            string title = selected.Text;
            ItemType type;
            // Only four button types map to an item type. For example, a DVD button becomes
            // ItemType.DVD. Any other type clears the flag and ends without opening a view.
            switch (selected.Type)
            {
                case Renvetec.Api.Common.ButtonType.TvShow: type = Renvetec.Api.Common.ItemType.TvShow; break;
                case Renvetec.Api.Common.ButtonType.SPECIAL_API_BUTTON_TYPE_DVD: type = Renvetec.Api.Common.ItemType.DVD; break;
                case Renvetec.Api.Common.ButtonType.Movie: type = Renvetec.Api.Common.ItemType.Movie; break;
                case Renvetec.Api.Common.ButtonType.SPECIAL_API_BUTTON_TYPE_BOXSET_VIDEO: type = Renvetec.Api.Common.ItemType.TV_SHOWS_COLLECTION; break;
                default:
                    _isLoadingView = false;
                    yield break;
            }


            var media = new MediaScas();
            // A DVD is never re-asked. Movie, TV show and collection items are re-asked only when
            // connected to the NAS server, because there the user picks between TV show and movie.
            if (type == ItemType.Movie || type == ItemType.TV_SHOWS_COLLECTION || type == ItemType.TvShow)
            {

                if (RootController.Instance.RipAudioCodecHelper.IsCurrentlyConnectedToRenvetecNasServer())
                {
                    // The nested iterator is yielded directly, so Unity runs it to completion. If
                    // the popup fails to open, the callback never fires and `type` keeps the value
                    // mapped from the button.
                    yield return ShowWhatTypeIsThisVideoCoroutine(
                        (r) =>
                        {
                            type = r;
                        });
                }
            }
            RescrapViewComponent rescrapComponent = null;
            yield return
                StartCoroutine(
                    Prefabs.Instance.InstanciateAssetBundleView<RescrapViewComponent>(
                        "ContextualViews/Rescrap/RescrapView",
                        Canvas,
                        (r) =>
                        {
                            rescrapComponent = r;
                        }));
            if (rescrapComponent == null)
            {
                _isLoadingView = false;
                yield break;
            }

            // A path already set on the media object is kept. Only an unset path is filled from
            // the server's answer.
            if (media.Path == null)
            {
                media.Path = getPath.Path;
            }
            media.Type = type;
            media.Title = title;
            media.Id = sIdButton;
            media.Size = size;

            // The media is assigned after the view exists, so the view receives a fully filled
            // object.
            rescrapComponent.Media = media;
            _isLoadingView = false;
        }

        /// <summary>
        /// Asks the user whether a video is a TV show or a movie and reports the choice through
        /// `onResult`. `newType` starts as UNKNOWN and is captured by both answer delegates, so it
        /// is still UNKNOWN if the popup closes without either answer running.
        /// </summary>
        public IEnumerator ShowWhatTypeIsThisVideoCoroutine(Action<ItemType> onResult)
        {
            var newType = Renvetec.Api.Common.ItemType.UNKNOWN; 
            {
                 SimpleFlexibleQuestionPopupComponent popupTypeVideo = null;
                yield return StartCoroutine(
                    Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>(
                        "ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup",
                        RootController.Instance.CurrentApplication.Canvas,
                        (r) =>
                        {
                            popupTypeVideo = r;
                        }));

                // If the popup cannot be created, the coroutine ends without calling `onResult`.
                if (popupTypeVideo == null)
                {
                    yield break;
                }


                    
                // There are two answers, and Movie is marked as the default. Each answer destroys
                // the popup when chosen, which lets WaitForClose return.
                var popupAnswers = new List<SimpleFlexibleAnswerModel>()
                {
                    new SimpleFlexibleAnswerModel()
                    {
                        OnSelected = delegate
                            {
                                newType = ItemType.TvShow;
                            },
                        DestroyOnSelect = true,
                        AnswerValue = LocalizationComponent.TranslateText("ItemType.TvShow")
                    },
                    new SimpleFlexibleAnswerModel()
                    {
                        DefaultSelected = true,
                        OnSelected = delegate
                            {
                                newType = ItemType.Movie;
                            },
                        DestroyOnSelect = true,
                        AnswerValue = LocalizationComponent.TranslateText("ItemType.Movie")
                    }
                };

                popupTypeVideo.Init(popupAnswers.ToArray(), "Rescrap.ChooseTypeTitle", "Rescrap.ChooseTypeDisclaimer", null);
                yield return popupTypeVideo.WaitForClose();
            }

                // Exceptions thrown by the caller's callback are caught here and shown as an error
                // notification instead of ending the coroutine.
                try
                {
                    if (onResult != null)
                    {
                        onResult(newType);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                    NotifierHelper.Show(e.Message, NotificationType.Error);
                }
            


        }

        /// <summary>
        /// Asks the server to reset a media item to an empty identification, then refreshes the
        /// affected buttons. It uses the same busy check and button-type mapping as the rescrap
        /// flow. It also needs the database hash of the media path.
        /// </summary>
        public IEnumerator ReScrapToEmptySelectedCoroutine(Renvetec.Api.Common.Button selected)
        {
            if (_isLoadingView)
            {
                yield break;
            }

            {
              
                TaskListResult getTaskListRes = null;
                yield return StartCoroutine(ZappitiClient.GetTaskList(r => getTaskListRes = r));
                if (getTaskListRes == null || !ErrorCode.Success.Equals(getTaskListRes.ErrorCode) || getTaskListRes.TaskArrays.Any(info => info.Id == "Rescrap" || info.Id == "SCAS"))
                {
                    NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.AnotherIdentificationRunning"), NotificationType.Information);
                    yield break;
                }

                // The LoadingItem is disposed when the using block ends. The `yield break` exits
                // also pass through it, so the loading indication ends on every path out of this
                // block.
                using (new LoadingItem())
                {
                    _isLoadingView = true;

                    var sIdButton = selected.Id;
                    var transportType = selected.Type;

                    var getPath = new PathMediaResult();
                    yield return StartCoroutine(ZappitiClient.GetPathMedia(sIdButton, transportType, (result) => { getPath = result; }));
                    // As in the rescrap flow, an unreadable file leaves size at 0 instead of
                    // aborting the request.
                    long size = 0;
                    try
                    {
                        var fileInfo = new FileInfo(getPath.Path);
                        size = fileInfo.Length;
                    }
                    catch (Exception)
                    {
                    }
                    string title = selected.Text;
                    ItemType type;
                    switch (selected.Type)
                    {
                        case Renvetec.Api.Common.ButtonType.TvShow: type = Renvetec.Api.Common.ItemType.TvShow; break;
                        case Renvetec.Api.Common.ButtonType.SPECIAL_API_BUTTON_TYPE_DVD: type = Renvetec.Api.Common.ItemType.DVD; break;
                        case Renvetec.Api.Common.ButtonType.Movie: type = Renvetec.Api.Common.ItemType.Movie; break;
                        case Renvetec.Api.Common.ButtonType.SPECIAL_API_BUTTON_TYPE_BOXSET_VIDEO: type = Renvetec.Api.Common.ItemType.TV_SHOWS_COLLECTION; break;
                        default:
                            _isLoadingView = false;
                            yield break;
                    }
                    string databasePath = null;
                    
                    // The hash is looked up from the server path before the reset request, because
                    // RescrapToEmptyItem takes both the path and this hash.
                    yield return StartCoroutine(
                        ZappitiBusiness.Instance.GetHashFromDatabasePath(getPath.Path, s => { databasePath = s; })
                    );
                    Renvetec.Api.Common.Results.RescrapToEmptyResult onResult = null;
                    yield return StartCoroutine(
                        ZappitiClient.RescrapToEmptyItem(getPath.Path, databasePath, type, size, (r) => {onResult = r;})
                    );
                    // A null result or any non-success code clears the flag and shows a notice. No
                    // button is refreshed in that case.
                    if (onResult == null || onResult.ErrorCode != ErrorCode.Success)
                    {
                        NotifierHelper.Show("Messages.ScrapRequestError", NotificationType.Information);
                        _isLoadingView = false;
                        yield break;
                    }

                    // Only the buttons named by the server are redrawn, and the showcase is
                    // reloaded only if it is open.
                    ApplyButtonRefresh(onResult.ButtonToRefresh);

                    if (ShowcaseMenuComponent.IsShowcaseActive())
                    {
                        ShowcaseMenuComponent.Instance.AskToReloadShowcase();
                    }

                    _isLoadingView = false;
                }
            }
        }

        public void ReScrapSelected(Renvetec.Api.Common.Button selected)
        {
            StartCoroutine(ReScrapSelectedCoroutine(selected));
        }

        public void ReScrapToEmptySelected(Renvetec.Api.Common.Button selected)
        {
            StartCoroutine(ReScrapToEmptySelectedCoroutine(selected));
        }

        /// <summary>
        /// Opens the picture picker for a button. The try/finally clears `_isLoadingView` on every
        /// exit, including a failed instantiation, so no separate reset is needed before the early
        /// `yield break`.
        /// </summary>
        public IEnumerator SetPictureSelectedCoroutine(Renvetec.Api.Common.Button button)
        {
            if (_isLoadingView)
            {
                yield break;
            }

            try
            {
                _isLoadingView = true;
                NeoSetPictureComponent setPictureComponenet = null;
                yield return
                    StartCoroutine(
                        Prefabs.Instance.InstanciateAssetBundleView<NeoSetPictureComponent>(
                            "ContextualViews/NeoSetPictures/NeoSetPicture",
                            CanvasScaler,
                            (r) => { setPictureComponenet = r; }));
                if (setPictureComponenet == null)
                {
                    yield break;
                }
                
                setPictureComponenet.SelectedButton = button;

            }
            finally
            {
                _isLoadingView = false;
            }
        }

        public void SetPictureSelected(Renvetec.Api.Common.Button button)
        {
            StartCoroutine(SetPictureSelectedCoroutine(button));
        }

        public void SetPictureFromSagaSelected(Renvetec.Api.Common.Button button)
        {
            StartCoroutine(SetPictureFromSagaSelectedCoroutine(button));
        }

        /// <summary>
        /// Sets a group picture from a saga. It first asks the server to attach a saga to the
        /// current group menu while a loading overlay is shown. On success it opens the picture
        /// picker aimed at the group itself rather than the clicked button.
        /// </summary>
        public IEnumerator SetPictureFromSagaSelectedCoroutine(Renvetec.Api.Common.Button button)
        {
            if (_isLoadingView)
            {
                yield break;
            }

            _isLoadingView = true;

            ErrorCodeResult errorCode = null;
            LoadingOverlayComponent loadingOverlayComponent = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<LoadingOverlayComponent>("ContextualViews/PopupWindows/LoadingOverlay", Canvas, (r) => loadingOverlayComponent = r));
            if (loadingOverlayComponent == null)
            {
                // This exit clears _isLoadingView before leaving.
                _isLoadingView = false;
                yield break;
            }

            // The overlay is kept in `_overlay` and destroyed right after the server answers,
            // whether the answer succeeded or not.
            _overlay = loadingOverlayComponent;
            yield return StartCoroutine(ZappitiClient.SetGroupSaga(LastMenuComponent.Menu.Id, button.Id, (result) =>
                {
                    errorCode = result;
                }));
            Destroy(_overlay.gameObject);
            
            // A null result or a non-success code is treated as no saga being available, and the
            // picker is not opened.
            if (errorCode == null || !errorCode.ErrorCode.Equals(ErrorCode.Success))
            {
                NotifierHelper.Show("Messages.NoSagaAvailable", NotificationType.Information);
                _isLoadingView = false;
                yield break;
            }

            NeoSetPictureComponent setPictureComponenet = null;
            yield return
                StartCoroutine(
                    Prefabs.Instance.InstanciateAssetBundleView<NeoSetPictureComponent>(
                        "ContextualViews/NeoSetPictures/NeoSetPicture",
                        CanvasScaler,
                        (r) => { setPictureComponenet = r; }));
            if (setPictureComponenet == null)
            {
                // This exit clears _isLoadingView before leaving.
                _isLoadingView = false;
                yield break;
            }

            // The picker receives a synthetic group button built from the current menu id. The
            // picture chosen there therefore applies to the group.
            setPictureComponenet.SelectedButton = new Renvetec.Api.Common.Button
                {
                    Id = LastMenuComponent.Menu.Id,
                    Type = Renvetec.Api.Common.ButtonType.SPECIAL_API_BUTTON_TYPE_GROUP
                };

            _isLoadingView = false;
        }

        public void SetThisButtonAsGroupPicture(Renvetec.Api.Common.Button button)
        {
            StartCoroutine(SetThisButtonAsGroupPictureCoroutine(button));
        }

        /// <summary>
        /// Makes the given button's picture the picture of the group currently open. Outside a
        /// group, or while another view is loading, it does nothing.
        /// </summary>
        public IEnumerator SetThisButtonAsGroupPictureCoroutine(Renvetec.Api.Common.Button button)
        {
            if (!InGroup)
            {
                yield break;
            }

            if (_isLoadingView)
            {
                yield break;
            }

            _isLoadingView = true;
            var spIdButton = LastMenuComponent.Menu.Id;
            var idButton = button.Id;

            SetGroupPictureResult result = null;
            // The group is identified by the current menu id and the source picture by the button
            // id. For example, menu "G1" with button "M5" asks the server to use M5's picture for
            // G1.
            yield return StartCoroutine(ZappitiClient.SetGroupPicture(spIdButton, idButton, (r) => { result = r; }));

            // On failure only an error is shown. On success the server's list of buttons is
            // redrawn and an open showcase is asked to reload.
            if (result == null || !result.ErrorCode.Equals(ErrorCode.Success))
            {
                NotifierHelper.Show("Messages.SetPictureFailed", NotificationType.Error);

                _isLoadingView = false;
                yield break;
            }

            NotifierHelper.Show("Messages.SetPictureSucceed", NotificationType.Information);
            
            ApplyButtonRefresh(result.ButtonsToRefresh);

            if (ShowcaseMenuComponent.IsShowcaseActive())
            {
                ShowcaseMenuComponent.Instance.AskToReloadShowcase();
            }

            _isLoadingView = false;
        }

        /// <summary>
        /// Handles a chosen subtitle entry. It stores the entry's language on the collection and
        /// saves the configuration. It then resolves the media's local mounted path and downloads
        /// the subtitle there on a worker thread.
        /// </summary>
        private IEnumerator OnLangChoosenCoroutine(Renvetec.Api.Common.Button button, SubtitlesInfo[] subtitlesInfos, CollectionDate collectionDate, string databasePath, string selectedKey)
        {
            var subtitlesInfo = subtitlesInfos.FirstOrDefault(k => k.IDSubtitleFile == selectedKey);
            // An unknown key leaves the stored language unchanged. The configuration is still
            // saved either way, before any download is tried.
            if (subtitlesInfo != null)
            {
                collectionDate.SubtitleLanguage = subtitlesInfo.SubLanguageID;
            }
            ZappitiBusiness.Instance.SaveConfiguration();

            using (var mountResult = new MountResult())
            {
                // The path coroutine is stepped by hand, one MoveNext per frame, instead of
                // through StartCoroutine. Its callback copies the resolved mount into
                // `mountResult`, which the using block disposes at the end.
                var enumerator = _pathHelper.GetContextualMediaPathCoroutine(databasePath, true, cmp => mountResult.CopyFrom(cmp));
                while (enumerator.MoveNext())
                {
                    yield return null;
                }

                // Without a mounted path there is nowhere to write the file, so the user gets the
                // database path in a PathNotFound error.
                if (mountResult.MountedPath == null)
                {
                    NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("Messages.PathNotFound"), databasePath), NotificationType.Error);
                    yield break;
                }

                var openSubtitltesDownload = new OpenSubtitlesScraper();
                var downloaded = false;
                // The download runs inside ThreadedMethod so the main thread keeps rendering.
                // `downloaded` is written by the worker and read here only after WaitThreadOver
                // has finished.
                var threaded = new ThreadedMethod(() =>
                {
                    downloaded = openSubtitltesDownload.DownloadSub(selectedKey, mountResult.MountedPath, subtitlesInfo.SubLanguageID);
                }
                    );
                yield return StartCoroutine(threaded.WaitThreadOver());
                if (downloaded)
                {
                    NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("Messages.SubtitleDownloaded"), button.Text), NotificationType.Information);
                    // After a successful download, an open synopsis rechecks its local subtitles
                    // so the new file shows up.
                    if (CurrentSynopsis != null)
                    {
                        StartCoroutine(CurrentSynopsis.CheckLocalSubtitles());
                    }
                }
                else
                {
                    NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("Messages.SubtitleNotDownloaded"), button.Text), NotificationType.Error);
                }
            }
        }

        public void DownloadSelectedSubtitles(Renvetec.Api.Common.Button button)
        {
            StartCoroutine(GetSubtitleCoroutine(button));
        }

        /// <summary>
        /// Looks up trailers for a button and plays them with a helper from PlayerHelperFactory.
        /// `IsTrailerStarting` blocks a second lookup while one is in flight, but it is cleared
        /// before playback begins.
        /// </summary>
        private IEnumerator LaunchTrailerVideo(Renvetec.Api.Common.Button button)
        {
            if (IsTrailerStarting)
            {
                NotifierHelper.Show("Messages.TrailerAlreadyStarting", NotificationType.Information);
                yield break;
            }
            var trailerFound = false;
            using (new LoadingItem())
            {
                IsTrailerStarting = true;
                TrailersResult resultTrailer = null;
                yield return StartCoroutine(ZappitiClient.GetTrailers(button, s => resultTrailer = s));
              
                IsTrailerStarting = false;

                    if (resultTrailer != null)
                    {
                        // Playback is tried only when the response succeeded and contains
                        // trailers. In every other case `trailerFound` stays false.
                        if (ErrorCode.Success.Equals(resultTrailer.ErrorCode)
                            && resultTrailer.YoutubeTrailers != null)
                        {
                            {
                                var helperYoutube = PlayerHelperFactory.Create();
                                // The helper reports through its callback whether a trailer was
                                // actually played, and that value decides the message below.
                                yield return StartCoroutine(helperYoutube.PlayTrailer(resultTrailer.YoutubeTrailers, k => trailerFound = k));

                            }
                        }
                    }
            }

            // The not-found error is shown after the LoadingItem has been disposed, so it also
            // covers a failed lookup and an empty trailer list.
            if (!trailerFound)
            {
                NotifierHelper.Show("Messages.TrailerNotFound", NotificationType.Error);
            }
        }

        public void LaunchSelectedTrailer(Renvetec.Api.Common.Button button)
        {
            StartCoroutine(LaunchTrailerVideo(button));
        }

        /// <summary>
        /// Instantiates the synopsis play overlay and gives it the media. If the view cannot be
        /// created, nothing happens.
        /// </summary>
        private IEnumerator ShowPlayOverlay(Media mediaInfo)
        {
            SynopsisPlayerMediaComponent synoPlayerMediaCon = null;
            yield return
                StartCoroutine(
                    Prefabs.Instance.InstanciateAssetBundleView<SynopsisPlayerMediaComponent>(
                        "ContextualViews/PlayOverlay/SynopsisMedia", Canvas,
                        (r) => { synoPlayerMediaCon = r; }));
            if (synoPlayerMediaCon == null)
            {
                yield break;
            }

            synoPlayerMediaCon.Media = mediaInfo;
        }


        /// <summary>
        /// Fetches the media details for the button id and then shows the play overlay for them. A
        /// null button does nothing.
        /// </summary>
        public IEnumerator PlaySelectedCoroutine(Renvetec.Api.Common.Button button)
        {
            if (button == null)
            {
                yield break;
            }

            MediaResult mediaResult = null;
            yield return StartCoroutine(ZappitiClient.GetMedia(button.Id, (result) =>
                {
                    mediaResult = result;
                }));


            PlaySelectedMedia(mediaResult.MediaInfo);
        }

        public void PlaySelected(Renvetec.Api.Common.Button selected)
        {
            StartCoroutine(PlaySelectedCoroutine(selected));
        }

        /// <summary>
        /// A null media is ignored here, so callers with a failed lookup open no overlay.
        /// </summary>
        public void PlaySelectedMedia(Media mediaInfo)
        {
            if (mediaInfo == null)
            {
                return;
            }

            StartCoroutine(ShowPlayOverlay(mediaInfo));
        }
    }
}
