/*
 * Represents one media entry in the ScasErrorLoaderComponent's list and offers play, rescrap and
 * scrap-empty actions on it. Set fills the type and file name, sizes the name's StringBuffer and
 * stripes the rows; the scrap-empty control appears only for movies. Rescrap may first ask for the
 * video type, then opens the rescrap view, whose save reloads the list. Scrap-empty gathers hash,
 * size and technical info, asks the server to create an empty item while a loading overlay shows,
 * then refreshes the error count, list and showcase.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.PutInCache;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.AnalyseHelpers;
using Assets.Scripts.Helpers.AnalyseHelpers.MediaInfoHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.UI;
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using Ude;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Assets.Scripts.Components.ScasError;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Components.RescrapView;
using FileInfo = System.IO.FileInfo;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListElementScasMediaError : AbstractScrollListElementComponent<MediaScas, ScasErrorLoaderComponent>
    {
        public Text Type;
        public Text Path;
        public Image Background;
        public Selectable ScrapEmpty;
        public Selectable Identify;
        public UnityEngine.UI.Button PlayMovie;

        private ScasErrorLoaderComponent _dataContext;

        public override void Set(MediaScas model, int index, ScrollListComponent<MediaScas, ScasErrorLoaderComponent> parent)
        {
            _dataContext = parent.DataContext;
            Model = model;
            Index = index;
            ScrollListParent = parent;
            // The type is shown through the localization key "ItemType." plus the enum name.
            Type.text = LocalizationComponent.TranslateText("ItemType." + Model.Type);
            Path.text = PathHelper.GetFileName(Model.Path);
            // Width is at least a third of the screen; dividing by half the font size estimates a
            // character count, minus 3. Example: width 640 and font size 20 give 640 / 10 - 3 =
            // 61.
            float pathLenght = Path.preferredWidth > Screen.width / 3f ? Path.preferredWidth : Screen.width / 3f;
            Path.GetComponent<StringBuffer>().SizeInChars = (int)pathLenght / (Path.fontSize / 2) - 3;
            // Odd rows are light grey and even rows white, striping the list.
            Background.color = index % 2 != 0 ? new Color(0.8f, 0.8f, 0.8f, 1) : new Color(1, 1, 1, 1);
            ScrapEmpty.gameObject.SetActive(Model.Type.Equals(ItemType.Movie));
            SetPosition(index);
        }

        public override void Unfocused()
        {
        }

        public override void Focused()
        {
        }

        public void OnPlay()
        {
            // Only id, path and title are copied into the Media handed to the controller for
            // playback.
            Media media = new Media
            {
                Id = Model.Id,
                Path = Model.Path,
                Title = Model.Title
            };
            ZappitiController.Instance.PlaySelectedMedia(media);
        }

        public void OnRescrap()
        {
            StartCoroutine(ShowRescrapViewCoroutine());
        }

        private IEnumerator ShowWhatTypeIsThisVideoCoroutine()
        {
            // Only Movie, UDF and BDMV entries get the prompt; the chosen type overwrites
            // Model.Type before the rescrap view opens.
            if (Model.Type == ItemType.Movie
                || Model.Type == ItemType.UDF
                || Model.Type == ItemType.BDMV)
            {
                yield return ZappitiController.Instance.ShowWhatTypeIsThisVideoCoroutine
                    (delegate (ItemType selectedItem) { Model.Type = selectedItem; });
            }
        }

        private IEnumerator ShowRescrapViewCoroutine()
        {
            // The type prompt runs only when the RipAudioCodecHelper reports a connection to the
            // NAS server.
            if (RootController.Instance.RipAudioCodecHelper.IsCurrentlyConnectedToRenvetecNasServer())
            {
                yield return StartCoroutine(ShowWhatTypeIsThisVideoCoroutine());
            }

            ZappitiBusiness.Instance.IdentifyAfterRescrapState.ResetState();
            RescrapViewComponent view = null;
            yield return StartCoroutine(Prefabs.Instance
                .InstanciateAssetBundleView<RescrapViewComponent>(
                    "ContextualViews/Rescrap/RescrapView",
                    ZappitiController.Instance.Canvas,
                    delegate (RescrapViewComponent result) { view = result; }
                )
            );

            // If the view could not be created, the coroutine stops quietly.
            if (view == null)
                yield break;

            // Saving in the rescrap view reloads this error list, and the view receives the entry
            // to work on.
            view.OnSave.AddListener(_dataContext.Reload);
            view.Media = Model;
        }

        public void OnScrapEmpty()
        {
            // Same rule as Set, which shows the ScrapEmpty control only for movies.
            if (Model.Type != ItemType.Movie)
            {
                return;
            }

            StartCoroutine(ScrapEmptyCoroutine());
        }

        private IEnumerator ScrapEmptyCoroutine()
        {
            string hashToSend = null;
            // The hash is looked up from the database path before anything else and sent with the
            // create request.
            yield return StartCoroutine(ZappitiBusiness.Instance
                .GetHashFromDatabasePath(Model.Path,
                    delegate(string s) { hashToSend = s; }
                )
            );

            TechnicalInfo technicalInfo = null;
            long size = 0;
            AbstractPathHelper pathHelper = PathHelperFactory.Create();
            AbstractMediaInfoHelper mediaInfoHelper = FactoryMediaInfoHelper.Create();
            // The using block keeps the MountResult until WaitThreadOver has returned, so it is
            // disposed only after the worker thread has finished with the mounted path.
            using (MountResult sizeLocalCachePath = new MountResult())
            {
                yield return StartCoroutine(pathHelper.GetContextualMediaPathCoroutine(Model.Path, true,
                            delegate (MountResult cmp)
                            {
                                sizeLocalCachePath.CopyFrom(cmp);
                            })
                        );

                string contextualMediaPath = sizeLocalCachePath.MountedPath;

                // Get Technical Info if any and get size
                ThreadedMethod sizeFile = new ThreadedMethod(delegate ()
                {
                    // This runs on a worker thread; an empty mounted path leaves size at 0 and
                    // technicalInfo null, and those values are still sent below.
                    if (string.IsNullOrEmpty(contextualMediaPath))
                    {
                        return;
                    }

                    FileInfo fileInfoObject = new FileInfo(contextualMediaPath);
                    if (fileInfoObject != null)
                    {
                        size = fileInfoObject.Length;
                    }

                    technicalInfo = AnalyseHelper.GetInfo(contextualMediaPath, size,
                        new System.Globalization.CultureInfo(ZappitiBusiness.Instance.Settings.Language), mediaInfoHelper);
                });
                // The coroutine waits here until the thread ends, so size and technicalInfo are
                // set before the request is built.
                yield return StartCoroutine(sizeFile.WaitThreadOver());
            }

            LoadingOverlayComponent overlay = null;
            yield return StartCoroutine(Prefabs.Instance
                .InstanciateAssetBundleView<LoadingOverlayComponent>(
                    "ContextualViews/PopupWindows/LoadingOverlay",
                    ZappitiController.Instance.Canvas,
                    delegate (LoadingOverlayComponent result) { overlay = result; }
                )
            );
            if(overlay == null)
                yield break;

            CreateEmptyResult onAction = null;
            // The server is asked to create an empty item from the path, hash, type, technical
            // info and size.
            yield return StartCoroutine(ZappitiClient.CreateEmptyItem(Model.Path, hashToSend, Model.Type, technicalInfo, size,
                delegate (CreateEmptyResult result)
                {
                    onAction = result;
                }));

            if (overlay != null)
                overlay.Destroy();

            // A null result counts as failure: the user sees an error notification and nothing is
            // refreshed or removed.
            if (onAction == null || onAction.ErrorCode != ErrorCode.Success)
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.UnableToAddTheVideo"), NotificationType.Error);
                yield break;
            }

            // On success the count is refreshed first, then the entry leaves the container, the
            // returned button is refreshed, the list reloads and an active showcase is asked to
            // reload.
            yield return StartCoroutine(UpdateMediaScassErrorCount());
            _dataContext.ScasErrElemContainer.Remove(Model);
            ZappitiController.Instance.ApplyButtonRefresh(onAction.ButtonToRefresh);
            _dataContext.Reload();

            if (ShowcaseMenuComponent.IsShowcaseActive())
            {
                ShowcaseMenuComponent.Instance.AskToReloadShowcase();
            }
        }

        /// <summary>
        /// The server count is stored in the controller only on a successful result; otherwise the
        /// previous count stays.
        /// </summary>
        private IEnumerator UpdateMediaScassErrorCount()
        {
            CountMediaScasErrorResult count = null;
            yield return StartCoroutine(ZappitiClient.CountScasMediaError(
                delegate (CountMediaScasErrorResult result) { count = result; }
            ));
            if (count != null && count.ErrorCode == ErrorCode.Success)
            {
                ZappitiController.Instance.MediaScasErrorCount = count.CountMedias;
            }
        }

        /// <summary>
        /// Same mount-and-analyse steps as ScrapEmptyCoroutine, but with false as the second path
        /// argument and the file length read directly. The info goes to onResult, which receives
        /// null for an empty path. A null path helper ends the coroutine without calling onResult.
        /// </summary>
        private IEnumerator GetClientTechnicalInformation(Action<TechnicalInfo> onResult)
        {
            TechnicalInfo technicalInfo = null;
            AbstractPathHelper pathHelper = PathHelperFactory.Create();
            AbstractMediaInfoHelper mediaInfoHelper = FactoryMediaInfoHelper.Create();
            if (pathHelper == null)
            {
                yield break;
            }

            using (MountResult sizeLocalCachePath = new MountResult())
            {
                yield return StartCoroutine(pathHelper.GetContextualMediaPathCoroutine(Model.Path, false,
                            delegate (MountResult cmp)
                            {
                                sizeLocalCachePath.CopyFrom(cmp);
                            })
                        );

                var contextualMediaPath = sizeLocalCachePath.MountedPath;

                ThreadedMethod threadGetInfo = new ThreadedMethod(delegate ()
                {
                    if (string.IsNullOrEmpty(contextualMediaPath))
                    {
                        return;
                    }

                    CultureInfo culture = new CultureInfo(ZappitiBusiness.Instance.Settings.Language);
                    FileInfo fileInfoObject = new FileInfo(contextualMediaPath);
                    technicalInfo = AnalyseHelper.GetInfo(contextualMediaPath, fileInfoObject.Length, culture, mediaInfoHelper);
                });

                yield return StartCoroutine(threadGetInfo.WaitThreadOver());
            }

            if (onResult != null)
                onResult.Invoke(technicalInfo);
        }
    }
}
