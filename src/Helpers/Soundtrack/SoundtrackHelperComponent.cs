/*
 * Plays a background soundtrack for what the user is on: the button of an open synopsis, or the
 * selected showcase or actor button. FindIdAndLaunchSoundtrack only records a request, either a
 * pending soundtrack with a cancel flag or a stop flag. Update turns at most one request into a
 * coroutine, and never while a fade-out or load is running. The load waits a cancellable delay,
 * may refresh the default id from the server, takes the Ogg file from the disk cache or the
 * server, binds it and plays. UpdateAndLoadSoundtrackForButton reuses the refresh and cache steps
 * without playing.
 */
using System;
using System.IO;
using Renvetec.Api.Common;
using System.Linq;
using UnityEngine;
using System.Collections;
using Renvetec.Api.Common.Results;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Components.Synopsis;
using UnityEngine.EventSystems;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.NeoSetPicture;

namespace Assets.Scripts.Helpers.Soundtrack
{
	public class SoundtrackHelperComponent : MonoBehaviour
	{
	    /// <summary>
	    /// A tick is 100 ns, so 864000000000 is 24 × 3600 × 10^7, one day. The no-soundtrack
	    /// recheck interval is one day and the default-soundtrack refresh interval three days.
	    /// </summary>
	    public const long TicksPerDay = 864000000000L;
	    private const long DayBeforeRefreshWhenNoSoundtrack = 864000000000L;
	    private const long DayBeforeRefreshDefault = DayBeforeRefreshWhenNoSoundtrack*3;
	    
	    /// <summary>
	    /// Seconds before a hovered showcase or actor button starts its soundtrack; a synopsis
	    /// starts at once.
	    /// </summary>
	    private const float DefaultDelay = 1.5f;
	    private const float SynopsisDelay = 0f;
	    /// <summary>
	    /// Delay of the latest request, written by AskForLoadAndLaunchSoundtrack and read by the
	    /// wait loop of LoadAndLaunchSoundtrack.
	    /// </summary>
	    private float _currentDelay;

        private AudioSource _audioComponent;
	    /// <summary>
	    /// Caches the GameObject's AudioSource on first use; while none is attached it keeps
	    /// calling GetComponent.
	    /// </summary>
	    public AudioSource AudioComponent
	    {
	        get
	        {
	            if (_audioComponent == null)
	            {
	                _audioComponent = GetComponent<AudioSource>();
	            }
	            return _audioComponent;
	        }
	    }

        /// <summary>
        /// Id of the soundtrack bound and playing, cleared by the fade-out; a request for the same
        /// id does not restart playback.
        /// </summary>
        private string _soundtrackRunning;
	    /// <summary>
	    /// Each of these two holds its coroutine while it runs and is cleared by that coroutine at
	    /// its end; Update starts nothing while either is set.
	    /// </summary>
	    private Coroutine _loadAndLaunchInProgress;
	    private Coroutine _fadeOutInProgress;
	    /// <summary>
	    /// Pending fade-out request, consumed by Update.
	    /// </summary>
	    private bool _stopReadingRequested;
	    /// <summary>
	    /// Cancel flag polled by a running load. Every new request and every stop raise it; Update
	    /// and FinishLoadAndLaunchSoundtrack reset it.
	    /// </summary>
	    private bool _stopLoadAndLaunchRequested;
	    /// <summary>
	    /// Latest pending request; a newer request overwrites it, so only the last one is started.
	    /// </summary>
	    private NextSoundtrack _nextSoundtrack;

        #region init unity

        void Start()
        {
            _soundtrackRunning = null;
            _stopLoadAndLaunchRequested = false;
            _stopReadingRequested = false;

            _loadAndLaunchInProgress = null;
	        _fadeOutInProgress = null;

            _nextSoundtrack = null;
	    }

        #endregion

        /// <summary>
        /// Waits until no fade-out runs, because the fade restores the volume it started from and
        /// would overwrite a volume set meanwhile. The setting is parsed case-insensitively, and
        /// Enum.Parse throws if it names no member. Example: "medium" sets 0.25.
        /// </summary>
        public IEnumerator SetVolumeSoundtrack()
        {
            yield return new WaitUntil(() => _fadeOutInProgress == null);

            switch ((SoundtrackVolumeEnum)Enum.Parse(typeof(SoundtrackVolumeEnum), ZappitiBusiness.Instance.Settings.SoundVolume, true))
            {
                case SoundtrackVolumeEnum.Minimum:
                    AudioComponent.volume = 0.05f;
                    break;
                case SoundtrackVolumeEnum.Low:
                    AudioComponent.volume = 0.1f;
                    break;
                case SoundtrackVolumeEnum.Medium:
                    AudioComponent.volume = 0.25f;
                    break;
                case SoundtrackVolumeEnum.High:
                    AudioComponent.volume = 0.5f;
                    break;
                case SoundtrackVolumeEnum.Maximum:
                    AudioComponent.volume = 1.0f;
                    break;
            }

        }

        public void FindIdAndLaunchSoundtrack()
        {
            // Leaves the current state alone, so a playing soundtrack keeps going, when settings
            // are missing, both sound options are off, the controller is not NAV_OK, or the menu
            // is absent or still loading.
            if (ZappitiBusiness.Instance.Settings == null
                || (!ZappitiBusiness.Instance.Settings.SoundOnSynopsis && !ZappitiBusiness.Instance.Settings.SoundOnPoster)
                || ZappitiController.Instance.ControllerState != ControllerState.NAV_OK
                || ZappitiController.Instance.LastMenuComponent == null
                || ZappitiController.Instance.LastMenuComponent.Menu == null
                || ZappitiController.Instance.LastMenuComponent.Menu.Code == MenuCode.LOADING) return;

            // Overlay and showcase checks come first. After them the soundtrack is stopped when
            // nothing is selected and the active view has no synopsis; otherwise a launch is
            // tried, and a stop is requested if the launch declines.
            if (NavigationController.Instance.CurrentActiveView != null)
            {
                //Un sousAdk dans la vu
                if (IsCurrentViewAllowsSoundtrackPlayback())
                {
                    // An editor, context menu, picker or scroll-view popup is open: the soundtrack
                    // state is left as it is.
                    return;
                }

                // A showcase view with nothing selected requests a stop; control still falls
                // through to the checks below.
                var showcase = NavigationController.Instance.CurrentActiveView.GetComponent<ShowcaseMenuComponent>();
                if (showcase != null)
                {
                    if (EventSystem.current.currentSelectedGameObject == null)
                    {
                        AskForStopAndResetSoundtrack();
                    }
                    //On sort d'une zone de showcase sans rien avoir selectionné
                }

            }

            //Nous nous situons sur le form principal.
        
            if (EventSystem.current.currentSelectedGameObject == null
                && (NavigationController.Instance.CurrentActiveView == null
                    || NavigationController.Instance.CurrentActiveView.GetComponent<SynopsisComponent>() == null))
            {
                //L'objet selectionné est sur le form principal sans etre les info sur le bouton courant (pas de synopsis actif)
                //Aucun choix par default
                AskForStopAndResetSoundtrack();
            }
            else
            {
                //Nous somme sur le fondpricnipal avec un element surligné ou sur le synopsis
                if (!LauchSoundtrack())
                {
                    //Aucun lance 
                    AskForStopAndResetSoundtrack();
                }
            }
        }

	    /// <summary>
	    /// Returns true when the active view carries any of five overlay components, and the caller
	    /// then returns early. Requires CurrentActiveView to be non-null.
	    /// </summary>
	    private bool IsCurrentViewAllowsSoundtrackPlayback()
	    {
            //Un editeur ou bien un context menu
	        if (NavigationController.Instance.CurrentActiveView.GetComponent<EditMediaComponent>() != null
	            || NavigationController.Instance.CurrentActiveView.GetComponent<ContextMenuComponent>() != null
	            || NavigationController.Instance.CurrentActiveView.GetComponent<ImagePickerComponent>() != null
	            || NavigationController.Instance.CurrentActiveView.GetComponent<NeoSetPictureComponent>() != null
                || NavigationController.Instance.CurrentActiveView.GetComponent<PopupWithScrollViewComponent>() != null)
	        {
	            return true;
	        }
	        return false;
	    }

	    private bool LauchSoundtrack()
	    {
	        // An open synopsis takes priority over whatever button is selected behind it.
	        if (ZappitiController.Instance.CurrentSynopsis != null)
	        {
	            //Synopsis display
	            return LauchSynopsisSoundtrack();
            }
            return LauchSelectedButtonSoundtrack();
        }

	    private bool LauchSynopsisSoundtrack()
	    {
	        if (!ZappitiBusiness.Instance.Settings.SoundOnSynopsis) return false;

	        // Requests go through the controller's SoundtrackHelper instance; the 0 s delay starts
	        // the synopsis soundtrack without waiting.
	        return ZappitiController.Instance.SoundtrackHelper.AskForLoadAndLaunchSoundtrack(
	            ZappitiController.Instance.CurrentSynopsis.Button, SynopsisDelay);
        }


        private bool LauchSelectedButtonSoundtrack()
	    {
	        // Returning false makes the caller request a stop.
	        if (!ZappitiBusiness.Instance.Settings.SoundOnPoster) return false;

            // A showcase list element maps to its button through its Index; any other selection is
            // tried as an actor button.
            var item = EventSystem.current.currentSelectedGameObject.GetComponent<ScrollListElementShowcaseModule>();
	        if (item != null)
	        {
	            Button button = ShowcaseMenuComponent.Instance.GetButtonAt(item.Index);
                return ZappitiController.Instance.SoundtrackHelper.AskForLoadAndLaunchSoundtrack(button, DefaultDelay);
            }

	        return LaunchSelectedActorButtonSoundtrack();
	    }

	    private bool LaunchSelectedActorButtonSoundtrack()
	    {
            var item = EventSystem.current.currentSelectedGameObject.GetComponent<ActorButtonComponent>();
            if (item == null) return false;

	        // Buttons that must play immediately skip the 1.5 s hover delay.
	        if (IsSoundtrackMustBePlayedImmediately(item.Button))
            {
	            return ZappitiController.Instance.SoundtrackHelper.AskForLoadAndLaunchSoundtrack(item.Button, 0);
            }
	        return ZappitiController.Instance.SoundtrackHelper.AskForLoadAndLaunchSoundtrack(item.Button, DefaultDelay);
        }

	    /// <summary>
	    /// Because &amp;&amp; binds tighter than ||, any ACTOR button returns true whatever the
	    /// menu state. A PlayList button also needs a last menu that exists and is not IsNextMenu.
	    /// A null button returns false.
	    /// </summary>
	    private bool IsSoundtrackMustBePlayedImmediately(Button button)
	    {
	        if (button == null) return false;

	        //When not arrived at another menu through a button and button is a playlist or a simple actor 
	        if (ZappitiController.Instance.LastMenuComponent != null
	            && !ZappitiController.Instance.LastMenuComponent.IsNextMenu()
	            && button.Type == ButtonType.PlayList
	            || button.Type == ButtonType.ACTOR)
	        {
	            return true;
	        }
	        return false;
	    }

	    #region soundtrackManagement

	    /// <summary>
	    /// Runs one job at a time: nothing starts while a fade or load runs, and a pending stop is
	    /// handled before a pending launch. At most one coroutine starts per frame. After a stop
	    /// and then a launch request, the launch waits until the fade has finished.
	    /// </summary>
	    private void Update()
	    {
	        if (_fadeOutInProgress != null || _loadAndLaunchInProgress != null)
	        {
	            return;
	        }

	        if (_stopReadingRequested)
	        {
	            _fadeOutInProgress = StartCoroutine(StopAndResetSoundtrack());
	            _stopReadingRequested = false;
	            return;
	        }


	        if (_nextSoundtrack != null)
	        {
	            // AskForLoadAndLaunchSoundtrack raised the cancel flag to abort an older load;
	            // clearing it here keeps the new load from aborting at its first check.
	            _stopLoadAndLaunchRequested = false;
	            _loadAndLaunchInProgress = StartCoroutine(LoadAndLaunchSoundtrack(_nextSoundtrack));
	            _nextSoundtrack = null;
	            return;
	        }
	    }

	    /// <summary>
	    /// Turns a button into a pending request and reports whether one was queued; false makes
	    /// the caller request a stop. A personal soundtrack id always wins over the default one.
	    /// </summary>
	    private bool AskForLoadAndLaunchSoundtrack(Button button, float delay)
	    {
            //Personal soundtrack exists ?
	        if (!string.IsNullOrEmpty(button.PersonalSoundtrackId))
	        {
	            _nextSoundtrack =  new NextSoundtrack()
	            {
	                SoundtrackId = button.PersonalSoundtrackId,
	                IsDefaultSoundtrack = false,
	                ButtonToUpdate = null
	            };
	        }
	        else
	        {
	            if (string.IsNullOrEmpty(button.DefaultSoundtrackId))
	            {
	                // Without a default id, the server is asked again only once the last check is
	                // a day old. Checked 12 h ago, the limit check + 24 h is still ahead, so false
	                // is returned. A null check time makes checkLimit null and the lifted > false,
	                // so the server is asked.
	                long? checkLimit = button.LastTimeDefaultSoundtrackChecked + DayBeforeRefreshWhenNoSoundtrack;
                    if (checkLimit > DateTime.Now.Ticks && checkLimit != null)
	                {
	                    return false;
	                }

	                _nextSoundtrack = new NextSoundtrack()
	                {
	                    SoundtrackId = null,
	                    IsDefaultSoundtrack = true,
	                    ButtonToUpdate = button
	                };
	            }
	            else
	            {
	                // ButtonToUpdate is set, making the load refresh the id first, only when the
	                // last check is over three days old. A null check time makes < false, and the
	                // stored id is reused as it is.
	                long? checkLimit = button.LastTimeDefaultSoundtrackChecked + DayBeforeRefreshDefault;
	                if (checkLimit < DateTime.Now.Ticks && checkLimit != null)
	                {
                        //Need to be refresh
	                    _nextSoundtrack = new NextSoundtrack()
	                    {
	                        SoundtrackId = button.DefaultSoundtrackId,
	                        IsDefaultSoundtrack = true,
	                        ButtonToUpdate = button
	                    };
	                }
	                else
	                {
	                    //No need, can read old id soundtrack
	                    _nextSoundtrack = new NextSoundtrack()
	                    {
	                        SoundtrackId = button.DefaultSoundtrackId,
	                        IsDefaultSoundtrack = true,
	                        ButtonToUpdate =  null
	                    };
	                }
	            }
	        }

	        // Raising the cancel flag aborts any load already running at its next check; Update
	        // clears it before starting this request.
	        _stopLoadAndLaunchRequested = true;
	        _currentDelay = delay;
	        return true;
	    }

	    /// <summary>
	    /// Only records the stop and drops any pending launch. A running load ends at its next
	    /// cancel check, and Update then starts the fade.
	    /// </summary>
	    public void AskForStopAndResetSoundtrack()
	    {
	        _stopReadingRequested = true;
	        _stopLoadAndLaunchRequested = true;
	        _nextSoundtrack = null;
	    }

	    /// <summary>
	    /// Steps in order: skip if this id already plays, fade out what plays, wait the delay,
	    /// maybe refresh the default id, load the file, bind and play. The cancel flag is checked
	    /// after each step that can wait, since a newer request or a stop may arrive meanwhile.
	    /// Every exit goes through FinishLoadAndLaunchSoundtrack so Update can start the next job.
	    /// </summary>
	    private IEnumerator LoadAndLaunchSoundtrack(NextSoundtrack soundtrackToLauch)
	    {
	        if (!string.IsNullOrEmpty(_soundtrackRunning) && _soundtrackRunning == soundtrackToLauch.SoundtrackId)
	        {
	            //Already the good soundtrack is running
	            // Waits a frame first: finishing before the first yield would happen before Update
	            // stores this coroutine, which would then read as running for good.
	            yield return null;
                FinishLoadAndLaunchSoundtrack();
	            yield break;
	        }

        
	        if (AudioComponent.isPlaying)
	        {
	            // This nested fade is awaited directly and does not set _fadeOutInProgress; Update
	            // is held off by _loadAndLaunchInProgress instead.
	            yield return StartCoroutine(StopAndResetSoundtrack());
	        }

	        float timer = 0;
	        // Counts real frame time. With a 1.5 s delay at 60 fps the cancel flag is polled about
	        // 90 times; a 0 delay skips the loop.
	        while (timer < _currentDelay)
	        {
	            timer += Time.deltaTime;
	            if (_stopLoadAndLaunchRequested)
	            {
	                FinishLoadAndLaunchSoundtrack();
	                yield break;
	            }
	            yield return null;
	        }
            
	        if (soundtrackToLauch.ButtonToUpdate != null)
	        {
	            // The callback replaces the id only when the server returns one. On failure the
	            // request keeps its earlier id, which is null when the button had no default.
	            yield return StartCoroutine(UpdateDefaultSoundtrack(soundtrackToLauch.ButtonToUpdate,
	                (k) => { soundtrackToLauch.SoundtrackId = k; }));
	        }
	        if (_stopLoadAndLaunchRequested)
	        {
	            FinishLoadAndLaunchSoundtrack();
	            yield break;
	        }

	        string soundtrackFilePath = null;
	        // Loading happens only when no clip is bound; the fade-out clears it. Otherwise, or
	        // with no id, soundtrackFilePath stays null and nothing plays.
	        if (AudioComponent.clip == null && !String.IsNullOrEmpty(soundtrackToLauch.SoundtrackId))
	        {
	            //Recupère le fichier audio en cache ou dans une requete http/ajoute dans le cache
	            yield return StartCoroutine(LoadSoundtrack(soundtrackToLauch,
	                (res) => soundtrackFilePath = res));
	        }

	        if (_stopLoadAndLaunchRequested)
	        {
	            FinishLoadAndLaunchSoundtrack();
	            yield break;
	        }


	        // An empty path, from a failed download or a skipped load, ends without playing and
	        // leaves _soundtrackRunning unchanged.
	        if (!string.IsNullOrEmpty(soundtrackFilePath))
	        {
	            // Yielding the IEnumerator runs the bind as a nested coroutine, so the clip is set
	            // before Play.
	            yield return BindSoundtrackToAudioSource(soundtrackFilePath);
	            AudioComponent.Play();
	            _soundtrackRunning = soundtrackToLauch.SoundtrackId;
	        }

            FinishLoadAndLaunchSoundtrack();
        }

        /// <summary>
        /// Clearing both fields lets Update start the next job; a newer request still waits in
        /// _nextSoundtrack even though its cancel flag is cleared here.
        /// </summary>
        private void FinishLoadAndLaunchSoundtrack()
	    {
	        _stopLoadAndLaunchRequested = false;
	        _loadAndLaunchInProgress = null;
	    }

	    /// <summary>
	    /// Linear fade: each frame removes startVolume × deltaTime / 0.5, so the volume reaches 0
	    /// in about half a second whatever it started at. From 0.25 at 60 fps that is about 0.0083
	    /// per frame over 30 frames. It then stops, restores the starting volume, unbinds the clip
	    /// so the next load reads a file, and clears its own field.
	    /// </summary>
	    private IEnumerator StopAndResetSoundtrack()
	    {
	        float fadeoutTime = 0.5f;
	        var startVolume = AudioComponent.volume;

	        while (AudioComponent.volume > 0) //fadeOut
	        {
	            AudioComponent.volume -= startVolume*Time.deltaTime / fadeoutTime;
	            yield return null;
	        }
	        AudioComponent.Stop();
	        AudioComponent.volume = startVolume; //reset to base
	        AudioComponent.clip = null;
	        _soundtrackRunning = null;
	        _fadeOutInProgress = null;
	    }

	    /// <summary>
	    /// On a null or failed result it ends without calling back, leaving the caller's id
	    /// unchanged. On success it applies the returned button refreshes and reloads an active
	    /// showcase when any button changed. It passes on the new id only if it is non-null.
	    /// </summary>
	    private IEnumerator UpdateDefaultSoundtrack(Button buttonToUpdate, Action<string> soundtrackId)
	    {
	        GetUpdatedSoundtrackResult getUpdatedSoundtrack = null;
	        yield return ZappitiClient.GetUpdatedSoundtrack(buttonToUpdate.Id, (result) => getUpdatedSoundtrack = result);
	        if (getUpdatedSoundtrack == null || getUpdatedSoundtrack.ErrorCode != ErrorCode.Success)
	        {
                yield break;
	        }

            ZappitiController.Instance.ApplyButtonRefresh(getUpdatedSoundtrack.ButtonsToRefresh);

	        if (ShowcaseMenuComponent.IsShowcaseActive() && getUpdatedSoundtrack.ButtonsToRefresh != null &&
	            getUpdatedSoundtrack.ButtonsToRefresh.Any())
	        {
	            ShowcaseMenuComponent.Instance.AskToReloadShowcase();
            }

	        if (soundtrackId != null && getUpdatedSoundtrack.SoundtrackId != null)
	        {
	            soundtrackId.Invoke(getUpdatedSoundtrack.SoundtrackId);
	        }
	    }

	    /// <summary>
	    /// The cache file is named by the soundtrack id under the soundtrack folder; if it exists,
	    /// its path is returned with no request. Otherwise the Base64 payload is downloaded and
	    /// decoded, matching cache files are deleted and the bytes are written. A failed request
	    /// reports null.
	    /// </summary>
	    private IEnumerator LoadSoundtrack(NextSoundtrack soundtrackToLaunch, Action<string> soundtrackFilePath)
	    {
	        var filePath = Path.Combine(BusinessPath.SoundtrackPath, soundtrackToLaunch.SoundtrackId);

	        if (!File.Exists(filePath))
	        {
	            GetSoundtrackResult soundtrackResult = null;
	            yield return ZappitiClient.GetSoundtrack(soundtrackToLaunch.SoundtrackId, soundtrackToLaunch.IsDefaultSoundtrack, (result) => soundtrackResult = result);
	            if (soundtrackResult == null || soundtrackResult.ErrorCode != ErrorCode.Success)
	            {
	                if (soundtrackFilePath != null)
	                {
	                    soundtrackFilePath.Invoke(null);
	                }
	                yield break;
	            }

	            var dataToWrite = Convert.FromBase64String(soundtrackResult.BytesInBase64);
	            // Deleting before writing keeps the new file out of the deletion pattern's reach.
	            CleandOldSoundtrackForItem(soundtrackToLaunch.SoundtrackId);
	            //Save in cache directory
	            filePath = SaveSoundtrackInCache(soundtrackToLaunch.SoundtrackId, dataToWrite);
            }

	        if (soundtrackFilePath != null)
	        {
	            soundtrackFilePath.Invoke(filePath);
	        }
	    }

	    private IEnumerator BindSoundtrackToAudioSource(string soundtrackFilePath)
	    {
	        using (WWW file = new WWW("file://" + soundtrackFilePath))
	        {
	            yield return file;
	            // Decoded as Ogg Vorbis, as a 2D clip that is not streamed; the using block
	            // disposes the request once the clip is taken.
	            AudioComponent.clip = file.GetAudioClip(false, false, AudioType.OGGVORBIS);
	        }
	    }

	    /// <summary>
	    /// Deletes cache files matching the first two underscore-separated parts of the id, joined
	    /// without a separator, plus a wildcard: id "a_b_c" gives "ab*". Ids with fewer than two
	    /// parts delete nothing and return false.
	    /// </summary>
	    private bool CleandOldSoundtrackForItem(string newSoundtrackId)
	    {
            string[] ids = newSoundtrackId.Split('_');
	        if (ids.Length < 2)
	        {
	            return false;
	        }
	        string name = ids[0] + ids[1] + "*";

	        DirectoryInfo info = new DirectoryInfo(BusinessPath.SoundtrackPath);
	        //Search file on cache
	        FileInfo[] files = info.GetFiles(name);
            foreach (FileInfo file in files)
	        {
	            file.Delete();
	        }
            return true;
	    }

	    /// <summary>
	    /// Writes or overwrites the file named by the id in the soundtrack folder and returns its
	    /// path; a null or empty id writes nothing and returns null.
	    /// </summary>
	    public string SaveSoundtrackInCache(string soundtrackId, byte[] data)
	    {
	        if (string.IsNullOrEmpty(soundtrackId))
	        {
	            return null;
	        }

	        var filePath = Path.Combine(BusinessPath.SoundtrackPath, soundtrackId);
	        File.WriteAllBytes(filePath, data);
	        return filePath;
	    }

        #endregion

	    /// <summary>
	    /// Fills the cache for a button without playing. It makes the same choice as
	    /// AskForLoadAndLaunchSoundtrack but does the server refresh inline. A default-id check
	    /// within the last day ends silently.
	    /// </summary>
	    public IEnumerator UpdateAndLoadSoundtrackForButton(Button button)
	    {
	        NextSoundtrack nextSoundtrack = null;
	        //Personal soundtrack exists ?
	        if (!string.IsNullOrEmpty(button.PersonalSoundtrackId))
	        {
	            nextSoundtrack = new NextSoundtrack()
	            {
	                SoundtrackId = button.PersonalSoundtrackId,
	                IsDefaultSoundtrack = false,
                    ButtonToUpdate = null
	            };
	        }
	        else
	        {
	            if (string.IsNullOrEmpty(button.DefaultSoundtrackId))
	            {
	                long? checkLimit = button.LastTimeDefaultSoundtrackChecked + DayBeforeRefreshWhenNoSoundtrack;
	                if (checkLimit > DateTime.Now.Ticks && checkLimit != null)
	                {
	                    yield break;
	                }

	                nextSoundtrack = new NextSoundtrack()
	                {
	                    IsDefaultSoundtrack = true
	                };
	                yield return StartCoroutine(UpdateDefaultSoundtrack(button,
	                    (k) => { nextSoundtrack.SoundtrackId = k; }));
	            }
	            else
	            {
	                long? checkLimit = button.LastTimeDefaultSoundtrackChecked + DayBeforeRefreshDefault;
	                if (checkLimit < DateTime.Now.Ticks && checkLimit != null)
	                {
	                    //Need to be refresh
	                    nextSoundtrack = new NextSoundtrack()
	                    {
	                        IsDefaultSoundtrack = true
	                    };
	                    // Unlike the launch path, the stored default id is no fallback here: the
	                    // id stays null unless the refresh returns one, and then nothing is
	                    // cached.
	                    yield return StartCoroutine(UpdateDefaultSoundtrack(button,
	                        (k) => { nextSoundtrack.SoundtrackId = k; }));
	                }
	                else
	                {
	                    //No need, can read old id soundtrack
	                    nextSoundtrack = new NextSoundtrack()
	                    {
	                        SoundtrackId = button.DefaultSoundtrackId,
	                        IsDefaultSoundtrack = true,
	                        ButtonToUpdate = null
	                    };
	                }
	            } 
	        }

	        // Nothing is loaded when no id results; a failed download is only logged.
	        if (nextSoundtrack != null && !string.IsNullOrEmpty(nextSoundtrack.SoundtrackId))
	        {
	            //Load to cache
	            string soundtrackFilePath = null;
	            yield return StartCoroutine(LoadSoundtrack(nextSoundtrack,
	                (res) => soundtrackFilePath = res));

	            if (string.IsNullOrEmpty(soundtrackFilePath))
	            {
	                Debug.LogError("Fail to load soundtrack UpdateAndLoadSoundtrackForButton : " + nextSoundtrack.SoundtrackId);
	            }
            }
	    }
	}
}
