/*
 * Runs a soundtrack editor. The user picks an audio file, the file's duration is checked with an
 * ffprobe helper, and the file is converted to Ogg by ffmpeg on a worker thread. The result is
 * loaded into the AudioSource and drawn as a waveform. The user chooses an excerpt with the double
 * sliders and an offset, previews it with fades and looping, then it is cut and uploaded. The flow
 * is Start, tool install, OpenFile, LoadMusicFileForEdition, LoadMusicFileForEditionCoroutine,
 * then ConfigureForSoundtrackEditionCoroutine. Several members share state: the clip,
 * _offsetValue, _step, _samplesData and _workPath. Inside that last coroutine,
 * PrepareWaveformTexture must run first because it sets _step.
 */
using Ude;
using SFB;
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Linq;
using UnityEngine.Video;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

namespace Assets.Scripts.Components
{
    public class SoundtrackComponent : MonoBehaviour
    {
        /// <summary>
        /// Off and on sprites, each with a hover variant, shared by the fade-in, fade-out and loop
        /// buttons through UpdateButtonGraphics.
        /// </summary>
        public Sprite ToggleOff;
        public Sprite ToggleOffOver;
        public Sprite ToggleOn;
        public Sprite ToggleOnOver;

        /// <summary>
        /// Play and Stop swap these onto PlayStopButton so the button shows the action the next
        /// press will take.
        /// </summary>
        public Sprite PlaySprite;
        public Sprite PlayOverSprite;

        public Sprite StopSprite;
        public Sprite StopOverSprite;

        public Button PlayStopButton;
        public Button FadeInToggleButton;
        public Button FadeOutToggleButton;
        public Button LoopingToggleButton;

        /// <summary>
        /// Excerpt start and end, in seconds relative to the visible window; every slider change
        /// stops preview playback through OneSliderValueChanged.
        /// </summary>
        public DoubleSlidersComponent DoubleSliders;

        public Color WaveformColor;

        /// <summary>
        /// Fills whose width ConfigureFadeFeedbacks sets to two seconds of timeline; each is active
        /// only while its fade is on.
        /// </summary>
        public GameObject FadeInFill;
        public GameObject FadeOutFill;
        /// <summary>
        /// Three panels shown and hidden by setting alpha, interactable and blocksRaycasts
        /// together.
        /// </summary>
        public CanvasGroup PleaseWaitArea;
        public CanvasGroup EditSoundtrackArea;
        public CanvasGroup OpenFileArea;
        public Slider ProgressTimer;
        /// <summary>
        /// Its maximum is set in interleaved samples (frames times channels), the same unit as
        /// _offsetValue.
        /// </summary>
        public Slider OffsetSlider;
        public Button FinalizeButton;
        public Image Waveform;
        public Image TimeMarker;
        public Text PlayStopHelper;
        public Text OpenFileHelper;
        public Text ErrorMessage;
        public Text PleaseWaitMessage;
        public Text AssociatedMedium;
        public InputField Comment;

        private AudioSource _audioSource;

        private bool _playing;
        private bool _fadeIn;
        private bool _fadeOut;
        private bool _looping;

        /// <summary>
        /// Set by ConvertOnTheFly on the worker thread, and later read by
        /// ProcessAndCreateFinalSoundtrack as the input of the final cut.
        /// </summary>
        private string _workPath;

        /// <summary>
        /// One mean absolute amplitude per block of _step interleaved samples, so one entry per
        /// waveform column.
        /// </summary>
        private float[] _samplesData;

        /// <summary>
        /// Start of the visible window, counted in interleaved samples. For a 44100 Hz stereo clip,
        /// 882000 means 882000 / 44100 / 2 = 10 seconds.
        /// </summary>
        private int _offsetValue;
        /// <summary>
        /// Interleaved samples averaged into one waveform column, computed in
        /// PrepareWaveformTexture.
        /// </summary>
        private int _step;

        public ExtensionFilter[] Extensions = new[] {
            new ExtensionFilter(LocalizationComponent.TranslateText("Soundtrack.ExtensionsFilter"), new string[]{ "ogg", "mp3", "m4a", "flac", "alac", "wav", "wma", "ape" }) };

        /// <summary>
        /// Excerpt length bounds in seconds, passed to DoubleSliders.Configure and checked again
        /// before processing; the minimum is also the shortest file duration OpenFile accepts.
        /// </summary>
        public const float MinAudioExtract = 10f;
        public const float MaxAudioExtract = 30f;
        /// <summary>
        /// Width of the visible window in seconds; clips longer than this get the offset slider.
        /// </summary>
        private const float _secondsToShow = 90f;

        private const int _waveTextureHeight = 100;
        private const int _waveTextureWidth = 1880;

        /// <summary>
        /// Set by AddButtonSource; its Id and Type address the upload, so it must be set before
        /// ProcessAndCreateFinalSoundtrack.
        /// </summary>
        private Renvetec.Api.Common.Button _buttonSource;

        /// <summary>
        /// Total interleaved samples of the clip, samples times channels.
        /// </summary>
        private int _audioLength;

        /// <summary>
        /// Converts _offsetValue from interleaved samples to seconds by dividing by both the sample
        /// rate and the channel count.
        /// </summary>
        public float OffsetInSeconds => (float)_offsetValue / _audioSource.clip.frequency / _audioSource.clip.channels;
        /// <summary>
        /// Gives 90 when no clip is loaded, otherwise the shorter of 90 and the clip length; a 60 s
        /// clip gives 60, a 200 s clip gives 90.
        /// </summary>
        public float SecondsToDisplayByScreen => _audioSource.clip == null ? _secondsToShow : (_audioSource.clip.length >= _secondsToShow ? _secondsToShow : _audioSource.clip.length);

        // Start is called before the first frame update
        void Start()
        {
            // Any soundtrack already playing is stopped before editing begins.
            Controllers.Applications.ZappitiController.Instance.SoundtrackHelper.AskForStopAndResetSoundtrack();

            // Moving either slider stops the preview, so playback never continues past a changed
            // bound.
            DoubleSliders.OneSliderValueChanged += Stop;

            _audioSource = GetComponent<AudioSource>();
            TimeMarker.enabled = false;

            _looping = false;
            _fadeIn = false;
            _playing = false;

            // _fadeOut starts false, so this toggle turns fade-out on by default and gives its
            // button the on sprites.
            ToggleFadeOut();

            // Only the wait panel is visible while the ffmpeg tools are checked.
            ShowLoadingView();

            // Ask FFmpeg and FFProbe executables to Renvetec
            CheckIfFFmpegToolsAreInstalled();
        }

        /// <summary>
        /// Hides the edition and wait panels and leaves only the open-file area.
        /// </summary>
        private void ShowStarterView()
        {
            EditSoundtrackArea.interactable = false;
            EditSoundtrackArea.blocksRaycasts = false;
            EditSoundtrackArea.alpha = 0f;

            PleaseWaitArea.interactable = false;
            PleaseWaitArea.blocksRaycasts = false;
            PleaseWaitArea.alpha = 0f;

            ShowOpenFileArea();
        }

        private void ShowLoadingView()
        {
            EditSoundtrackArea.interactable = false;
            EditSoundtrackArea.blocksRaycasts = false;
            EditSoundtrackArea.alpha = 0f;

            PleaseWaitArea.interactable = true;
            PleaseWaitArea.blocksRaycasts = true;
            PleaseWaitArea.alpha = 1f;

            HideOpenFileArea();
        }

        private void ShowOpenFileArea()
        {
            OpenFileArea.interactable = true;
            OpenFileArea.blocksRaycasts = true;
            OpenFileArea.alpha = 1f;
        }

        private void HideOpenFileArea()
        {
            OpenFileArea.interactable = false;
            OpenFileArea.blocksRaycasts = false;
            OpenFileArea.alpha = 0f;
        }

        /// <summary>
        /// The open-file area stays visible beside the editor so another file can be chosen.
        /// </summary>
        private void ShowSoundtrackEditionArea()
        {
            EditSoundtrackArea.interactable = true;
            EditSoundtrackArea.blocksRaycasts = true;
            EditSoundtrackArea.alpha = 1f;

            PleaseWaitArea.interactable = false;
            PleaseWaitArea.blocksRaycasts = false;
            PleaseWaitArea.alpha = 0f;

            ShowOpenFileArea();
        }

        /// <summary>
        /// The value is in seconds within the visible window, and adding OffsetInSeconds on both
        /// sides cancels out, so the check is simply StartValue &lt;= value &lt;= EndValue. With
        /// offset 10, start 5, end 25 and value 12, playback jumps to 22 s. The seek is ignored
        /// while stopped.
        /// </summary>
        public void SeekAttempt(float value)
        {
            if (!_playing)
                return;

            if ((value + OffsetInSeconds) > DoubleSliders.EndValue + OffsetInSeconds)
                return;

            if ((value + OffsetInSeconds) < DoubleSliders.StartValue + OffsetInSeconds)
                return;

            _audioSource.time = (value + OffsetInSeconds);
        }

        #region Ffmpeg tools installation

        private void CheckIfFFmpegToolsAreInstalled()
        {
            StartCoroutine(CheckIfFFmpegToolsAreInstalledCoroutine());
        }

        private IEnumerator CheckIfFFmpegToolsAreInstalledCoroutine()
        {
            var toolPath = Business.BusinessPath.SoundtrackToolsDirectory;

            // Waits for the install; the progress callback shows the tool name, its index and a
            // rounded-up percentage.
            yield return Business.ZappitiBusiness.InstallFFMpegTools((name, progress) =>
            {
                PleaseWaitMessage.text = string.Format(LocalizationComponent.TranslateText("Soundtrack.DownloadingTool"), 
                    name, name == "FFmpeg" ? "1" : "2/2", Mathf.CeilToInt(progress * 100f) + "%");
            },
            (error) =>
            {
                PleaseWaitMessage.text = LocalizationComponent.TranslateText("Soundtrack.FailedToDownload");
            });

            // Success is judged by both executables existing in the tools directory, not by the
            // error callback.
            if (File.Exists(System.IO.Path.Combine(toolPath, Business.BusinessPath.FFmpegToolFileName))            
                && File.Exists(System.IO.Path.Combine(toolPath, Business.BusinessPath.FFprobeToolFileName)))
            {
                ShowStarterView();
                PleaseWaitMessage.text = LocalizationComponent.TranslateText("Messages.PleaseWait");
            }
            else
            {
                // The starter view is shown, then the open-file area is hidden again, so only the
                // error message is offered.
                ShowStarterView();
                HideOpenFileArea();
                ErrorMessage.text = LocalizationComponent.TranslateText("Soundtrack.DownloadingToolsFailure");
            }
        }

        #endregion

        // Update is called once per frame
        void Update()
        {
            // Nothing runs until a clip has been loaded.
            if (_audioSource.clip == null)
                return;

            // Space toggles playback unless the comment field is selected, so typing a space in it
            // does not start audio.
            if (Input.GetKeyDown(KeyCode.Space) && (Controllers.NavigationController.Instance.CurrentSelected != Comment.gameObject))
            {
                PlayStop();
            }

            // Volume is set first, then the end bound is enforced, then the timer is moved
            // relative to the window.
            ManageFade();

            CapAudioTime();

            ProgressTimer.value = (_audioSource.time - OffsetInSeconds);
        }

        /// <summary>
        /// Does nothing when already stopped, so repeated slider events have no effect.
        /// </summary>
        private void Stop()
        {
            if (!_playing)
                return;

            _playing = false;
            TimeMarker.enabled = false;
            _audioSource.Stop();
            PlayStopHelper.text = LocalizationComponent.TranslateText("Soundtrack.Play");

            UpdateButtonGraphics(PlayStopButton, PlaySprite, PlayOverSprite);
        }

        /// <summary>
        /// Both fades last two seconds in absolute clip time. With start 5 and offset 10, fade-in
        /// covers 15 to 17 s and time 16 gives volume 0.5. With end 25, fade-out covers 33 to 35 s
        /// and time 34.5 gives 0.25. Fade-in wins where both zones overlap.
        /// </summary>
        private void ManageFade()
        {
            if(!_fadeIn && !_fadeOut)
            {
                _audioSource.volume = 1f;
                return;
            }

            if (_fadeIn && _audioSource.time < DoubleSliders.StartValue + OffsetInSeconds + 2f)
            {
                _audioSource.volume = Mathf.Clamp01((_audioSource.time - (DoubleSliders.StartValue + OffsetInSeconds)) / 2f);
            }
            else if (_fadeOut && _audioSource.time > DoubleSliders.EndValue + OffsetInSeconds - 2f)
            {
                _audioSource.volume = Mathf.Clamp01(((DoubleSliders.EndValue + OffsetInSeconds) - _audioSource.time) / 2f);
            }
            else
                _audioSource.volume = 1f;
        }

        private void CapAudioTime()
        {
            // Past the excerpt end, looping rewinds to the start; otherwise playback stops.
            if (_audioSource.time > DoubleSliders.EndValue + OffsetInSeconds)
            {
                if (_looping)
                    Reset();
                else
                    Stop();
            }

            // Covers the source stopping by itself while still flagged as playing in loop mode; it
            // is rewound and restarted.
            if (!_audioSource.isPlaying && _playing && _looping)
            {
                Reset();

                // Since I did not manage to make the loop flawless, I stop then play again.
                Play();
            }
        }

        /// <summary>
        /// With no clip loaded nothing happens. Otherwise the clip is dropped, the offset is zeroed
        /// and the fades go back to their defaults, in off and out on. Unused assets are then
        /// unloaded and a collection is forced.
        /// </summary>
        public void ResetAudio()
        {
            if (_audioSource.clip == null)
                return;

            Stop();
            _audioSource.clip = null;
            _offsetValue = 0;

            _fadeIn = false;
            _fadeOut = true;

            FadeInFill.SetActive(_fadeIn);
            FadeOutFill.SetActive(_fadeOut);

            UpdateButtonGraphics(FadeInToggleButton, _fadeIn ? ToggleOn : ToggleOff, _fadeIn ? ToggleOnOver : ToggleOffOver);
            UpdateButtonGraphics(FadeOutToggleButton, _fadeOut ? ToggleOn : ToggleOff, _fadeOut ? ToggleOnOver : ToggleOffOver);

            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        /// <summary>
        /// Moves the playhead to the excerpt start in absolute clip seconds.
        /// </summary>
        public void Reset()
        {
            _audioSource.time = DoubleSliders.StartValue + OffsetInSeconds;
        }

        public void OpenFile()
        {
            // Single selection; only the first returned path is used.
            var paths = StandaloneFileBrowser.OpenFilePanel(LocalizationComponent.TranslateText("Soundtrack.OpenFilePanel"), "", Extensions, false);

            if (paths != null && paths.Any())
            {
                ShowLoadingView();

                // Configuration of the various elements of the player
                ResetAudio();
                ErrorMessage.text = "";

                // Get the 1st file
                string filePath = paths.FirstOrDefault();

                if (!string.IsNullOrEmpty(filePath))
                {
                    // Strips the file scheme and percent-decodes the path before it is passed to
                    // the probe.
                    filePath = Uri.UnescapeDataString(filePath.Replace("file://", ""));

                    var result = string.Empty;
                    // Each call subscribes another handler to the static output event, appending
                    // probe output to result.
                    RenvetecSoundtrackHelper.RenvetecSoundtrackHelper.OutputDataFileLength += (data) =>
                    {
                        result += data;
                    };

                    RenvetecSoundtrackHelper.RenvetecSoundtrackHelper.ProcessName = Application.persistentDataPath + "/Tools/FFmpeg/ffprobe.exe";
                    RenvetecSoundtrackHelper.RenvetecSoundtrackHelper.ProcessName = Application.persistentDataPath + "/Tools/FFmpeg/ffprobe";

                    // result is parsed right after this call, so only output delivered before it
                    // returns is seen.
                    RenvetecSoundtrackHelper.RenvetecSoundtrackHelper.GetAudioFileLength(filePath);

                    bool isAudioLengthCorrect = false;
                    // Carriage returns become separators so each output line is one element. Lines
                    // containing "duration" are split on '=' and any trailing '[' part is dropped,
                    // so "duration=123.45" yields 123.45. Any one line in the range of 10 s up to,
                    // but not including, 3600 s accepts the file.
                    result = result.Replace("\r", ";");
                    string[] splittedWithDurationTag = result.Split(';');
                    foreach (string element in splittedWithDurationTag)
                    {
                        if (element.Contains("duration"))
                        {
                            string[] splittedWithWhitespace = element.Split('=');
                            string lineWithoutWhitespace = (splittedWithWhitespace[1].LastIndexOf('[') > 0) ? splittedWithWhitespace[1].Substring(0, splittedWithWhitespace[1].LastIndexOf('[')) : splittedWithWhitespace[1];

                            float audioDuration = 0f;
                            Helpers.FloatHelper.TryParse(lineWithoutWhitespace, out audioDuration);

                            if (audioDuration >= MinAudioExtract && audioDuration < 3600)
                            {
                                isAudioLengthCorrect = true;
                            }
                        }
                    }

                    if (isAudioLengthCorrect)
                        StartCoroutine(LoadMusicFileForEdition(filePath));
                    else
                    {
                        ErrorMessage.text = LocalizationComponent.TranslateText("Soundtrack.ErrorAudioFileDurationIncorrect");
                        ShowStarterView();
                    }
                }
            }
        }

        private IEnumerator LoadMusicFileForEdition(string filePath)
        {
            // Converting the file to Ogg Vorbis (WWW does not happily support MP3)
            string persistentPath = Application.persistentDataPath;
            string result = null;
            // Unity APIs are generally main-thread only, so persistentDataPath is read here and
            // passed to the worker. The coroutine then advances WaitThreadOver one step per frame
            // until the thread finishes.
            var convertingAudioThread = new Helpers.ThreadedMethod(() =>
            {
                result = ConvertOnTheFly(persistentPath, filePath);
            });

            var waitThreadOver = convertingAudioThread.WaitThreadOver();
            while (waitThreadOver.MoveNext())
            {
                yield return null;
            }

            // The conversion is complete
            if (!string.IsNullOrEmpty(result))
            {
                FileInfo FileLength = new FileInfo(result);
                float FileMBSize = ((FileLength.Length / 1024f) / 1024f);
                // Converted files of 150 MB or more are rejected.
                if (FileMBSize < 150f)
                {
                    OpenFileHelper.text = string.Format(LocalizationComponent.TranslateText("Soundtrack.FileSource"), filePath);
                    // The converted file is loaded only when the size check passes.
                    StartCoroutine(LoadMusicFileForEditionCoroutine(result));
                }
                else
                {
                    ErrorMessage.text = LocalizationComponent.TranslateText("Soundtrack.FileTooHeavy");
                    ShowStarterView();
                    yield break;
                }
            }
            else
            {
                ErrorMessage.text = LocalizationComponent.TranslateText("Soundtrack.FailedToConvert");
                ShowStarterView();
                yield break;
            }
        }

        private IEnumerator LoadMusicFileForEditionCoroutine(string filePath)
        {
            // Loads the fixed name soundtrackWork.ogg under BusinessPath.SoundtrackCache, not the
            // filePath argument.
            string url = @"file:///" + System.IO.Path.Combine(Business.BusinessPath.SoundtrackCache, "soundtrackWork.ogg");
            WWW www = new WWW(url);

            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                _audioSource.clip = www.GetAudioClipCompressed();
                // Stored in interleaved samples so it matches _offsetValue, _step and the
                // OffsetSlider range.
                _audioLength = _audioSource.clip.samples * _audioSource.clip.channels;
                ConfigureForSoundtrackEdition();
            }
            else
            {
                Debug.LogError("Error : " + www.error);
                ShowStarterView();
            }
        }

        private void ConfigureForSoundtrackEdition()
        {
            StartCoroutine(ConfigureForSoundtrackEditionCoroutine());
        }

        private IEnumerator ConfigureForSoundtrackEditionCoroutine()
        {
            // This must precede sample retrieval because it sets _step. Sliders are configured
            // before drawing, and the editor is shown only once everything is ready.
            PrepareWaveformTexture();

            yield return RetrieveAudioDataSamplesCoroutine();

            ConfigureSliders();
            ConfigureFadeFeedbacks();

            DrawWaveform();

            ShowSoundtrackEditionArea();
        }

        private void ConfigureFadeFeedbacks()
        {
            var length = _audioSource.clip.length;
            var rectTransform = ProgressTimer.transform.GetComponent<RectTransform>();

            // Pixels per second is the timer width divided by the seconds on screen; 1880 px over
            // 90 s gives about 20.9, so each fill is about 41.8 px, matching the two-second fades.
            var returnWidthSize = rectTransform.sizeDelta.x / SecondsToDisplayByScreen;
            FadeInFill.GetComponent<LayoutElement>().preferredWidth = FadeOutFill.GetComponent<LayoutElement>().preferredWidth = returnWidthSize * 2f;
        }

        private void ConfigureSliders()
        {
            ProgressTimer.maxValue = SecondsToDisplayByScreen;

            DoubleSliders.Configure(SecondsToDisplayByScreen, MinAudioExtract, MaxAudioExtract);

            // The offset slider appears only for clips longer than 90 s.
            OffsetSlider.gameObject.SetActive(_audioSource.clip.length > _secondsToShow);
            // The handle width is the visible fraction of 1880, clamped to 20 through 1880; a 180
            // s clip gives 1880 / (180 / 90) = 940.
            var returnWidthSize = Mathf.Clamp(_waveTextureWidth / (_audioSource.clip.length / SecondsToDisplayByScreen), 20, 1880);

            // The maximum offset is the total minus one window of interleaved samples, so the
            // window stays inside the clip; 180 s at 44100 Hz stereo gives 15876000 - 7938000 =
            // 7938000.
            if (_audioSource.clip.length > _secondsToShow)
                OffsetSlider.maxValue = _audioLength - (_secondsToShow * _audioSource.clip.frequency * _audioSource.clip.channels);

            OffsetSlider.handleRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, returnWidthSize);
            // The track shrinks by the handle width so the handle's travel fits the slider.
            OffsetSlider.handleRect.parent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, OffsetSlider.GetComponent<RectTransform>().sizeDelta.x - returnWidthSize);

            OffsetSlider.value = 0f;
        }

        /// <summary>
        /// Runs on the worker thread. The source is copied into SoundtracksCache with overwrite,
        /// the copy is converted to soundtrackWork.ogg, and the copy is deleted. The output path is
        /// returned only if the converted file exists, and null otherwise, which the caller reports
        /// as FailedToConvert.
        /// </summary>
        private string ConvertOnTheFly(string persistentPath, string filePath)
        {
            filePath = filePath.Replace("file://", "").Replace("%20", " ");

            string searchDirectory = Path.Combine(persistentPath, "SoundtracksCache");

            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(searchDirectory);
            }

            // First, copying the file
            string copy = Path.Combine(searchDirectory, Path.GetFileName(filePath))
                .Replace("file://", "").Replace("%20", " ");

            File.Copy(filePath, copy, true);

            _workPath = Path.Combine(searchDirectory, "soundtrackWork.ogg");

            RenvetecSoundtrackHelper.RenvetecSoundtrackHelper.ProcessName = persistentPath + "/Tools/FFmpeg/ffmpeg.exe";
            RenvetecSoundtrackHelper.RenvetecSoundtrackHelper.ProcessName = persistentPath + "/Tools/FFmpeg/ffmpeg";

            RenvetecSoundtrackHelper.RenvetecSoundtrackHelper.ConvertOnTheFly(copy, _workPath);
            System.IO.File.Delete(copy);

            if (System.IO.File.Exists(_workPath))
            {
                return _workPath;
            }
            else
            {
                Debug.LogError("Failed to convert on the fly.");
                return null;
            }
        }

        public void ProcessAndCreateFinalSoundtrack()
        {
            var audioPath = _workPath;

            RenvetecSoundtrackHelper.RenvetecSoundtrackHelper.ProcessName = Path.Combine(Application.persistentDataPath, "Tools/FFmpeg/ffmpeg.exe");
            RenvetecSoundtrackHelper.RenvetecSoundtrackHelper.ProcessName = Path.Combine(Application.persistentDataPath, "Tools/FFmpeg/ffmpeg");

            // If the user did not manage to reset everything yet.
            if (DoubleSliders.GetExcerptValue() < MinAudioExtract || DoubleSliders.GetExcerptValue() > MaxAudioExtract)
            {
                Helpers.NotifierHelper.Show("Soundtrack.FailedToProcess", Business.NotificationType.Error);
                return;
            }

            // Cuts from the excerpt start in absolute seconds, start plus offset, for the excerpt
            // length, applying the chosen fades.
            RenvetecSoundtrackHelper.RenvetecSoundtrackHelper.ProcessSoundtrack(audioPath, 
                Path.Combine(Business.BusinessPath.SoundtrackCache, "soundtrack.ogg"),
                DoubleSliders.StartValue + OffsetInSeconds, DoubleSliders.GetExcerptValue(), _fadeIn, _fadeOut);

            var soundtrackPath = Path.Combine(Business.BusinessPath.SoundtrackCache, "soundtrack.ogg");

            // Success is detected by the output file existing; the work file is then deleted and
            // the upload starts.
            if (File.Exists(soundtrackPath))
            {              
                System.IO.File.Delete(Path.Combine(Business.BusinessPath.SoundtrackCache, "soundtrackWork.ogg"));

                StartCoroutine(Upload(soundtrackPath));
                return;
            }
            else
            {
                Helpers.NotifierHelper.Show("Soundtrack.FailedToProcess", Business.NotificationType.Error);
            }
        }

        private IEnumerator Upload(string filePath)
        {
            Renvetec.Api.Common.Results.AddSoundtrackToItemResult result = null;

            // Getting the soundtrack bytes.
            var soundtrackFileBytes = File.ReadAllBytes(filePath); // Uncompressed

            yield return StartCoroutine(Business.ZappitiClient.AddSoundtrackToItem(_buttonSource.Id, _buttonSource.Type, Convert.ToBase64String(soundtrackFileBytes), Comment.text, (res) =>
            {
                result = res;
            }));

            // Success needs a non-null result with ErrorCode Success; anything else shows the
            // failure notice and closes the view.
            if (result != null && result.ErrorCode == Renvetec.Api.Common.ErrorCode.Success)
            {
                if(_buttonSource.PersonalSoundtrackId != null)
                {
                    // Destroying the old "personal" soundtrack.
                    // If this file already exists, it has already been downloaded from server.
                    File.Delete(Path.Combine(Business.BusinessPath.SoundtrackPath, _buttonSource.PersonalSoundtrackId));
                }

                // Saving the new soundtrack in cache
                Controllers.Applications.ZappitiController.Instance.SoundtrackHelper.SaveSoundtrackInCache(result.SoundtrackId, soundtrackFileBytes);

                Renvetec.Api.Common.Media resultMedia = null;

                var synopsisToRefresh = Controllers.Applications.ZappitiController.Instance.CurrentSynopsis;
                // Media is fetched again only when a synopsis is open, so that view can refresh
                // with the new soundtrack.
                if (synopsisToRefresh != null)
                {
                    yield return StartCoroutine(Business.ZappitiClient.GetMedia(_buttonSource.Id, (res) =>
                    {
                        resultMedia = res.MediaInfo;
                    }));

                    synopsisToRefresh.Refresh(resultMedia);
                }

                Controllers.Applications.ZappitiController.Instance.ApplyButtonRefresh(result.ButtonsToRefresh);

                if (ShowcaseMenuComponent.IsShowcaseActive())
                {
                    ShowcaseMenuComponent.Instance.AskToReloadShowcase();
                }

                // The editor is closed before the new soundtrack is launched.
                this.GetComponent<NavigationHelpers.ViewComponent>().FocusOut();

                // Relaunch soundtrack right away
                Controllers.Applications.ZappitiController.Instance.SoundtrackHelper.FindIdAndLaunchSoundtrack();

            }
            else
            {
                Helpers.NotifierHelper.Show("Soundtrack.FailedToProcess", Business.NotificationType.Error);
                GetComponent<NavigationHelpers.ViewComponent>().FocusOut();
            }
        }

        /// <summary>
        /// Starting always rewinds to the excerpt start; stopping keeps no position.
        /// </summary>
        public void PlayStop()
        {
            if (_playing)
            {
                Stop();
            }
            else
            {
                Reset();
                Play();
            }
        }

        private void Play()
        {
            TimeMarker.enabled = true;

            _audioSource.Play();
            PlayStopHelper.text = LocalizationComponent.TranslateText("Soundtrack.Stop");

            UpdateButtonGraphics(PlayStopButton, StopSprite, StopOverSprite);

            // The flag is set after the source starts, and Update and CapAudioTime read it.
            _playing = true;
        }

        /// <summary>
        /// Reads the clip in blocks of _step interleaved samples and stores each block's mean
        /// absolute value. GetData takes a frame offset, so the offset is divided by channels: with
        /// step 940 in stereo, index 3 gives 2820 and then frame 1410. The coroutine yields every
        /// 40 blocks and stops once the offset exceeds _audioLength.
        /// </summary>
        private IEnumerator RetrieveAudioDataSamplesCoroutine()
        {
            List<float> listResult = new List<float>();

            int index = 0;
            while (true)
            {
                int offset = index * _step;

                if (offset > _audioLength)
                    break;

                float[] res = new float[_step];

                offset /= _audioSource.clip.channels;

                _audioSource.clip.GetData(res, offset);

                float average = CalculateAverage(res);
                listResult.Add(average);

                if (++index % 40 == 0)
                    yield return null;
            }

            _samplesData = listResult.ToArray();
        }

        /// <summary>
        /// Mean of absolute values, so the result is zero or positive; a null array gives 0.
        /// </summary>
        private float CalculateAverage(float[] res)
        {
            if (res == null)
                return 0f;

            return res.Select(k => Mathf.Abs(k)).Average();
        }

        /// <summary>
        /// The sprite gets a fresh 1880 by 100 RGBA texture. _step is the interleaved samples in
        /// one window divided by the texture width, rounded up. A 180 s stereo clip at 44100 Hz has
        /// 15876000 samples; a ratio of 2 gives 7938000 / 1880, rounded up to 4223. Clips of 90 s
        /// or less span the whole texture.
        /// </summary>
        private void PrepareWaveformTexture()
        {
            var tex = new Texture2D(_waveTextureWidth, _waveTextureHeight, TextureFormat.RGBA32, false);

            Waveform.overrideSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

            var rawVidoeSizeBySeconds = _audioSource.clip.length / SecondsToDisplayByScreen;
            var rawVideoViewportSize = _audioLength / rawVidoeSizeBySeconds;
            _step = Mathf.CeilToInt(rawVideoViewportSize / _waveTextureWidth);
        }

        /// <summary>
        /// The texture is cleared to transparent, then each column x reads entry _offsetValue /
        /// _step + x; integer division shifts the window in whole columns. Bar height is |data|
        /// times 100, clamped to 0 through 100, then doubled, so a mean of 0.2 gives 40. Bars are
        /// centred on row 50, so 40 covers rows 30 to 69. Apply uploads the pixels.
        /// </summary>
        private void DrawWaveform()
        {
            if (_audioSource.clip == null || Waveform.overrideSprite == null)
                return;

            Color[] emptyTexture = new Color[_waveTextureWidth * _waveTextureHeight];

            for (int i = 0; i < emptyTexture.Length; i++)
            {
                emptyTexture[i] = new Color(0, 0, 0, 0);
            }

            Waveform.overrideSprite.texture.SetPixels(emptyTexture);

            for (int x = 0; x <= _waveTextureWidth; x++)
            {
                int index = Mathf.CeilToInt(_offsetValue / _step + x);

                if (index >= _samplesData.Length)
                    continue;

                float data = _samplesData[index];

                int barHeight = Mathf.CeilToInt(Mathf.Clamp((Mathf.Abs(data) * 100f), 0, 100) * 2f);
                int dataSign = (data > 0) ? 1 : -1;

                for (int y = 0; y < barHeight; y++)
                {
                    int index2 = Mathf.FloorToInt(_waveTextureHeight / 2) - (Mathf.FloorToInt(barHeight / 2) * dataSign) + (y * dataSign);

                    Waveform.overrideSprite.texture.SetPixel(x, index2, WaveformColor);
                }
            }

            Waveform.overrideSprite.texture.Apply();
        }

        /// <summary>
        /// The offset is rounded up to whole interleaved samples; playback stops and the waveform
        /// is redrawn for the new window.
        /// </summary>
        public void SetOffsetValue(float newOffset)
        {
            _offsetValue = Mathf.CeilToInt(newOffset);
            Stop();
            DrawWaveform();
        }

        /// <summary>
        /// Flips fade-in and updates its fill and button sprites; ManageFade picks up the change on
        /// the next frame.
        /// </summary>
        public void ToggleFadeIn()
        {
            _fadeIn = !_fadeIn;
            FadeInFill.SetActive(_fadeIn);
            UpdateButtonGraphics(FadeInToggleButton, _fadeIn ? ToggleOn : ToggleOff, _fadeIn ? ToggleOnOver : ToggleOffOver);
        }

        public void ToggleFadeOut()
        {
            _fadeOut = !_fadeOut;
            FadeOutFill.SetActive(_fadeOut);
            UpdateButtonGraphics(FadeOutToggleButton, _fadeOut ? ToggleOn : ToggleOff, _fadeOut ? ToggleOnOver : ToggleOffOver);
        }

        /// <summary>
        /// Normal and pressed states use the same sprite, and the highlighted state uses the hover
        /// variant.
        /// </summary>
        private void UpdateButtonGraphics(Button buttonTarget, Sprite spriteSource, Sprite spriteSourceOver)
        {
            buttonTarget.GetComponent<Image>().sprite = spriteSource;

            var spriteState = new SpriteState();
            spriteState.highlightedSprite = spriteSourceOver;
            spriteState.pressedSprite = spriteSource;
            buttonTarget.spriteState = spriteState;
        }

        /// <summary>
        /// Stores the target item for the upload and shows its text in the associated-medium label.
        /// </summary>
        public void AddButtonSource(Renvetec.Api.Common.Button source)
        {
            _buttonSource = source;

            AssociatedMedium.text = string.Format(LocalizationComponent.TranslateText("Soundtrack.MovieTVShow"), _buttonSource.Text);
        }

        /// <summary>
        /// Read by CapAudioTime to decide between rewinding and stopping at the excerpt end.
        /// </summary>
        public void ToggleLoopMode()
        {
            _looping = !_looping;
            UpdateButtonGraphics(LoopingToggleButton, _looping ? ToggleOn : ToggleOff, _looping ? ToggleOnOver : ToggleOffOver);
        }

        private void OnDestroy()
        {
            // Reset memory purpose
            Resources.UnloadUnusedAssets();
            // Unused assets are unloaded and a collection is forced when the editor is destroyed.
            GC.Collect();
        }
    }
}
