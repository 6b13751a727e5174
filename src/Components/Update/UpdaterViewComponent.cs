/*
 * Drives the update screen from download to install. StartUpdateDownload is the entry point: it
 * stores the target version and helper, starts the fade-in and looping progress animations, fills
 * the title and version texts, and fetches and lists the changelog. It then starts a coroutine
 * that downloads the package on a worker thread. The worker writes _progress and _progressMax,
 * which Update turns into an eased slider and percentage text until _done is set. When the
 * download finishes, the install panel fades in. InstallNow, accepted only after _done, fades the
 * screen out, writes the held bytes to disk and launches the installer. Regaining focus after that
 * quits the application.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using JsonFx.Json;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components.Update
{
    public class UpdaterViewComponent : MonoBehaviour
    {
        [SerializeField]
        private GameObject _selectableOnReady;
        [SerializeField]
        private AnimationCurve _curveBlink;
        [SerializeField]
        private AnimationCurve _curveDotSlider;
        [SerializeField]
        private AnimationCurve _curveDots;
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _versions;
        [SerializeField]
        private Transform[] _dots;
        /// <summary>
        /// Groups faded in one after another at start and faded out one after another on install.
        /// </summary>
        [SerializeField]
        private CanvasGroup[] _canvasGroups;
        [SerializeField]
        private Slider _downloadProgressSlider;
        [SerializeField]
        private Slider _dotSlider;
        [SerializeField]
        private Text _downloadProgressText;
        [SerializeField]
        private GameObject _pleaseWaitChangelog;
        [SerializeField]
        private Transform _changelogContent;
        [SerializeField]
        private CanvasGroup _logosAreaVcsGroup;
        [SerializeField]
        private CanvasGroup _downloadAreaCvsGroup;
        [SerializeField]
        private CanvasGroup _installInfoCvsGroup;

        /// <summary>
        /// Written from the download worker thread through the request's OnProgress and OnStart
        /// callbacks and read by Update on the main thread; both stay 0 until those callbacks run.
        /// </summary>
        private float _progress;
        private float _progressMax;
        /// <summary>
        /// Set only after the download completes; it stops Update from touching the progress UI and
        /// unlocks InstallNow.
        /// </summary>
        private bool _done;
        private string _targetVersion;
        private UpdateHelper _updateHelper;
        private string _installerPath;
        /// <summary>
        /// The whole package is held in memory from the end of the download until InstallNow writes
        /// it to _installerPath.
        /// </summary>
        private byte[] _downloadData;
        /// <summary>
        /// Set just before the installer launches, so OnApplicationFocus can tell that the
        /// installer has been started.
        /// </summary>
        private bool _installing;

        private void SetMainTitle()
        {
            _title.text = string.Format(LocalizationComponent.TranslateText("UpdaterView.Title"), "Renvetec Video");
        }

        private void SetVersions()
        {
            // First argument is the running UnityVersion.Version, second is the version being
            // downloaded.
            _versions.text = string.Format(LocalizationComponent.TranslateText("UpdaterView.Versions"), UnityVersion.Version, _targetVersion);
        }

        private void RetrieveChangelog()
        {
            var application = string.Empty;
            // Case-insensitive match: "Renvetec" maps to "video", "RenvetecExplorer" to
            // "explorer"; any other application shows the empty-changelog message and makes no
            // request.
            if (_updateHelper.Application.ToLowerInvariant() == "renvetec")
            {
                application = "video";
            }
            else if (_updateHelper.Application.ToLowerInvariant() == "renvetecexplorer")
            {
                application = "explorer";
            }
            else
            {
                _pleaseWaitChangelog.GetComponent<Text>().text = LocalizationComponent.TranslateText("Messages.ChangelogEmpty");
                return;
            }
            // Only "fr-FR" is kept; every other last-used culture is requested as "en-US".
            var culture = ZappitiBusiness.Instance.Configuration.LastCultureUsed == "fr-FR" ? "fr-FR" : "en-US";
            var version = _targetVersion.Substring(0, _targetVersion.LastIndexOf("."));
            string url = string.Format("http://updates.example/Changelog?application={0}&culture={1}&version={2}", application, culture, version);

            // GetData runs directly here, so the changelog request completes before
            // StartUpdateDownload starts the download coroutine.
            byte[] data = null;
            var requester = new WebRequestHelper();
            data = requester.GetData(url);

            // A null response changes nothing; a non-empty body is parsed, and the placeholder is
            // shown first so it stays visible until parsing finishes.
            if (data != null)
            {
                var content = Encoding.UTF8.GetString(data);
                _pleaseWaitChangelog.SetActive(true);
                if (!string.IsNullOrEmpty(content))
                {
                    ParseAndGenerateLinesFromData(content, culture);
                }
            }
        }

        /// <summary>
        /// Adds a blank ChangelogEntry under _changelogContent to act as a spacer between blocks.
        /// </summary>
        void EmptyLine()
        {
            var emptyLine = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
            emptyLine.GetComponent<ChangelogEntryTextComponent>().Prepare(string.Empty);
        }

        /// <summary>
        /// Builds entries in fixed order: Title, Features, Improvements, Fixes, Various. Each
        /// non-blank section gets a heading in the chosen culture, a spacer, one entry per
        /// '\n'-separated line and a closing spacer. For example, Features "A\nB" with en-US yields
        /// "Features", "", "A", "B", "". Lines split from CRLF text keep their trailing '\r'.
        /// </summary>
        private void ParseAndGenerateLinesFromData(string data, string culture)
        {
            try
            {
                var parsed = JsonReader.Deserialize<ChangelogModel>(data);
                // A null result returns early, leaving the placeholder visible and navigation
                // focus unchanged.
                if (parsed == null) { return; }

                if (!string.IsNullOrWhiteSpace(parsed.Title))
                {
                    var title = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                    title.GetComponent<ChangelogEntryTextComponent>().Prepare(parsed.Title);
                    EmptyLine();
                }
                if (!string.IsNullOrWhiteSpace(parsed.Features))
                {
                    var featuresTitle = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                    featuresTitle.GetComponent<ChangelogEntryTextComponent>().Prepare(culture == "fr-FR" ? "Nouveautés" : "Features");
                    EmptyLine();
                    foreach (var line in parsed.Features.Split('\n'))
                    {
                        var parsedLine = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                        parsedLine.GetComponent<ChangelogEntryTextComponent>().Prepare(line);
                    }
                    EmptyLine();
                }
                if (!string.IsNullOrWhiteSpace(parsed.Improvements))
                {
                    var improvementsTitle = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                    improvementsTitle.GetComponent<ChangelogEntryTextComponent>().Prepare(culture == "fr-FR" ? "Améliorations" : "Improvements");
                    EmptyLine();
                    foreach (var line in parsed.Improvements.Split('\n'))
                    {
                        var parsedLine = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                        parsedLine.GetComponent<ChangelogEntryTextComponent>().Prepare(line);
                    }
                    EmptyLine();
                }
                if (!string.IsNullOrWhiteSpace(parsed.Fixes))
                {
                    var fixesTitle = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                    fixesTitle.GetComponent<ChangelogEntryTextComponent>().Prepare(culture == "fr-FR" ? "Corrections" : "Fixes");
                    EmptyLine();
                    foreach (var line in parsed.Fixes.Split('\n'))
                    {
                        var parsedLine = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                        parsedLine.GetComponent<ChangelogEntryTextComponent>().Prepare(line);
                    }
                    EmptyLine();
                }
                if (!string.IsNullOrWhiteSpace(parsed.Various))
                {
                    var variousTitle = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                    variousTitle.GetComponent<ChangelogEntryTextComponent>().Prepare(culture == "fr-FR" ? "Divers" : "Miscellanous");
                    EmptyLine();
                    foreach (var line in parsed.Various.Split('\n'))
                    {
                        var parsedLine = (GameObject)Instantiate(Resources.Load("ContextualViews/PopupWindows/ChangelogEntry"), _changelogContent);
                        parsedLine.GetComponent<ChangelogEntryTextComponent>().Prepare(line);
                    }
                    EmptyLine();
                }

                // Hidden only after every section has been added.
                _pleaseWaitChangelog.SetActive(false);
            }
            catch (Exception)
            {
                // Any exception during deserialization or entry creation replaces the placeholder
                // text with the empty-changelog message; entries already created stay in place,
                // and the return skips the focus change below.
                _pleaseWaitChangelog.GetComponent<Text>().text = LocalizationComponent.TranslateText("Messages.ChangelogEmpty");
                return;
            }
            // Reached only after a successful parse, so _selectableOnReady receives focus only
            // when a changelog was actually listed.
            NavigationController.Instance.SetCurentlyActive(GetComponent<ViewComponent>(), _selectableOnReady);
        }

        void Update()
        {
            // Stop updates, everything is done
            if (_done) { return; }

            // Before OnStart fires, _progressMax is still 0, so the text stays blank instead of
            // dividing by zero.
            if (float.IsNaN(_progress) || float.IsNaN(_progressMax) || _progressMax <= 0)
            {
                _downloadProgressText.text = "";
            }
            else
            {
                // Moves the slider part of the way toward the real ratio each frame; at 60 fps the
                // factor is about 0.13, so roughly 13% of the remaining gap is closed per frame.
                _downloadProgressSlider.normalizedValue = Mathf.Lerp(_downloadProgressSlider.normalizedValue, _progress / _progressMax, (Time.deltaTime * 8));
                var progressStr = LocalizationComponent.TranslateText("UpdaterView.DownloadProgress");
                // Normalizes a translation that puts a space inside the format item, so the
                // standard N1 specifier applies.
                progressStr = progressStr.Replace("{0: N1", "{0:N1");
                // Shows the eased slider value, not the raw ratio; e.g. a slider value of 0.4237
                // gives 42.4 through N1, formatted for the current culture.
                _downloadProgressText.text = string.Format(progressStr, _downloadProgressSlider.normalizedValue * 100f);
            }
        }

        private IEnumerator StartDownloadCoroutine()
        {
            // The installer path is fixed before the download starts; the file itself is written
            // only in InstallNowCoroutine.
            var writingPath = _updateHelper.GetUpdateLocation();

            var packageName = _updateHelper.GetPackageName(new VersionInfo { Version = _targetVersion });
            _installerPath = Path.Combine(writingPath, packageName);

            // Real-time wait, so it is unaffected by Time.timeScale.
            yield return new WaitForSecondsRealtime(1f);

            string url = string.Format("https://updates.example/Version/Download?application={0}&platform={1}&version={2}", _updateHelper.Application, PlatformHelper.Platform, _targetVersion);

            WebRequestHelper webRequest = null;
            // The request runs on the ThreadedMethod's thread, and its callbacks update the
            // progress fields from there.
            var threadedMethod = new ThreadedMethod(
                () =>
                {
                    webRequest = new WebRequestHelper();
                    webRequest.OnStart += (l) => _progressMax = l;
                    webRequest.OnProgress += (l) => _progress = l;
                    _downloadData = webRequest.GetData(url);
                }
            );
            // If the threaded method is aborted, the request is aborted as well, but only when the
            // worker has already created it.
            threadedMethod.OnAbort = () =>
            {
                if (webRequest != null)
                {
                    webRequest.Abort();
                }
            };
            // Steps the thread-wait enumerator one frame at a time until MoveNext returns false,
            // keeping the main thread responsive.
            var threadEnumerator = threadedMethod.WaitThreadOver();
            while (threadEnumerator.MoveNext())
            {
                yield return null;
            }

            // With no data the coroutine ends: _done stays false, Update keeps running and
            // InstallNow keeps refusing.
            if (_downloadData == null)
            {
                yield break;
            }

            // Creates the folder of the installer path now, so the later WriteAllBytes has an
            // existing directory.
            if (!Directory.Exists(Path.GetDirectoryName(_installerPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_installerPath));
            }
            DownloadIsComplete();
        }

        private void DownloadIsComplete()
        {
            StartCoroutine(DownloadIsCompleteCoroutine());
        }

        private IEnumerator DownloadIsCompleteCoroutine()
        {
            // After one second _done stops Update, so the completion text set next is not
            // overwritten by the percentage.
            yield return new WaitForSecondsRealtime(1f);

            _done = true;
            _downloadProgressText.text = LocalizationComponent.TranslateText("UpdaterView.DownloadComplete");

            yield return new WaitForSecondsRealtime(0.5f);

            // Made interactable before the fade-in; OnFinish pins the end values of the cross-fade
            // to exactly 1 and 0.
            _installInfoCvsGroup.interactable = true;
            var anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;
            anim.OnProgress += (p) =>
            {
                _installInfoCvsGroup.alpha = p;
                _logosAreaVcsGroup.alpha = _downloadAreaCvsGroup.alpha = 1 - p;
            };
            anim.OnFinish += () =>
            {
                _installInfoCvsGroup.alpha = 1;
                _logosAreaVcsGroup.alpha = _downloadAreaCvsGroup.alpha = 0;
            };
        }

        public void InstallNow()
        {
            // Ignored until the download has completed.
            if (!_done) { return; }

            StartCoroutine(InstallNowCoroutine());
        }

        private IEnumerator InstallNowCoroutine()
        {
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;
            anim.OnProgress += (p) => { _installInfoCvsGroup.alpha = 1 - p; };
            anim.OnFinish += () => { _installInfoCvsGroup.alpha = 0; };

            float delay = 0f;
            // Groups already at alpha 0, such as the logo and download areas hidden earlier, are
            // skipped so they do not flash back. Only visible groups add 0.1 s to the stagger,
            // giving delays of 0, 0.1, 0.2 and so on.
            foreach (var group in _canvasGroups)
            {
                if (group.alpha == 0)
                {
                    continue;
                }

                group.alpha = 1;
                var anim2 = group.gameObject.AddComponent<Anim>();
                anim2.Duration = 0.5f;
                anim2.Delay = delay;
                anim2.OnProgress += (p) => { group.alpha = 1 - p; };
                anim2.OnFinish += () => { group.alpha = 0; };
                delay += 0.1f;
            }
            yield return new WaitForSecondsRealtime(1f);

            // Written only after the one-second fade; any existing file at that path is
            // overwritten.
            File.WriteAllBytes(_installerPath, _downloadData);

            // Set before Install so that a focus change caused by the installer already finds the
            // flag set.
            _installing = true;

            _updateHelper.Install(_installerPath);
        }

        void StartAllAnimations()
        {
            float delay = 0f;
            // Every group starts hidden and fades in with the same 0, 0.1, 0.2 second stagger.
            foreach (var group in _canvasGroups)
            {
                group.alpha = 0;
                var anim = group.gameObject.AddComponent<Anim>();
                anim.Duration = 0.5f;
                anim.Delay = delay;
                anim.OnProgress += (p) => { group.alpha = p; };
                delay += 0.1f;
            }

            DoDownloadProgressAnimation();
        }

        /// <summary>
        /// Animates the dots in reverse order, 0.1 s apart, and runs a one-second cycle that sets
        /// the dot slider from _curveDotSlider at 1 - p and the progress text alpha from
        /// _curveBlink. OnFinish calls this method again, so the cycle repeats for as long as the
        /// component lives, adding new Anim components each time.
        /// </summary>
        void DoDownloadProgressAnimation()
        {
            float timer = 0;
            foreach (var dot in _dots.Reverse())
            {
                AnimateDot(dot, timer);
                timer += 0.1f;
            }

            var anim = gameObject.AddComponent<Anim>();
            anim.Duration = 1;
            anim.OnProgress += (p) =>
            {
                _dotSlider.normalizedValue = _curveDotSlider.Evaluate(1 - p);
                _downloadProgressText.color = new Color(_downloadProgressText.color.r, _downloadProgressText.color.g, _downloadProgressText.color.b, _curveBlink.Evaluate(p));
            };
            anim.OnFinish += () => { DoDownloadProgressAnimation(); };
        }

        void AnimateDot(Transform dot, float delay)
        {
            var anim = dot.gameObject.AddComponent<Anim>();
            anim.Delay = delay;
            anim.Duration = 1;
            // Scales each dot between twice its size and normal size, following _curveDots over
            // one second.
            anim.OnProgress += (p) => { dot.localScale = Vector3.Lerp(Vector3.one * 2, Vector3.one, _curveDots.Evaluate(p)); };
        }

        public void StartUpdateDownload(VersionInfo version, UpdateHelper updateHelper)
        {
            _targetVersion = version.Version;
            // A null helper is replaced by one from UpdateHelperFactory.
            _updateHelper = updateHelper ?? UpdateHelperFactory.Create();

            // The animations start before the changelog request, so the screen is already fading
            // in while that request runs.
            StartAllAnimations();
            SetMainTitle();
            SetVersions();
            RetrieveChangelog();

            StartCoroutine(StartDownloadCoroutine());
        }

        /// <summary>
        /// Unity calls this on focus changes; the application quits only when focus returns after
        /// the download is done and the installer has been launched.
        /// </summary>
        public void OnApplicationFocus(bool focus)
        {
            if (focus && _done && _installing)
            {
                //Quit if installer already launched
                Application.Quit();
            }
        }
    }
}
