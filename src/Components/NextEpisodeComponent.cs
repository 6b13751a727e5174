/*
 * Shows a next-episode card with a countdown and, when the countdown runs out or the user launches
 * it, plays the next media. Init fills the title and poster, selects the start button, fades in
 * and calls StartChrono. From then on ManageCountdown refreshes the number each second while
 * Update drains the ring and watches the selection. Moving the selection off ButtonStart cancels
 * the countdown and slides the buttons up; reaching zero or calling LaunchNow sets _finished and
 * fades out, and the end of that fade calls LoadNextEpisode. The flags _started, _finished and
 * _countdownCanceled gate both the coroutine and Update.
 */
using System;
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components
{
    internal class NextEpisodeComponent : MonoBehaviour
    {
        public Text              NextEpisodeResultTitle;
        public GameObject        ButtonStart;
        public GameObject        ButtonCancel;
        public RectTransform     Buttons;
        public GameObject        Loader;
        public Image             Poster;
        public Image             ChronoImage;
        public Text              Countdown;
        /// <summary>
        /// Countdown length in seconds, read from settings in Awake.
        /// </summary>
        private float            TimeLimit;
        private DateTime         _startTime;
        private bool             _started;
        private bool             _finished;
        private bool             _countdownCanceled;
        private Renvetec.Api.Common.Button _nextMedia;

        // Awake, when the view is made: Init starts at once, and with the poster in the cache it
        // starts the countdown before Start would run and reset it.
        private void Awake()
        {
            TimeLimit = ZappitiBusiness.Instance.Settings.TimeBetweenEpisodes;
            _countdownCanceled = false;
            _finished = false;
            _started = false;

            // The view starts fully transparent, and FadeIn raises it to 1 once Init has loaded
            // the poster.
            GetComponent<CanvasGroup>().alpha = 0;
        }

        public IEnumerator Init(NextEpisodeResult nextEpisodeResult, Sprite backgroundImage)
        {
            GetComponent<Image>().sprite = backgroundImage;
            _nextMedia = nextEpisodeResult.NextEpisode;
            // Episode is split on 'x' and the second token kept, so "2x05" gives "05"; a value
            // with no 'x' leaves the number empty and the title shows only the translated label.
            var episodeNumber = "";
            if (!string.IsNullOrEmpty(nextEpisodeResult.NextEpisode.Episode))
            {
                var tokens = nextEpisodeResult.NextEpisode.Episode.Split('x');
                if (tokens.Length > 1)
                    episodeNumber = tokens[1];
            }
            var resultTitleText = LocalizationComponent.TranslateText("NextEpisode.Episode") + " " + episodeNumber;

            NextEpisodeResultTitle.text = resultTitleText;
            // Waiting for the poster before selecting, fading in and starting the chrono keeps the
            // countdown from running while the image loads.
            yield return StartCoroutine(LoadPoster(nextEpisodeResult.NextEpisode.Icon));
            // ButtonStart must be selected before StartChrono, because Update cancels the
            // countdown as soon as anything else is selected.
            EventSystem.current.SetSelectedGameObject(ButtonStart);
            FadeIn();
            StartChrono();
        }

        public void StartChrono()
        {
            _started = true;
            _startTime = DateTime.UtcNow;
            StartCoroutine(ManageCountdown());
        }

        private IEnumerator ManageCountdown()
        {
            while (_started && !_finished && !_countdownCanceled)
            {
                AddFeedbackBeatToCountdown();
                // The label is TimeLimit + 1 minus elapsed seconds, truncated: with TimeLimit 10
                // it shows 10 at 0.2s and 1 at 9.8s, reaching 0 just past 10s, the same moment
                // Update finishes.
                Countdown.text = ((int)((TimeLimit + 1) - (DateTime.UtcNow - _startTime).TotalSeconds)).ToString();
                // A realtime wait keeps the tick independent of Time.timeScale.
                yield return new WaitForSecondsRealtime(1f);
            }
        }

        private void AddFeedbackBeatToCountdown()
        {
            // The previous beat animation is destroyed first so beats don't pile up as extra Anim
            // components.
            if (Countdown.GetComponent<Anim>() != null)
                Destroy(Countdown.GetComponent<Anim>());
            
            var anim = Countdown.gameObject.AddComponent<Anim>();
            anim.Duration = 0.1f;
            anim.OnProgress = p =>
            {
                // Scale falls from 1.5 at p = 0 to 1.0 at p = 1, a quick pulse back to normal
                // size.
                var val = 1.5f - p / 2;
                Countdown.transform.localScale = Vector3.one * val;
            };
            anim.OnFinish = () =>
            {
                Countdown.transform.localScale = Vector3.one;
            };
        }

        private void Update()
        {
            if (!_started || _countdownCanceled || _finished)
                return;

            // Fill drains linearly from 1 to 0 over TimeLimit seconds, so at 2.5s of a 10s limit
            // it is 0.75.
            ChronoImage.fillAmount = 1 - (float)((DateTime.UtcNow - _startTime).TotalSeconds / TimeLimit);

            CheckIfAnotherButtonIsSelected();

            if (!TimeHasReachedTimeLimit()) return;

            // Setting _finished first makes this branch run once and stops the countdown loop at
            // its next check.
            _finished = true;
            AddFeedbackBeatToCountdown();
            Countdown.text = "0";
            // FadeOut's finish callback is what starts the next episode.
            FadeOut();
        }

        private void CheckIfAnotherButtonIsSelected()
        {
            if (EventSystem.current.currentSelectedGameObject != ButtonStart)
            {
                // Cancelling hides the loader ring and slides the buttons but starts no playback;
                // the flag makes Update return early from then on, so this runs once.
                _countdownCanceled = true;
                FadeOutCountdown();
                StartCoroutine(SlideUpButtons());
            }
        }

        private IEnumerator SlideUpButtons()
        {
            // After a half-second pause the buttons ease toward y = 0 for three seconds, covering
            // Time.deltaTime * 8 of the remaining distance each frame.
            yield return new WaitForSecondsRealtime(0.5f);

            var start = DateTime.UtcNow;
            while ((DateTime.UtcNow - start).TotalSeconds < 3)
            {
                Buttons.anchoredPosition = Vector2.Lerp(Buttons.anchoredPosition, new Vector2(Buttons.anchoredPosition.x, 0), Time.deltaTime * 8);
                yield return null;
            } 
        }

        private void FadeOutCountdown()
        {
            // A new Anim is added to Loader on each call, and the cancel path calls this only
            // once.
            var anim = Loader.AddComponent<Anim>();
            anim.Duration = 0.5f;
            anim.OnProgress = p => { Loader.GetComponent<CanvasGroup>().alpha = 1 - p; };
            anim.OnFinish = () => { Loader.GetComponent<CanvasGroup>().alpha = 0; };
        }

        private void FadeIn()
        {
            var anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;
            anim.OnStart = () =>
            {
                GetComponent<CanvasGroup>().alpha = 0;
            };

            anim.OnProgress = p =>
            {
                GetComponent<CanvasGroup>().alpha = p;
            };

            anim.OnFinish = () =>
            {
                GetComponent<CanvasGroup>().alpha = 1;
                // The fade-in animation removes itself when done, so a later FadeOut adds its own
                // Anim.
                Destroy(anim);
            };
        }

        private void FadeOut()
        {
            var anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;

            anim.OnProgress = p =>
            {
                GetComponent<CanvasGroup>().alpha = 1 - p;
            };

            anim.OnFinish = () =>
            {
                GetComponent<CanvasGroup>().alpha = 0;
                // Playback starts only once the view is fully transparent.
                LoadNextEpisode();
            };
        }

        private void LoadNextEpisode()
        {
            if (ZappitiController.Instance.CurrentSynopsis != null)
            {
                // With a synopsis open, the next media is shown there and played with a
                // "FromRight" transition; otherwise it plays directly, and a null _nextMedia
                // returns before focus is released.
                ZappitiController.Instance.ShowNextSynopsisAndPlay(_nextMedia, true, "FromRight");
            }
            else
            {
                if (_nextMedia == null)
                {
                    return;
                }
                var mediaToPlay = _nextMedia;
                ZappitiController.Instance.PlaySelected(mediaToPlay);
            }
            GetComponent<NavigationHelpers.ViewComponent>().FocusOut();
        }

        private bool TimeHasReachedTimeLimit()
        {
            // Uses the same truncation as the label, so this is true once more than TimeLimit
            // seconds have passed, and never after _finished is set.
            return !_finished && (int) ((TimeLimit + 1) - (DateTime.UtcNow - _startTime).TotalSeconds) <= 0;
        }

        public void LaunchNow()
        {
            // Setting _finished stops Update and the countdown loop, and hiding the buttons keeps
            // them from being pressed during the fade.
            _finished = true;
            ButtonStart.SetActive(false);
            ButtonCancel.SetActive(false);
            FadeOut();
        }

        public IEnumerator LoadPoster(string poster)
        {
            var synopsisData = ZappitiBusiness.Instance.ThemeSettings.TVEpisodeSynopsisSettings;

            Sprite spriteResult = null;
            // The poster is requested at the theme's poster size; if the callback never runs,
            // spriteResult stays null and the poster is cleared.
            yield return StartCoroutine(ZappitiBusiness.Instance.GetSprite(poster, Business.Pictures.PictureTypeEnum.Poster, synopsisData.PosterWidth, synopsisData.PosterHeight, result => { spriteResult = result; }, true));

            Poster.sprite = spriteResult;
        }
    }
}
