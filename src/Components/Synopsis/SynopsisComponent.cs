/*
 * Builds and runs the Unity detail panel for one media item. It fills the title, people, year,
 * synopsis, language and subtitle texts, loads the poster, a static or animated background and the
 * format logos, moves to neighbouring items with slide tweens, and opens a play overlay. Start
 * places the panel, adds the slide tweens, waits for Init and then plays the entry tween; Init
 * fills the texts and starts the poster, background, subtitle, technical-info and logo coroutines.
 * Shared flags tie these coroutines together: the poster waits for fade-in, logos wait for the
 * poster and fade-in, and loaders stop once IsSwitchingSynopsis is set. Technical info can be
 * merged or replaced from a server reply, after which the texts, the menu button and the logos are
 * refreshed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Background;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Controllers.ToolTips;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.AnalyseHelpers;
using Assets.Scripts.Helpers.AnalyseHelpers.MediaInfoHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Helpers.ScreenHelpers;
using Assets.Scripts.Helpers.TechnicalInformation;
using Assets.Scripts.Models;
using Assets.Scripts.Theme;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Component = UnityEngine.Component;
using Random = UnityEngine.Random;
using Renvetec.Api.Common.Helpers;
using FileInfo = System.IO.FileInfo;

namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// Derives from the menu base class, so the controller can fade it in and out through the
    /// FadeIn, FadeOut and OnFadeInCompleted overrides below.
    /// </summary>
    public class SynopsisComponent : Menu.AbstractMenuComponent
    {
        /// <summary>
        /// Starts signalled and auto-resets, so it acts as a one-at-a-time gate for
        /// LoadLogoCoroutine. A run takes the signal with a zero-timeout WaitOne that is polled
        /// each frame, and its finally block sets the signal again, so two overlapping runs cannot
        /// both clear and fill LogoContainer.
        /// </summary>
        private readonly AutoResetEvent _isShowingLogo = new AutoResetEvent(true);
        /// <summary>
        /// Shared name budget for directors and actors in Init, counted down across both lists.
        /// Directors stop at 2 and actors at 4, so the budget only reaches zero when exactly 2
        /// directors and 4 actors were taken.
        /// </summary>
        private const int NbInstanciablePerson = 6;
        public Image PosterImage;
        public UnityEngine.UI.Button PosterButton;
        public UnityEngine.UI.Text Synopsis;
        public RectTransform TitleContainer;
        public UnityEngine.UI.Text Title;
        public GameObject ActorsContainer;
        public GameObject DirectorsContainer;
        public UnityEngine.UI.Text Duration;
        public UnityEngine.UI.Text Aired;
        public GameObject LogoContainer;
        public Rater Rater;
        public SeenStateComponent SeenStatePanel;
        public GameObject LanguagePanel;
        public GameObject SubtitlesPanel;
        public GameObject MainPanel;

        /// <summary>
        /// Holds the play overlay instance created by ShowPlayOverlay.
        /// </summary>
        public GameObject OverSyno { get; set; }
        /// <summary>
        /// Asked from the controller for this game object on every read and never cached.
        /// </summary>
        public int MenuIndex { get { return ZappitiController.Instance.GetMenuIndex(gameObject); } }

        public UnityEngine.UI.Text Season;
        public UnityEngine.UI.Text Episode;
        public RectTransform EpisodeContainer;

        public GameObject TextPrefab;
        public GameObject LogoPrefab;

        public Canvas Canvas;

        private GameObject _directors;
        private GameObject _actors;

        /// <summary>
        /// Set to true once the play overlay exists, and LaunchOverAction refuses to open another
        /// while it is true. Nothing in this class sets it back to false.
        /// </summary>
        public bool IsOverlayPlayerOn;

        /// <summary>
        /// Must be assigned before Unity calls Start, because Start reads Media.Type to place the
        /// panel and then passes Media to Init.
        /// </summary>
        public Media Media { get; set; }
        /// <summary>
        /// Becomes true when an entry slide tween finishes, when Refresh runs, or when Init fails.
        /// Poster loading, logo loading, navigation and the play overlay all wait on it.
        /// </summary>
        public bool IsFadeInCompleted { get; private set; }
        /// <summary>
        /// Set by AnimateOut when this synopsis starts leaving. The poster and background loaders
        /// return at their next check, so they do not write into a panel that is being replaced.
        /// </summary>
        public bool IsSwitchingSynopsis { get; private set; }
        /// <summary>
        /// These completed flags keep their loaders from running twice. They are set in finally
        /// blocks, so an early exit still counts as done. ResetFlags clears them when new media
        /// brings a different picture.
        /// </summary>
        public bool IsShowPosterCompleted { get; private set; }
        public bool IsShowBackgroundCompleted { get; private set; }
        public bool IsShowLogoCompleted { get; private set; }
        /// <summary>
        /// Chooses the entry tween at the end of Start: null or empty plays the default panel
        /// tween, and any other value is used directly as a tween name.
        /// </summary>
        public string AnimationDirection { get; set; }

        /// <summary>
        /// Runtime sprite owned by this component; OnDestroy detaches it from PosterImage and
        /// destroys it.
        /// </summary>
        private Sprite _posterSprite;
        public int MediaIdIndex;
        public Renvetec.Api.Common.Button Button;

        /// <summary>
        /// Kept so OnDestroy can stop an Init that is still running.
        /// </summary>
        private Coroutine _initCoroutine;
        private RepeatScrollComponent _repeatScrollComponent;
        private ViewComponent _viewComponent;
        private TweenRectTransform _fromLeft;
        private TweenRectTransform _fromRight;
        /// <summary>
        /// Chosen per media type in Init and used for the poster and background sizes requested
        /// from the picture cache. It stays null for any media type other than movie, series and TV
        /// episode.
        /// </summary>
        private SynopsisSettings _synoSettings;
        /// <summary>
        /// Checked in OnDestroy so a running help wizard can be ended.
        /// </summary>
        private WizardComponent wizard;

        /// <summary>
        /// Indicate if the media info scan is still in progress
        /// </summary>
        public bool IsMediaInfoInProgress { get; set; }

        /// <summary>
        /// Fills the panel from the media and then starts the asynchronous loaders. All text fields
        /// are set in a single try block. If anything there throws, the error is logged, fade-in is
        /// marked complete so every waiter is released, the controller goes back to the previous
        /// menu, and the coroutine stops. C# does not allow yield return inside a try that has a
        /// catch, which is why the loading coroutines start after that block.
        /// </summary>
        private IEnumerator Init(Media media)
        {
            Media = media;

            // Navigation and play handlers are wired only on the first Init, because Init runs
            // again on every Refresh.
            if (_viewComponent == null)
            {
                _viewComponent = GetComponent<ViewComponent>();
                _viewComponent.OnLeft.AddListener(ShowPreviousSynopsis);
                _viewComponent.OnRight.AddListener(ShowNextSynopsis);
                _viewComponent.OnPlay.AddListener(LaunchOverAction);
            }

            // This runs on every Init, so the listener is removed first to keep a single one on
            // the poster button. LaunchOverAction checks IsOverlayPlayerOn, so clicks after the
            // first do nothing until it is reset.
            PosterButton.onClick.RemoveListener(LaunchOverAction);
            PosterButton.onClick.AddListener(LaunchOverAction);

            // Cleared so that a media type with no matching case leaves it null instead of keeping
            // the previous media's settings.
            _synoSettings = null;

            switch (Media.Type)
            {
                case MediaType.Movie:
                case MediaType.Series:
                    _synoSettings = ZappitiBusiness.Instance.ThemeSettings.MovieSynopsisSettings;
                    break;
                case MediaType.TVEpisode:
                    _synoSettings = ZappitiBusiness.Instance.ThemeSettings.TVEpisodeSynopsisSettings;
                    break;
            }

            try
            {
                var nbPersonsLeft = NbInstanciablePerson;

                var people = new List<string>();

                // Old name texts are removed before one new text object is created, so a rerun of
                // Init does not stack entries.
                DirectorsContainer.ClearChilds();

                if (Media.Directors != null)
                {
                    _directors = GUIHelper.Instanciate(TextPrefab, DirectorsContainer);

                    // Empty names are skipped without using budget, and the loop stops at two
                    // names. Example: directors "A", "", "B", "C" give "A" and "B" on separate
                    // lines and leave 4 of the budget for actors.
                    foreach (var director in Media.Directors)
                    {
                        if (string.IsNullOrEmpty(director)) continue;
                        people.Add(director);
                        nbPersonsLeft--;
                        if (people.Count == 2 || nbPersonsLeft == 0)
                            break;
                    }

                    // Line spacing is tightened for every assets package except the one named
                    // here. The same test below decides whether titles are upper-cased.
                    if (ZappitiBusiness.Instance.ThemeSettings.AssetsPackageName != "Aurora")
                    {
                        _directors.GetComponent<UnityEngine.UI.Text>().lineSpacing = 0.89f;
                    }


                    _directors.GetComponent<UnityEngine.UI.Text>().text = string.Join(Environment.NewLine, people.ToArray());
                }

                ActorsContainer.ClearChilds();

                // The list is reused for actors, so it is emptied here; nbPersonsLeft keeps
                // whatever the directors left.
                people.Clear();

                if (Media.Actors != null)
                {
                    _actors = GUIHelper.Instanciate(TextPrefab, ActorsContainer);

                    // Stops at four actors or as soon as the shared budget is spent.
                    foreach (var actor in Media.Actors)
                    {
                        if (string.IsNullOrEmpty(actor)) continue;
                        people.Add(actor);
                        nbPersonsLeft--;
                        if (people.Count == 4 || nbPersonsLeft == 0)
                            break;
                    }

                    if (ZappitiBusiness.Instance.ThemeSettings.AssetsPackageName != "Aurora")
                    {
                        _actors.GetComponent<UnityEngine.UI.Text>().lineSpacing = 0.89f;
                    }


                    _actors.GetComponent<UnityEngine.UI.Text>().text = string.Join(Environment.NewLine, people.ToArray());
                }

                switch (Media.Type)
                {
                    case MediaType.Movie:
                    case MediaType.Series:

                        if (ZappitiBusiness.Instance.ThemeSettings.AssetsPackageName != "Aurora")
                        {
                            // Upper-casing uses the invariant culture, so the title does not
                            // change with the device language.
                            Title.text = Media.Title.ToUpperInvariant();
                        }
                        else
                        {
                            Title.text = Media.Title;
                        }
                        break;

                    case MediaType.TVEpisode:

                        if (ZappitiBusiness.Instance.ThemeSettings.AssetsPackageName != "Aurora")
                        {
                            // Episodes show the show name as the title and move the episode title
                            // into the Episode line. Example: episode 3 titled "Pilot" gives "3 :
                            // Pilot".
                            Title.text = Media.TvShowName.ToUpperInvariant();
                        }
                        else
                        {
                            Title.text = Media.TvShowName;
                        }

                        // The season label is the translated word followed by the number; a
                        // translation "Season" and season 2 give "Season 2".
                        Season.text = string.Format("{0} {1}", LocalizationComponent.TranslateText("Synopsis.Season"), Media.Season);
                        Episode.text = string.Format("{0} : {1}", Media.Episode, Media.Title);
                        break;
                }

                Synopsis.text = Media.Synopsis;
                // The scroll coroutine starts only on the first Init that finds the component.
                // Later Inits just replace the text it scrolls.
                if (_repeatScrollComponent == null)
                {
                    _repeatScrollComponent = GetComponentInChildren<RepeatScrollComponent>();
                    if (_repeatScrollComponent != null)
                        StartCoroutine(_repeatScrollComponent.DoScroll());
                }
                if (Media.Aired.HasValue)
                {
                    // Aired holds ticks, and only the year is shown, formatted with the invariant
                    // culture.
                    var date = new DateTime(Media.Aired.Value);
                    Aired.text = date.Year.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    Aired.text = string.Empty;
                }

                Rater.SetRating(Media.Rating100);
                SeenStatePanel.SetSeenState(Media.SeenState);

                // Fills the duration, language and subtitle panels from the technical info already
                // on the media, before any server update arrives.
                RefreshTechnicalInfos();
            }
            catch (Exception ex)
            {
                Debug.LogError("Something got wrong when parsing media");
                Debug.LogError(ex);

                IsFadeInCompleted = true;

                ZappitiController.Instance.GoToPreviousMenu();

                yield break;
            }

            // Load the poster first if it is already in cache
            yield return StartCoroutine(LoadPoster(true));

            // Starts the full poster load, which waits for fade-in and returns at once if the
            // cached pass above already completed, and also reloads the background.
            RefreshBackgroundAndPoster();

            // Subtitles, server-side technical info and logos run as separate coroutines that are
            // not awaited, so Start's entry tween begins without them.
            StartCoroutine(CheckLocalSubtitles());

            StartCoroutine(SetTechnicalInfo());

            StartCoroutine(LoadLogoCoroutine());
        }

        /// <summary>
        /// Public so callers can reload both pictures. The poster part returns immediately if
        /// IsShowPosterCompleted is already set.
        /// </summary>
        public void RefreshBackgroundAndPoster()
        {
            StartCoroutine(LoadPoster(false));
            RefreshBackground();
        }

        /// <summary>
        /// Loads the static background through the picture cache and hands it to the shared
        /// background manager if this is still the current synopsis, then tries an animated
        /// background. The finally block marks the background done even on an early exit, such as a
        /// null Button, so only RefreshBackground can trigger another load.
        /// </summary>
        private IEnumerator LoadBackground()
        {
            // The overlay image is applied before the guards so that it is set even when the
            // background itself is skipped.
            ZappitiController.Instance.OverlayManager.SetImage(OverlayImage.name, OverlayImage);

            if (IsSwitchingSynopsis) yield break;
            if (IsShowBackgroundCompleted) yield break;

            try
            {
                if (Button == null) yield break;

                // This reduces to: load the still image unless animated backgrounds are allowed
                // and this button's video is already playing. Returning to an item whose video is
                // running therefore does not place a still picture over it.
                if (!IsAnimatedBackgroundAllowed() || (IsAnimatedBackgroundAllowed() && !IsSameVideoPlaying()))
                {
                    //Set a default BackgroundTexture
                    yield return StartCoroutine(ZappitiBusiness.Instance.GetSprite(Media.Background, PictureTypeEnum.Background, _synoSettings.BackgroundWidth, _synoSettings.BackgroundHeight,
                  result => BackgroundTexture = result, true));

                    if (BackgroundTexture == null) yield break;
                    if (IsSwitchingSynopsis) yield break;

                    // Another synopsis may have become current while the picture was loading, and
                    // only the current one may replace the shared background.
                    if (ZappitiController.Instance.CurrentSynopsis == this)
                        ZappitiController.Instance.BackgroundManager.SetImage(Media.Background, BackgroundTexture);

                    this.RunTween("FadeInBackground");
                }

                //Check if we have to switch background by an animated background
                //Permet de changer les backgrounds en fonction d'un background animé
                var animatedBackgroundHelper = new AnimatedBackgroundHelper();
                // CheckAnimatedBackground runs inside the try, so IsShowBackgroundCompleted is set
                // only after it has finished too.
                if (animatedBackgroundHelper.IsAnimatedBackgroundsAvailable())
                    yield return CheckAnimatedBackground();
            }
            finally
            {
                IsShowBackgroundCompleted = true;
            }
        }

        /// <summary>
        /// Both the button and the global setting must enable animated backgrounds.
        /// </summary>
        private bool IsAnimatedBackgroundAllowed()
        {
            return Button.IsAnimatedBackgroundEnabled &&
                   ZappitiBusiness.Instance.Settings.IsAnimatedBackgroundEnabledByDefault;
        }

        /// <summary>
        /// Returns true when the ticks fall earlier than the given number of days before the
        /// current UTC time. Example: a check made 30 hours ago with days 1 is earlier than the
        /// 24-hour deadline, so it returns true.
        /// </summary>
        private bool IsDeadLineMet(long ticksToTest,int days)
        {
            var deadLine = DateTime.UtcNow;
            deadLine = deadLine.AddDays(-days);
            return ticksToTest < deadLine.Ticks;
        }

        /// <summary>
        /// Decides whether to ask the server for animated background info. With no id on the
        /// button, a check less than a day old is skipped and any other case needs a check. With an
        /// id and a cached file, a check is needed only if none was ever made or the last one is
        /// more than three days old. With an id but no cached file, a check is always needed.
        /// </summary>
        private bool IsCheckAnimatedBackgroundNeeded(bool isAnimatedBackgroundFileExists, bool isAnimatedBackgroundInButton)
        {
            //One day deadline when there is no background in the button
            if (!isAnimatedBackgroundInButton)
            {

                // A null LastTimeAnimatedBackgroundChecked means it was never checked, so the
                // check is needed.
                if (Button.LastTimeAnimatedBackgroundChecked.HasValue && !(IsDeadLineMet(Button.LastTimeAnimatedBackgroundChecked.Value, 1)))
                {
                    return false;
                }
            }

            // regular case
            else if (isAnimatedBackgroundFileExists)
            {
                return !Button.LastTimeAnimatedBackgroundChecked.HasValue || IsDeadLineMet(Button.LastTimeAnimatedBackgroundChecked.Value, 3);
            }
            // Reached when there is no id and the last check is missing or over a day old, or when
            // there is an id but the file is not cached.
            return true;
        }


        /// <summary>
        /// Compares the cache path this button's video would have with the path the background
        /// swapper is currently playing. A button with no id never matches. The background manager
        /// is cast to BackgroundsSwapperComponent.
        /// </summary>
        private bool IsSameVideoPlaying()
        {
            if (string.IsNullOrWhiteSpace(Button.AnimatedBackgroundId))
                return false;

            var animatedBackgroundFilename = Button.AnimatedBackgroundId + ".mp4";
            var animatedBackgroundFilePath = Path.Combine(BusinessPath.AnimatedBackgroundPath, animatedBackgroundFilename);

            var zbackgroundManager = (ZappitiController.Instance.BackgroundManager) as BackgroundsSwapperComponent;

            return zbackgroundManager.CurrentPlayingVideoPath == animatedBackgroundFilePath;
        }

        /// <summary>
        /// Builds the expected cache path from the button's id and asks the server when
        /// IsCheckAnimatedBackgroundNeeded says so. It downloads the file when it is missing or
        /// older than the server's modification time, and then plays it if this synopsis is still
        /// the current one.
        /// </summary>
        private IEnumerator CheckAnimatedBackground()
        {
            //Replace the background by the animated background if one is available

            if (Button == null || !(IsAnimatedBackgroundAllowed())) yield break;

            var isAnimatedBackgroundInButton = !string.IsNullOrWhiteSpace(Button.AnimatedBackgroundId);
            // With no id the file name is empty, so the path is the cache folder itself and
            // File.Exists returns false.
            var animatedBackgroundFilename = isAnimatedBackgroundInButton ? Button.AnimatedBackgroundId + ".mp4" : "";
            var animatedBackgroundFilePath = Path.Combine(BusinessPath.AnimatedBackgroundPath, animatedBackgroundFilename);
            var isAnimatedBackgroundFileExists = File.Exists(animatedBackgroundFilePath);

            //Check if we have to make a request, get the file and change the state of the gameobject Button
            var isCheckAnimatedBackgroundNeeded = IsCheckAnimatedBackgroundNeeded(isAnimatedBackgroundFileExists, isAnimatedBackgroundInButton);
            GetAnimatedBackgroundInfoResult animatedBackgroundInfo = null;
            if (isCheckAnimatedBackgroundNeeded)
            {
                // A failed request or a reply with no id leaves animatedBackgroundInfo null and
                // ends the coroutine here, keeping any id the button already has.
                yield return StartCoroutine(GetAnimatedBackgroundInfo((GetAnimatedBackgroundInfoResult k) => animatedBackgroundInfo = k));
                if (animatedBackgroundInfo == null || string.IsNullOrWhiteSpace(animatedBackgroundInfo.AnimatedBackgroundId)) yield break;

                //A background has been found ! let's download it and save it in cache
                Button.AnimatedBackgroundId = animatedBackgroundInfo.AnimatedBackgroundId;
                animatedBackgroundFilename = animatedBackgroundInfo.AnimatedBackgroundId + ".mp4";
                animatedBackgroundFilePath = Path.Combine(BusinessPath.AnimatedBackgroundPath, animatedBackgroundFilename);
            }

            // Reached without a request when no check is due, so a button that never had an id
            // stops here.
            if (string.IsNullOrWhiteSpace(Button.AnimatedBackgroundId)) yield break;

            //Download the file
            if (!isAnimatedBackgroundFileExists)
            {
                yield return StartCoroutine(DownloadAnimatedBackground(animatedBackgroundFilename, animatedBackgroundFilePath));
            }
            else if (animatedBackgroundInfo != null)
            {
                // A cached file created before the server's last modification time is downloaded
                // again. When no fresh info was fetched, the cached file is used as it is.
                if (File.GetCreationTimeUtc(animatedBackgroundFilePath).Ticks < animatedBackgroundInfo.LastModificationTicks)
                {
                    yield return StartCoroutine(DownloadAnimatedBackground(animatedBackgroundFilename, animatedBackgroundFilePath));
                }
            }

            // Plays the file whether or not a download happened in this pass.
            if (ZappitiController.Instance.CurrentSynopsis == this)
                ((ZappitiController.Instance.BackgroundManager) as BackgroundsSwapperComponent).SetAnimatedBackground(Media.Title, animatedBackgroundFilePath);
        }

        /// <summary>
        /// Passes the button's animated background id and the button Id to the overload below,
        /// which saves the file under the given file name in the same cache folder.
        /// </summary>
        private IEnumerator DownloadAnimatedBackground(string animatedBackgroundFilename, string animatedBackgroundFilePath)
        {
            yield return DownloadAnimatedBackground(Button.AnimatedBackgroundId, animatedBackgroundFilename, Button.Id, res => animatedBackgroundFilePath = res);
        }

        /// <summary>
        /// Calls the callback only for a successful reply with a non-null id; otherwise the
        /// caller's variable keeps its previous value.
        /// </summary>
        private IEnumerator GetAnimatedBackgroundInfo(Action<GetAnimatedBackgroundInfoResult> animatedBackgroundId)
        {
            GetAnimatedBackgroundInfoResult getAnimatedBackgroundInfoResult = null;
            yield return ZappitiClient.GetAnimatedBackgroundInfo(Button.Id, result => getAnimatedBackgroundInfoResult = result);
            if (getAnimatedBackgroundInfoResult == null || getAnimatedBackgroundInfoResult.ErrorCode != ErrorCode.Success)
                yield break;

            if (getAnimatedBackgroundInfoResult.AnimatedBackgroundId != null)
                animatedBackgroundId?.Invoke(getAnimatedBackgroundInfoResult);
        }

        /// <summary>
        /// Requests the base64 video for the id and button, decodes it, removes older cached
        /// versions for the same item and writes the new file. The callback receives null on a
        /// failed request or an empty payload, and the saved path on success.
        /// </summary>
        private IEnumerator DownloadAnimatedBackground(string animatedBackgroundId, string animatedBackgroundFileName, Guid buttonGuid, Action<string> animatedBackgroundFilePath)
        {
            string animatedBackgroundFile = null;
            GetAnimatedBackgroundResult getAnimatedBackgroundResult = null;
            yield return ZappitiClient.GetAnimatedBackground(animatedBackgroundId, buttonGuid, result => getAnimatedBackgroundResult = result);
            if (getAnimatedBackgroundResult == null || getAnimatedBackgroundResult.ErrorCode != ErrorCode.Success)
            {
                animatedBackgroundFilePath?.Invoke(null);
                yield break;
            }

            if (getAnimatedBackgroundResult.BytesInBase64 != null)
            {
                // Decoding happens before the old files are deleted, so a malformed payload throws
                // without emptying the cache.
                var animatedBackgroundInBytes = Convert.FromBase64String(getAnimatedBackgroundResult.BytesInBase64);
                CleandOldAnimatedBackgroundForItem(animatedBackgroundId);
                animatedBackgroundFile = SaveAnimatedBackgroundInCache(animatedBackgroundFileName, animatedBackgroundInBytes);
                animatedBackgroundFilePath?.Invoke(animatedBackgroundFile);
            }
            else
            {
                animatedBackgroundFilePath?.Invoke(null);
            }

            animatedBackgroundFilePath?.Invoke(animatedBackgroundFile);
        }

        /// <summary>
        /// Writes the bytes into the animated background cache folder, replacing any file with the
        /// same name, and returns the full path. An empty name returns null and writes nothing.
        /// </summary>
        public string SaveAnimatedBackgroundInCache(string animatedBackgroundFileName, byte[] data)
        {
            if (string.IsNullOrEmpty(animatedBackgroundFileName))
                return null;
            var animatedBackgroundFilePath = Path.Combine(BusinessPath.AnimatedBackgroundPath, animatedBackgroundFileName);
            File.WriteAllBytes(animatedBackgroundFilePath, data);
            return animatedBackgroundFilePath;
        }

        /// <summary>
        /// Deletes cached files whose names start with the first two underscore-separated parts of
        /// the id. Example: id "a_b_c" gives the pattern "a_b*", which matches both "a_b_c.mp4" and
        /// "a_b_old.mp4". An id with no underscore deletes nothing and returns false.
        /// </summary>
        private bool CleandOldAnimatedBackgroundForItem(string newAnimatedBackgroundId)
        {
            var animatedBackgroundSplited = newAnimatedBackgroundId.Split('_');
            if (animatedBackgroundSplited.Length < 2)
                return false;

            var pattern = animatedBackgroundSplited[0] + "_" + animatedBackgroundSplited[1] + "*";
            var cachedAnimatedBackgroundFiles = new DirectoryInfo(BusinessPath.AnimatedBackgroundPath).GetFiles(pattern);
            foreach (var cachedAnimatedBackgroundFile in cachedAnimatedBackgroundFiles)
                cachedAnimatedBackgroundFile.Delete();
            return true;
        }

        /// <summary>
        /// Works only when the last menu is a row or genre view. GetMedias returns the neighbours
        /// of the current media, with the previous one at index 0, and Guid.Empty means there is
        /// none. The panel leaves to the right and the next synopsis is told to enter with the
        /// FromLeft tween.
        /// </summary>
        private void ShowPreviousSynopsis()
        {
            if (ZappitiController.Instance.LastMenuComponent.Menu.Code != MenuCode.Row && ZappitiController.Instance.LastMenuComponent.Menu.Code != MenuCode.GenreComponent) return;
            if (IsSwitchingSynopsis || !IsFadeInCompleted) return;
            var media = ZappitiController.Instance.LastMenuComponent.GetMedias(Media.Id, false);
            if (media[0].Equals(Guid.Empty)) return;
            AnimateOut(Components.AnimationDirection.OnRight, media[0], true, _fromLeft.Name);
        }

        /// <summary>
        /// Appelée pour afficher un autre synopsis
        /// </summary>
        public void ShowNextSynopsis()
        {
            // Same checks as ShowPreviousSynopsis, but it reads index 2 for the following media.
            if (ZappitiController.Instance.LastMenuComponent.Menu.Code != MenuCode.Row && ZappitiController.Instance.LastMenuComponent.Menu.Code != MenuCode.GenreComponent) return;
            if (IsSwitchingSynopsis || !IsFadeInCompleted) return;
            var media = ZappitiController.Instance.LastMenuComponent.GetMedias(Media.Id, false);
            if (media[2].Equals(Guid.Empty)) return;
            //si on affiche le 2e élément on va l'animer sur la gauche en partant de la droite
            AnimateOut(Components.AnimationDirection.OnLeft, media[2], true, _fromRight.Name);
        }

        /// <summary>
        /// Sends the panel off screen by reusing a slide tween with its target set to its own start
        /// point, so _fromLeft, for example, moves from the resting position to one reference width
        /// to the left. Replacing OnCompleted removes the OnFadeInCompleted listener and instead
        /// opens the target synopsis once the slide ends. The background fades out at the same
        /// time.
        /// </summary>
        public void AnimateOut(AnimationDirection direction, object media, bool destroyAfter = true, string animationdirection = null)
        {
            // Set first so that navigation, the loaders and the play overlay stop reacting while
            // the panel leaves.
            IsSwitchingSynopsis = true;

            switch (direction)
            {
                case Components.AnimationDirection.OnLeft:
                    _fromLeft.ToPosition = _fromLeft.FromPosition;
                    _fromLeft.Method = TweenMethod.To;
                    _fromLeft.OnCompleted = new UnityEvent();
                    _fromLeft.OnCompleted.AddListener(() => OnAnimateOutCompleted(media, destroyAfter, animationdirection));
                    _fromLeft.DoRun();
                    break;
                case Components.AnimationDirection.OnRight:
                    _fromRight.OnCompleted = new UnityEvent();
                    _fromRight.ToPosition = _fromRight.FromPosition;
                    _fromRight.Method = TweenMethod.To;
                    _fromRight.OnCompleted.AddListener(() => OnAnimateOutCompleted(media, destroyAfter, animationdirection));
                    _fromRight.DoRun();
                    break;
            }

            this.RunTween("FadeOutBackground");
        }

        /// <summary>
        /// The target is either a media Guid from a row neighbour or a Button for a next episode;
        /// any other type does nothing.
        /// </summary>
        private void OnAnimateOutCompleted(object media, bool destroyAfter = true, string animationdirection = null)
        {
            if (media is Guid)
            {
                StartCoroutine(ShowSynopsis((Guid)media, destroyAfter, animationdirection));
            }
            else if (media is Renvetec.Api.Common.Button)
            {
                StartCoroutine(ShowSynopsisForNextEpisode((Renvetec.Api.Common.Button)media, destroyAfter, animationdirection));
            }
        }

        /// <summary>
        /// Opens the synopsis for the button matching the id in the last menu and waits for it, and
        /// only then closes this one, so two synopses are alive for a moment during the switch.
        /// </summary>
        public IEnumerator ShowSynopsis(Guid mediaId, bool destroyAfter = true, string animationdirection = null)
        {

            yield return StartCoroutine(ZappitiController.Instance.ShowMediaCoroutine(ZappitiController.Instance.LastMenuComponent.GetButton(mediaId), animationdirection));
            if (destroyAfter)
                DestroyMe();
        }

        /// <summary>
        /// Lance le nouveau synopsis à partir du prochain episode d'une série
        /// </summary>
        /// <param name="mediaButton"></param>
        /// <param name="destroyAfter"></param>
        /// <param name="animationdirection"></param>
        /// <returns></returns>
        public IEnumerator ShowSynopsisForNextEpisode(Renvetec.Api.Common.Button mediaButton, bool destroyAfter = true, string animationdirection = null)
        {
            // Same as ShowSynopsis, but the button is supplied directly instead of being looked up
            // by id.
            yield return StartCoroutine(ZappitiController.Instance.ShowMediaCoroutine(mediaButton, animationdirection));
            if (destroyAfter)
                DestroyMe();
        }

        /// <summary>
        /// Destruction du synopsis
        /// </summary>
        public void DestroyMe()
        {
            // Closing goes through the controller rather than a direct Destroy.
            ZappitiController.Instance.CloseSynopsis(this);
        }

        /// <summary>
        /// Reapplies this synopsis's background and overlay, then fades the CanvasGroup alpha from
        /// 0 to 1 over half a second. Any running Anim is removed first, so a fade-out still in
        /// progress cannot fight the new fade.
        /// </summary>
        public override void FadeIn()
        {
            if (ZappitiController.Instance.CurrentSynopsis == this)
                ZappitiController.Instance.BackgroundManager.SetImage(Media.Background, BackgroundTexture);

            ZappitiController.Instance.OverlayManager.SetImage(OverlayImage.name, OverlayImage);

            var anim = GetComponent<Anim>();
            if (anim != null) Destroy(anim);
            anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;
            anim.OnStart = () => GetComponent<CanvasGroup>().alpha = 0;
            anim.OnProgress = p => GetComponent<CanvasGroup>().alpha = p;
            anim.OnFinish = () => GetComponent<CanvasGroup>().alpha = 1;
        }

        /// <summary>
        /// Mirrors FadeIn: alpha goes from 1 to 0 over 0.5 s, where p is the progress from 0 to 1.
        /// </summary>
        public override void FadeOut()
        {
            var anim = GetComponent<Anim>();
            if (anim != null) Destroy(anim);
            anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;
            anim.OnStart = () => GetComponent<CanvasGroup>().alpha = 1;
            anim.OnProgress = p => GetComponent<CanvasGroup>().alpha = 1 - p;
            anim.OnFinish = () => GetComponent<CanvasGroup>().alpha = 0;
        }

        /// <summary>
        /// Resolves a mounted path for the media, then inside the ThreadedMethod collects external
        /// subtitle names found for that path plus those already in the technical info. They are
        /// shown upper-cased with duplicates removed. Example: external "fr" and info "en, FR" give
        /// "FR, EN". If the media cannot be mounted, the coroutine exits and leaves the panel as
        /// RefreshTechnicalInfos set it.
        /// </summary>
        public IEnumerator CheckLocalSubtitles()
        {
            var pathHelper = PathHelperFactory.Create();
            if (pathHelper == null) yield break;
            MountResult mountResult = null;
            yield return StartCoroutine(pathHelper.GetContextualMediaPathCoroutine(Media.Path, false, cmp => mountResult = cmp));
            string contextualMediaPath = null;
            // Only a mounted result continues, and the path to scan then comes from MountedPath.
            if (mountResult == null || mountResult.MountErrorCode != MountErrorCode.Mounted)
                yield break;

            if (mountResult.MountErrorCode == MountErrorCode.Mounted)
            {
                contextualMediaPath = mountResult.MountedPath;
            }

            List<string> subtitles = null;
            var threadedMethod = new ThreadedMethod(() =>
            {
                try
                {
                    subtitles = new List<string>();
                    if (!string.IsNullOrEmpty(contextualMediaPath))
                    {
                        subtitles.AddRange(ExternalSubtitles.GetExternalSubtitles(contextualMediaPath));
                    }

                    // Media is read inside the delegate. A failure here is logged, and whatever
                    // names were added before it are still shown.
                    if (!string.IsNullOrEmpty(Media.TechnicalInfo.Subtitles))
                    {
                        var mediaSubtitles = Media.TechnicalInfo.Subtitles.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        subtitles.AddRange(mediaSubtitles);
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("Something got wrong when parsing external subtitles");
                    Debug.LogError(ex);
                }
            });

            yield return StartCoroutine(threadedMethod.WaitThreadOver());

            // An empty result leaves the panel as it was; it is never hidden here.
            if (subtitles != null && subtitles.Count > 0)
            {
                SubtitlesPanel.SetActive(true);
                var subtitlesParsed = string.Join(", ", subtitles.Select(k => k.ToUpper()).Distinct().ToArray());
                SubtitlesPanel.GetComponentInChildren<UnityEngine.UI.Text>().text = subtitlesParsed;
            }
        }

        /// <summary>
        /// Recomputes the technical info on the media and contacts the server only when the helper
        /// reports that a scan is needed.
        /// </summary>
        private IEnumerator SetTechnicalInfo()
        {

            var helper = new TechnicalInfoHelper();
            //compute the current TechnicalInfos
            helper.ComputeTechnicalInformation(this.Media);
            if (helper.IsMediaInfoScanNeeded(this.Media))
                yield return SetTechnicalInfoCoroutine(false);
        }

        /// <summary>
        /// Forced path: the media info is sent with the force call, and the reply replaces the
        /// technical info instead of being merged.
        /// </summary>
        public void ForceRetrieveMediaInfo()
        {
            StartCoroutine(SetTechnicalInfoCoroutine(true));
        }

        /// <summary>
        /// Reads technical info directly from the media. The path is mounted first; an .iso is
        /// mounted as a disc and read as a folder under the bridge's mount root. A folder is read
        /// with size 0 and a file with its length, using the culture from the language setting.
        /// IsMediaInfoInProgress is cleared on each early exit, and on success OnResult receives
        /// the info from inside the threaded delegate.
        /// </summary>
        private IEnumerator CheckTrueMediaInfo(Action<TechnicalInfo> OnResult)
        {
            var pathHelper = PathHelperFactory.Create();
            if (pathHelper == null)
            {
                IsMediaInfoInProgress = false;
                yield break;
            }
            AbstractMediaInfoHelper mediaInfoHelper = FactoryMediaInfoHelper.Create();
            // The mount result is disposed only after the scan has finished, because the scan is
            // awaited inside this using block.
            using (MountResult mountResult = new MountResult())
            {
                yield return StartCoroutine(pathHelper.GetContextualMediaPathCoroutine(Media.Path, false, cmp => mountResult.CopyFrom(cmp)));
                string contextualMediaPath = mountResult.MountedPath;

                if(string.IsNullOrEmpty(contextualMediaPath))
                {
                    IsMediaInfoInProgress = false;
                    yield break;
                }


                // if bluray iso, replace contextualMediaPath by the path to the bluray mounted folder
                if(contextualMediaPath.EndsWith(".iso", StringComparison.OrdinalIgnoreCase))
                {
                    var bridge = new ZappitiPluginFirmwareBridge();
                    // After mounting, the disc's folder is scanned instead of the image file.
                    bridge.MountBlurayIso(contextualMediaPath);
                    contextualMediaPath = ZappitiPluginFirmwareBridge.MountRoot + "disk/";
                }

                ThreadedMethod threadedMethod = new ThreadedMethod(() =>
                {
                    if (string.IsNullOrEmpty(contextualMediaPath))
                        return;

                    var currentCulture = new CultureInfo(ZappitiBusiness.Instance.Settings.Language);
                    if (Directory.Exists(contextualMediaPath))
                    {
                        //Bluray case
                        OnResult?.Invoke(contextualMediaPath.GetInfo(0, currentCulture, mediaInfoHelper));
                    }
                    else {
                        var fileInfo = new FileInfo(contextualMediaPath);
                        OnResult?.Invoke(contextualMediaPath.GetInfo(fileInfo.Length, currentCulture, mediaInfoHelper));
                    }
                });
                yield return StartCoroutine(threadedMethod.WaitThreadOver());
            }
        }

        /// <summary>
        /// Sends Media.TrueTechnicalInfo to the server. The normal path only fills fields still
        /// empty on the media, while the forced path replaces the whole technical info. If the
        /// server returns nothing, the local info is used instead. Afterwards the panel texts and
        /// the menu button are refreshed and the logos are redrawn.
        /// </summary>
        private IEnumerator SetTechnicalInfoCoroutine(bool forced = false)
        {
            var technicalFromMediaInfo = Media.TrueTechnicalInfo;
            // Stays true while the request runs; LaunchVideoAfterMediaInfo waits for it to become
            // false.
            IsMediaInfoInProgress = true;

            if (!forced)
            {
                SetTechnicalInfoResult resultFromServer = null;
                yield return StartCoroutine(ZappitiClient.SetTechnicalInfo(Media.Id, technicalFromMediaInfo, (SetTechnicalInfoResult r) => resultFromServer = r));
                if (resultFromServer == null || resultFromServer.TechnicalInfo == null)
                {
                    UpdateTechnicalInfosWithNewData(technicalFromMediaInfo);
                }
                else
                {
                    UpdateTechnicalInfosWithNewData(resultFromServer.TechnicalInfo);
                }
            }
            else
            {
                ForceTechnicalInfoResult forcedResultFromServer = null;
                yield return StartCoroutine(ZappitiClient.ForceTechnicalInfo(Media.Id, technicalFromMediaInfo, (ForceTechnicalInfoResult r) => forcedResultFromServer = r));

                if (forcedResultFromServer == null || forcedResultFromServer.TechnicalInfo == null)
                {
                    UpdateInfosFromNewTechnicalInfos(technicalFromMediaInfo);
                }
                else
                {
                    UpdateInfosFromNewTechnicalInfos(forcedResultFromServer.TechnicalInfo);
                }
            }
            RefreshTechnicalInfos();
            RefreshButton();
            IsMediaInfoInProgress = false;
            // Cleared so that the new LoadLogoCoroutine is not stopped by its first check.
            IsShowLogoCompleted = false;
            StartCoroutine(LoadLogoCoroutine());
        }

        /// <summary>
        /// Only a last menu that has a MenuComponent gets its button redrawn with the updated
        /// definition and container.
        /// </summary>
        private void RefreshButton()
        {
            //if we're into a menu, refresh it
            MenuComponent menuComponent = ZappitiController.Instance.LastMenuComponent.GetComponent<MenuComponent>();
            if (menuComponent != null) menuComponent.RefreshButton(Button);
        }

        /// <summary>
        /// Replaces the media's technical info and copies the definition and container onto the
        /// button, which RefreshButton then redraws.
        /// </summary>
        private void UpdateInfosFromNewTechnicalInfos(TechnicalInfo infos)
        {
            if (infos == null)
                return;
            Media.TechnicalInfo = infos;
            Button.VideoDefinition = infos.VideoDefinition;
            Button.Container = infos.Container;
        }

        /// <summary>
        /// Merges field by field: a value already on the media is kept, and only a null string, a
        /// zero runtime or a missing colour depth takes the new value. An empty string on the media
        /// counts as set. Example: a null codec with a new "h264" becomes "h264", while an existing
        /// "hevc" stays "hevc".
        /// </summary>
        private void UpdateTechnicalInfosWithNewData(TechnicalInfo newTechnical)
        {
            if (newTechnical == null)
                return;
            if (Media.TechnicalInfo.AudioChannels == null && !string.IsNullOrEmpty(newTechnical.AudioChannels))
                Media.TechnicalInfo.AudioChannels = newTechnical.AudioChannels;
            if (Media.TechnicalInfo.AudioCodec == null && !string.IsNullOrEmpty(newTechnical.AudioCodec))
                Media.TechnicalInfo.AudioCodec = newTechnical.AudioCodec;
            if (Media.TechnicalInfo.AudioFormatProfile == null && !string.IsNullOrEmpty(newTechnical.AudioFormatProfile))
                Media.TechnicalInfo.AudioFormatProfile = newTechnical.AudioFormatProfile;
            if (Media.TechnicalInfo.AudioLanguages == null && !string.IsNullOrEmpty(newTechnical.AudioLanguages))
                Media.TechnicalInfo.AudioLanguages = newTechnical.AudioLanguages;
            if (Media.TechnicalInfo.Container == null && !string.IsNullOrEmpty(newTechnical.Container))
                Media.TechnicalInfo.Container = newTechnical.Container;
            if (Media.TechnicalInfo.VideoAspectRatio == null && !string.IsNullOrEmpty(newTechnical.VideoAspectRatio))
                Media.TechnicalInfo.VideoAspectRatio = newTechnical.VideoAspectRatio;
            if (Media.TechnicalInfo.VideoCodec == null && !string.IsNullOrEmpty(newTechnical.VideoCodec))
                Media.TechnicalInfo.VideoCodec = newTechnical.VideoCodec;
            if (Media.TechnicalInfo.VideoDefinition == null && !string.IsNullOrEmpty(newTechnical.VideoDefinition))
                Media.TechnicalInfo.VideoDefinition = newTechnical.VideoDefinition;
            if (Media.TechnicalInfo.VideoFramerate == null && !string.IsNullOrEmpty(newTechnical.VideoFramerate))
                Media.TechnicalInfo.VideoFramerate = newTechnical.VideoFramerate;
            if (Media.TechnicalInfo.Runtime == 0 && newTechnical.Runtime != 0)
                Media.TechnicalInfo.Runtime = newTechnical.Runtime;
            if (!Media.TechnicalInfo.VideoColorDepth.HasValue && newTechnical.VideoColorDepth.HasValue)
                Media.TechnicalInfo.VideoColorDepth = newTechnical.VideoColorDepth;
            if (Media.TechnicalInfo.HDR == null && !string.IsNullOrEmpty(newTechnical.HDR))
                Media.TechnicalInfo.HDR = newTechnical.HDR;
            // Passes the merged object back so the button receives the merged definition and
            // container.
            UpdateInfosFromNewTechnicalInfos(Media.TechnicalInfo);
        }

        /// <summary>
        /// Fills the duration, audio language and subtitle panels. Lists are split on commas and
        /// spaces with empty entries dropped, deduplicated, joined and upper-cased; "fr, en ,fr"
        /// gives "FR, EN". The language panel is hidden when the value is empty or "N/A", and the
        /// subtitle panel when it is empty. Errors are logged and leave the remaining fields as
        /// they were.
        /// </summary>
        private void RefreshTechnicalInfos()
        {
            try
            {
                Duration.text = RuntimeToString.FormatForMovie(Media.TechnicalInfo.Runtime);

                if (string.IsNullOrEmpty(Media.TechnicalInfo.AudioLanguages) || Media.TechnicalInfo.AudioLanguages == "N/A")
                {
                    LanguagePanel.SetActive(false);
                }
                else
                {
                    LanguagePanel.SetActive(true);
                    var languages = Media.TechnicalInfo.AudioLanguages.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToArray();
                    var languagesParsed = string.Join(", ", languages).ToUpper();
                    LanguagePanel.GetComponentInChildren<UnityEngine.UI.Text>().text = languagesParsed;
                }

                if (!string.IsNullOrEmpty(Media.TechnicalInfo.Subtitles))
                {
                    SubtitlesPanel.SetActive(true);
                    var subtitles = Media.TechnicalInfo.Subtitles.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToArray();
                    var subtitlesParsed = string.Join(", ", subtitles).ToUpper();
                    SubtitlesPanel.GetComponentInChildren<UnityEngine.UI.Text>().text = subtitlesParsed;
                }
                else
                {
                    SubtitlesPanel.SetActive(false);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Something got wrong when parsing media");
                Debug.LogError(ex);
            }
        }

        /// <summary>
        /// Unity calls this once as a coroutine, and RefreshItSelf calls it again. It points the
        /// canvas at the main camera, sets the panel's vertical target from the theme for the media
        /// type, adds the slide tweens and waits for Init. Then it makes the panel visible and
        /// plays the entry tween chosen by AnimationDirection.
        /// </summary>
        private IEnumerator Start()
        {
            Canvas.worldCamera = RootController.Instance.MainCamera;

            var definitionLoader = new ThemeDefinitionLoader(ZappitiBusiness.Instance.Settings.Theme);
            var fromBottom = MainPanel.GetComponent<TweenRectTransform>();
            switch (Media.Type)
            {
                case MediaType.Movie:
                case MediaType.Series:
                    fromBottom.ToPosition = new Vector3(0, definitionLoader.GetMovieSynopsisVerticalPosition());
                    break;
                case MediaType.TVEpisode:
                    fromBottom.ToPosition = new Vector3(0, definitionLoader.GetTvShowSynopsisVerticalPosition());
                    break;
            }
            // Must run after the vertical target is set, because AddAnimationTweens bases its
            // slide positions on that target.
            AddAnimationTweens();

            _initCoroutine = StartCoroutine(Init(Media));
            yield return _initCoroutine;
            // Alpha is raised only after Init, so a half-filled panel is never shown.
            GetComponent<CanvasGroup>().alpha = 1;

            //Ctrl d'affichage du synopsis
            switch (AnimationDirection)
            {
                case null:
                case "":
                    //non définie on va animer par défault
                    this.RunTween("SynoPanel");
                    break;
                case "FromLeft":
                    this.RunTween("FromLeft");
                    break;
                case "FromRight":
                    this.RunTween("FromRight");
                    break;
                default: //on ne travail pas on passe le contexte pour la suite
                    this.RunTween(AnimationDirection);
                    break;
            }
        }

        /// <summary>
        /// Shows the left/right help wizard once. It skips when the sequence is already recorded as
        /// done, when the last menu is not a row or genre view, or when there is no neighbour on
        /// either side. The sequence is recorded as done only after the wizard finishes, so a
        /// failed load lets it show again next time.
        /// </summary>
        private IEnumerator ShowHelpMenuButtonTooltip()
        {
            // first, check if the sequence is done to skip if needed
            if (ZappitiBusiness.Instance.Configuration.IsSequenceDone(TooltipSequences.HelpLeftRightButton.ToString()))
            {
                yield break;
            }

            if (ZappitiController.Instance.LastMenuComponent.Menu.Code != MenuCode.Row && ZappitiController.Instance.LastMenuComponent.Menu.Code != MenuCode.GenreComponent)
            {
                yield break;
            }

            Guid[] guids = ZappitiController.Instance.LastMenuComponent.GetMedias(Media.Id, false);
            if (guids[0] == Guid.Empty && guids[2] == Guid.Empty)
            {
                yield break;
            }

            WizardComponent wizard = null;
            yield return
                StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<WizardComponent>("ContextualViews/Helpers/Wizard",
                        ZappitiController.Instance.CanvasScaler,
                        result => wizard = result));

            if (wizard == null)
            {
                yield break;
            }

            // The wizard's own coroutine is hosted by the root controller rather than by this
            // component.
            yield return
                RootController.Instance.StartCoroutine(wizard.GetComponent<WizardComponent>().Show(new WizardEnum[] { WizardEnum.LeftRightButtons }));

            ZappitiBusiness.Instance.Configuration.UpdateSequenceState(TooltipSequences.HelpLeftRightButton.ToString(), true);
        }

        /// <summary>
        /// Adds two slide tweens to MainPanel that start one reference screen width to the left or
        /// right of the panel's resting position and end at it, over 0.75 s with ease-in-out
        /// curves. Example: a resting x of 0 and a width of 1920 give FromLeft a start x of -1920.
        /// Both call OnFadeInCompleted on arrival, and their Name values are the strings Start and
        /// AnimateOut use to pick them.
        /// </summary>
        private void AddAnimationTweens()
        {
            // Falls back to the origin when the panel has no vertical tween.
            var baseRectTransform = Vector3.zero;
            var cmp = MainPanel.GetComponent<TweenRectTransform>();
            if (cmp != null)
            {
                baseRectTransform = cmp.ToPosition;
            }

            _fromLeft = MainPanel.AddComponent<TweenRectTransform>();
            _fromLeft.Duration = 0.75f;
            _fromLeft.PosXCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            _fromLeft.PosYCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            _fromLeft.PosZCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            _fromLeft.FromPosition = baseRectTransform + new Vector3(-ScreenHelper.ReferenceWidth, 0);
            _fromLeft.ToPosition = baseRectTransform;
            _fromLeft.OnCompleted = new UnityEvent();
            _fromLeft.OnCompleted.AddListener(OnFadeInCompleted);
            _fromLeft.Name = "FromLeft";

            _fromRight = MainPanel.AddComponent<TweenRectTransform>();
            _fromRight.Duration = 0.75f;
            _fromRight.PosXCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            _fromRight.PosYCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            _fromRight.PosZCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            _fromRight.FromPosition = baseRectTransform + new Vector3(ScreenHelper.ReferenceWidth, 0);
            _fromRight.ToPosition = baseRectTransform;
            _fromRight.OnCompleted = new UnityEvent();
            _fromRight.OnCompleted.AddListener(OnFadeInCompleted);
            _fromRight.Name = "FromRight";
        }

        public override void OnFadeInCompleted()
        {
            IsFadeInCompleted = true;
        }

        /// <summary>
        /// Init runs this twice. The first call, with onlyIfInCache true, loads at once only if the
        /// picture is cached and otherwise returns without marking completion. The second call,
        /// with false, waits for fade-in before loading. Once a run reaches the try block, the
        /// finally block sets the flag even when the sprite is null, so logos are not held back.
        /// </summary>
        private IEnumerator LoadPoster(bool onlyIfInCache)
        {
            if (IsShowPosterCompleted) yield break;
            if (IsSwitchingSynopsis) yield break;

            if (onlyIfInCache)
            {
                if (!ZappitiBusiness.Instance.IsPictureInCache(Media.Poster, PictureTypeEnum.Poster, _synoSettings.PosterWidth, _synoSettings.PosterHeight))
                    yield break;
            }
            else
            {
                yield return new WaitUntil(() => IsFadeInCompleted);
            }

            try
            {
                using (new LoadingItem())
                {
                    yield return StartCoroutine(ZappitiBusiness.Instance.GetSprite(Media.Poster, PictureTypeEnum.Poster, _synoSettings.PosterWidth, _synoSettings.PosterHeight, result => _posterSprite = result, true));
                    if (_posterSprite == null) yield break;
                    if (IsSwitchingSynopsis) yield break;

                    PosterImage.sprite = _posterSprite;
                    // The aspect ratio is width over height, so 400 by 600 gives about 0.667. The
                    // rect is also sized to the texture.
                    PosterImage.GetComponent<AspectRatioFitter>().aspectRatio = (float)_posterSprite.texture.width / _posterSprite.texture.height;
                    PosterImage.rectTransform.sizeDelta = new Vector2(_posterSprite.texture.width, _posterSprite.texture.height);
                }
            }
            finally
            {
                IsShowPosterCompleted = true;
            }
        }

        /// <summary>
        /// Compares the new media's pictures with the current ones before Init overwrites Media,
        /// then reruns Init. Fade-in is marked complete straight away so poster and logo loading
        /// can proceed, since the panel is already on screen. With no argument the current media is
        /// read again and no completed flag is reset.
        /// </summary>
        public void Refresh(Media media = null)
        {
            ResetFlags(media);
            _initCoroutine = StartCoroutine(Init(media ?? Media));
            OnFadeInCompleted();
        }

        /// <summary>
        /// Clears the flag first, because otherwise LoadBackground would return at once.
        /// </summary>
        public void RefreshBackground()
        {
            IsShowBackgroundCompleted = false;
            StartCoroutine(LoadBackground());
        }

        private void ResetFlags(Media media)
        {
            // With no new media nothing is reset, so the poster, background and logos stay as they
            // are.
            if (media == null) return;

            if (media.Poster != Media.Poster)
                IsShowPosterCompleted = false;

            if (media.Background != Media.Background)
                IsShowBackgroundCompleted = false;

            // Logos are redrawn for any new media, even when it has the same pictures.
            IsShowLogoCompleted = false;
        }

        /// <summary>
        /// Clears the logos and runs Start again, which also reruns Init and the entry tween.
        /// </summary>
        public void RefreshItSelf()
        {
            LogoContainer.ClearChilds();
            StartCoroutine(Start());
        }

        /// <summary>
        /// Draws the format logos in a fixed order: aspect ratio, audio codec, channels, container,
        /// video codec and frame rate, then one of resolution with HDR, resolution alone or HDR
        /// alone. Each logo is drawn only when its field is not empty. The coroutine waits for the
        /// poster and fade-in, then for the gate. Its finally block releases the gate and marks the
        /// logos done.
        /// </summary>
        private IEnumerator LoadLogoCoroutine()
        {
            if (IsShowLogoCompleted) yield break;

            try
            {
                yield return new WaitUntil(() => IsShowPosterCompleted && IsFadeInCompleted);
                // WaitOne(0) never blocks the main thread; WaitUntil retries it every frame until
                // the gate is free.
                yield return new WaitUntil(() => _isShowingLogo.WaitOne(0));

                LogoContainer.ClearChilds();

                if (!string.IsNullOrEmpty(Media.TechnicalInfo.VideoAspectRatio))
                    yield return StartCoroutine(InstanciateLogos(Media.TechnicalInfo, LogoType.VideoAspectRatio));

                if (!string.IsNullOrEmpty(Media.TechnicalInfo.AudioCodec))
                    yield return StartCoroutine(InstanciateLogos(Media.TechnicalInfo, LogoType.AudioCodec));

                if (!string.IsNullOrEmpty(Media.TechnicalInfo.AudioChannels))
                    yield return StartCoroutine(InstanciateLogos(Media.TechnicalInfo, LogoType.AudioChannels));

                if (!string.IsNullOrEmpty(Media.TechnicalInfo.Container))
                    yield return StartCoroutine(InstanciateLogos(Media.TechnicalInfo, LogoType.Container));

                if (!string.IsNullOrEmpty(Media.TechnicalInfo.VideoCodec))
                    yield return StartCoroutine(InstanciateLogos(Media.TechnicalInfo, LogoType.VideoCodec));

                if (!string.IsNullOrEmpty(Media.TechnicalInfo.VideoFramerate))
                    yield return StartCoroutine(InstanciateLogos(Media.TechnicalInfo, LogoType.VideoFramerate));

                if (!string.IsNullOrWhiteSpace(Media.TechnicalInfo.VideoDefinition) && !string.IsNullOrWhiteSpace(Media.TechnicalInfo.HDR))
                    yield return StartCoroutine(InstanciateLogos(Media.TechnicalInfo, LogoType.VideoResolutionHDR));
                else if (!string.IsNullOrWhiteSpace(Media.TechnicalInfo.VideoDefinition))
                    yield return StartCoroutine(InstanciateLogos(Media.TechnicalInfo, LogoType.VideoResolution));
                else if (!string.IsNullOrWhiteSpace(Media.TechnicalInfo.HDR))
                    yield return StartCoroutine(InstanciateLogos(Media.TechnicalInfo, LogoType.HDR));

                // Holds the gate for half a second after the last logo before another run may
                // clear the container.
                yield return new WaitForSeconds(0.5f);
            }
            finally
            {
                IsShowLogoCompleted = true;
                _isShowingLogo.Set();
            }
        }

        /// <summary>
        /// Pointer handler: only a left click launches the overlay, and other buttons or
        /// non-pointer events are ignored.
        /// </summary>
        public void LaunchOver(BaseEventData eventData)
        {
            var pointerEventData = eventData as PointerEventData;
            if (pointerEventData != null && pointerEventData.button == PointerEventData.InputButton.Left)
            {
                this.LaunchOverAction();
            }
        }

        public void LaunchOverAction()
        {
            // if the renvetec menu is open and the text field is selected, do not launch the overlay
            if(StandaloneTopBarComponent.Instance != null && StandaloneTopBarComponent.Instance.Search != null)
            {
                if(StandaloneTopBarComponent.Instance.Search.IsUserTypingOnSearchField())
                {
                    return;
                }
            }

            // All three conditions must hold; a click during a switch is dropped, not queued.
            if (!IsOverlayPlayerOn && IsFadeInCompleted && !IsSwitchingSynopsis)
            {
                StartCoroutine(ShowPlayOverlay());
            }
        }

        /// <summary>
        /// Waits until no technical info request is running, then opens the overlay.
        /// </summary>
        IEnumerator LaunchVideoAfterMediaInfo()
        {
            yield return new WaitUntil(() => IsMediaInfoInProgress == false);
            StartCoroutine(ShowPlayOverlay());
        }

        /// <summary>
        /// Loads the overlay view from the asset bundle onto the controller canvas and gives it
        /// this media and a reference back to this synopsis. A failed load returns without setting
        /// IsOverlayPlayerOn, so the user can try again.
        /// </summary>
        private IEnumerator ShowPlayOverlay()
        {
            SynopsisPlayerMediaComponent synopsisMedia = null;
            yield return
                StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SynopsisPlayerMediaComponent>("ContextualViews/PlayOverlay/SynopsisMedia",
                        ZappitiController.Instance.Canvas,
                        result => synopsisMedia = result));

            if (synopsisMedia == null) yield break;
            OverSyno = synopsisMedia.gameObject;
            IsOverlayPlayerOn = true;


            OverSyno.GetComponent<SynopsisPlayerMediaComponent>().Media = Media;
            OverSyno.GetComponent<SynopsisPlayerMediaComponent>().Parent = this;
        }

        /// <summary>
        /// Draws one logo: an image when the converter maps the info to a resource sprite,
        /// otherwise a text badge built from the field. Under the "Default" assets package both are
        /// scaled by 0.8, so a 100 by 50 sprite gets a preferred size of 80 by 40 and a font size
        /// of 30 becomes 24. Each call ends with a 0.1 s wait, so logos appear one after another.
        /// </summary>
        private IEnumerator InstanciateLogos(TechnicalInfo technicalInfo, LogoType logoType)
        {
            float ratio = 1;
            if (ZappitiBusiness.Instance.ThemeSettings.AssetsPackageName == "Default")
            {
                ratio = 0.8f;
            }

            var path = Converter.GetImagePathFromType(technicalInfo, logoType);
            Sprite sprite = null;
            if (!string.IsNullOrEmpty(path))
            {
                sprite = ZappitiBusiness.Instance.GetSpriteFromResource(path);
                if (sprite != null)
                {
                    var logo = GUIHelper.Instanciate(LogoPrefab, LogoContainer).GetComponentInChildren<LogoComponent>();
                    logo.LogoText.gameObject.SetActive(false);
                    var image = logo.LogoImage.GetComponentInChildren<Image>();
                    image.sprite = sprite;
                    var layoutElem = image.GetComponent<LayoutElement>();
                    layoutElem.preferredWidth = sprite.texture.width * ratio;
                    layoutElem.preferredHeight = sprite.texture.height * ratio;
                }
            }

            if (sprite == null)
            {
                var valueText = string.Empty;

                switch (logoType)
                {
                    case LogoType.AudioCodec:
                        valueText = Converter.GetBestAudioCodecMatch(technicalInfo.AudioCodec, technicalInfo.AudioFormatProfile);
                        break;
                    case LogoType.AudioChannels:
                        valueText = technicalInfo.AudioChannels;
                        break;
                    case LogoType.Container:
                        valueText = technicalInfo.Container;
                        break;
                    case LogoType.VideoAspectRatio:
                        valueText = technicalInfo.VideoAspectRatio;
                        // A ratio written with a trailing ".1" is shown with ":1" instead, so
                        // "2.40.1" becomes "2.40:1".
                        if (valueText != null && valueText.EndsWith(".1"))
                        {
                            valueText = valueText.Substring(0, valueText.Length - 2) + ":1";
                        }
                        break;
                    case LogoType.VideoCodec:
                        valueText = technicalInfo.VideoCodec;
                        break;
                    case LogoType.VideoColorDepth:
                        valueText = technicalInfo.VideoColorDepth.ToString() + "-bit";
                        break;
                    case LogoType.VideoFramerate:
                        valueText = technicalInfo.VideoFramerate;
                        // The dot in the pattern is not escaped, so any character between the
                        // digits matches. On a match only the first five characters are kept, so
                        // "23.976 fps" becomes "23.97Hz".
                        var regex = new Regex(@"[0-9]+(.)[0-9][0-9][0-9]");
                        if (regex.Match(valueText).Success)
                        {
                            valueText = valueText.Substring(0, 5) + "Hz";
                        }
                        break;
                    case LogoType.VideoResolutionHDR:
                        // The combined case draws separate resolution and HDR badges and adds none
                        // of its own. The nested coroutines are yielded directly, so their waits
                        // still apply.
                        yield return InstanciateLogos(technicalInfo, LogoType.VideoResolution);
                        yield return InstanciateLogos(technicalInfo, LogoType.HDR);
                        yield break;
                    case LogoType.VideoResolution:
                        // A definition of "0" draws no badge.
                        if (technicalInfo.VideoDefinition == "0")
                            yield break;
                        valueText = technicalInfo.VideoDefinition;
                        break;
                    case LogoType.HDR:
                        if (string.IsNullOrWhiteSpace(technicalInfo.HDR))
                            yield break;
                        valueText = technicalInfo.HDR;
                        break;
                }
                // Only the text half of the prefab is shown. Its font size is scaled by the same
                // ratio as images and truncated to an int.
                var logo = GUIHelper.Instanciate(LogoPrefab, LogoContainer).GetComponentInChildren<LogoComponent>();
                logo.LogoImage.gameObject.SetActive(false);
                var text = logo.LogoText.GetComponentInChildren<UnityEngine.UI.Text>();
                text.fontSize = (int)(text.fontSize * ratio);
                text.text = valueText;
            }
            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Ends any help wizard, frees the runtime poster sprite after detaching it from the image,
        /// stops Init if it is still running, and destroys the children of nested canvases.
        /// </summary>
        public void OnDestroy()
        {
            if (wizard != null)
            {
                wizard.ForceEnd();
            }
            if (_posterSprite != null)
            {
                PosterImage.sprite = null;
                Destroy(_posterSprite);
                _posterSprite = null;
            }

            StopCoroutine(_initCoroutine);
            foreach (var canvas in GetComponentsInChildren<Canvas>())
            {
                foreach (Transform t in canvas.transform)
                {
                    Destroy(t);
                }
                Destroy(canvas);
            }
        }

        private Coroutine startVideoCoroutine;

        /// <summary>
        /// Scrolls the episode line and the title like a marquee when they are wider than their
        /// containers. They move left at 100 units per second and restart at the container's right
        /// edge once they are fully past the left. Example: a 500-wide title in a 300-wide
        /// container travels from x 300 to below -500, about 8 seconds per loop.
        /// </summary>
        private void Update()
        {
            if (Media.Type == MediaType.TVEpisode)
            {
                var w = Episode.GetComponent<RectTransform>().rect.width;
                if (w > EpisodeContainer.rect.width)
                {
                    Episode.GetComponent<RectTransform>().anchoredPosition = new Vector2(Episode.GetComponent<RectTransform>().anchoredPosition.x - 100f * Time.deltaTime, 0);
                    if (Episode.GetComponent<RectTransform>().anchoredPosition.x < -w)
                    {
                        Episode.GetComponent<RectTransform>().anchoredPosition = new Vector2(EpisodeContainer.rect.width, 0);
                    }
                }
            }

            // Without a title container the title never scrolls, while the episode line above is
            // handled regardless.
            if (TitleContainer == null) return;

            var width = Title.GetComponent<RectTransform>().rect.width;

            if (width > TitleContainer.rect.width)
            {
                Title.GetComponent<RectTransform>().anchoredPosition = new Vector2(Title.GetComponent<RectTransform>().anchoredPosition.x - 100f * Time.deltaTime, 0);
                if (Title.GetComponent<RectTransform>().anchoredPosition.x < -width)
                {
                    Title.GetComponent<RectTransform>().anchoredPosition = new Vector2(TitleContainer.rect.width, 0);
                }
            }
        }
    }
}
