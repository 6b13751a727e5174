/*
 * Overlay controls for a video player. They map keyboard and slider input to play, pause, seek and
 * close, keep the seek slider and time labels in step with playback, and fade the controls out
 * after a period without mouse activity. Each frame, Update refreshes visibility, then the slider
 * and labels, then handles keys; LateUpdate records the mouse position that the next frame
 * compares against. Visibility changes go through SwitchControlVisibility, which flips a flag and
 * animates the canvas group's alpha. OnDestroy undoes the coroutine and child hiding done in
 * Start.
 */
using Assets;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoControlComponent : MonoBehaviour
{
    #region Inspector

    public VideoPlayerComponent VideoPlayerToControl;

    public Button SettingButton;
    public Button CloseButton;

    public TextMeshProUGUI VideoTitleText;
    public Button SwitchPlayPauseButton;
    public Button TenSecondsRewindButton;
    public Button TenSecondsForwardButton;

    public ExtendedSliderComponent VisualSeekSlider;
    public ExtendedSliderComponent VolumeSlider;

    public TextMeshProUGUI ElapsedTimeText;
    public TextMeshProUGUI RemainingTimeText;

    public GameObject LoadingIndicator;
    public CanvasGroup InteractionLayerCanvasGroup;

    [SerializeField]
#pragma warning disable CS0649
    private CanvasGroup _videoControlCanvasGroup;

    [SerializeField]
    private bool _isVideoControlVisible;

    [SerializeField]
    private float _controlsOpenedAt;

    [SerializeField]
    private Sprite _playSprite;

    [SerializeField]
    private Sprite _pauseSprite;

    public GameObject OverLayer;

    [SerializeField]
    private AnimationCurve _controlFadeCruve;

    public float AutoCloseControlsAfterSeconds = 2.5f;

    [SerializeField]
    private float _hideControlTransitionTime = 0.5f;

    private Vector3 _lastMousePosition;

    private Coroutine _fakeButtonPressCoroutine;
#pragma warning restore CS0649

    #endregion Inspector

    #region Unity Functions

    private void Start()
    {
        // The coroutine handle is kept so OnDestroy can stop it; the RenvetecController children
        // are hidden while the overlay exists and shown again on destroy.
        _fakeButtonPressCoroutine = StartCoroutine(ZappitiController.Instance.SimulateActivityEvery30Sec());
        ZappitiController.Instance?.SetActiveZappitiControllerChildren(false);

        // Controls start visible, so the auto-hide countdown starts now.
        _controlsOpenedAt = Time.time;
        _isVideoControlVisible = true;

        Debug.IsDebugBuild = true;

        LoadingAnim();
        InitInterface();
    }


    private void OnDestroy()
    {
        StopCoroutine(_fakeButtonPressCoroutine);
        ZappitiController.Instance?.SetActiveZappitiControllerChildren(true);
    }

    private void Update()
    {
        UpdateControlVisibility();
        UpdateSeekSliderAndTexts();
        HandleInput();
    }

    private void LateUpdate()
    {
        // The position is stored after Update, so UpdateControlVisibility in the next frame can
        // tell whether the mouse moved since this frame.
        _lastMousePosition = Input.mousePosition;
    }

    #endregion Unity Functions
    #region input management
    private void HandleInput()
    {
        // Only one key is handled per frame because of the else-if chain. The arrows seek by a
        // minute and V and B by ten seconds; every action also reveals the controls.
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            SeekByAddingSeconds(-60);
            SwitchControlVisibility(true);
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            SeekByAddingSeconds(60);
            SwitchControlVisibility(true);
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            // OnClose destroys the object only at the end of the frame, so the visibility call
            // below still runs.
            OnClose();
            SwitchControlVisibility(true);
        }
        else if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown(KeyCode.Space))
        {
            SwitchBeetweenPlayAndPause();
            SwitchControlVisibility(true);
        }
        else if (Input.GetKeyDown(KeyCode.V))
        {
            SeekByAddingSeconds(-10);
            SwitchControlVisibility(true);
        }
        else if (Input.GetKeyDown(KeyCode.B))
        {
            SeekByAddingSeconds(10);
            SwitchControlVisibility(true);
        }

    }
    #endregion
    #region Interface initialisation and update

    private void InitInterface()
    {
        VisualSeekSlider.OnEndDrag += OnSeekSliderDrop;
        VolumeSlider.gameObject.SetActive(true);
    }

    public void InitVideoAndPlay(string videoName, string targetUrl)
    {
        VideoTitleText.text = videoName;
        VideoPlayerToControl.InitVideoAndPlay(targetUrl);
    }

    private void UpdateSeekSliderAndTexts()
    {
        if (!VideoPlayerToControl.IsPrepared)
        {
            return;
        }

        if (VideoPlayerToControl.FrameCount == 0)
        {
            return;
        }

        // Playback drives the slider only while the user is not dragging it and no seek is
        // pending, so a drag or a just-issued seek is not snapped back to the old frame. Example:
        // frame 1500 of 3000 puts the slider at 0.5.
        if (!VisualSeekSlider.IsDragged && !VideoPlayerToControl.IsSeeking)
        {
            float newValue = (float)VideoPlayerToControl.CurrentFrame / (float)VideoPlayerToControl.FrameCount;
            if (float.IsNaN(newValue))
            {
                return;
            }

            VisualSeekSlider.value = newValue;
        }

        // Times come from the slider value rather than the player frame, so while dragging, the
        // labels show the position the drop would seek to. Example: 3725 seconds is 62 minutes,
        // shown as 1:02:05; 125 seconds shows as 02:05.
        long elapsedTimeInSeconds = VideoPlayerToControl.GetElapsedTimeInSecondsFromSeekValue(VisualSeekSlider.value);

        if (elapsedTimeInSeconds >= 0)
        {
            long displayElapsedMinutes = elapsedTimeInSeconds / 60;
            if (displayElapsedMinutes < 60)
            { ElapsedTimeText.text = displayElapsedMinutes.ToString("D2") + ":" + (elapsedTimeInSeconds % 60).ToString("D2"); }
            else { ElapsedTimeText.text = string.Format("{0}:{1}:{2}", (displayElapsedMinutes / 60), (displayElapsedMinutes % 60).ToString("D2"), (elapsedTimeInSeconds % 60).ToString("D2")); }

            long remaingTimeInSeconds = (long)VideoPlayerToControl.LengthInSeconds - elapsedTimeInSeconds;
            long remaingTimeMin = remaingTimeInSeconds / 60;
            if (remaingTimeMin < 60)
            { RemainingTimeText.text = remaingTimeMin.ToString("D2") + ":" + (remaingTimeInSeconds % 60).ToString("D2"); }
            else { RemainingTimeText.text = string.Format("-{0}:{1}:{2}", (remaingTimeMin / 60), (remaingTimeMin % 60).ToString("D2"), (remaingTimeInSeconds % 60).ToString("D2")); }
        }
    }
    #endregion

    public void SwitchBeetweenPlayAndPause()
    {
        // The sprite is chosen from the state before toggling: a playing video is about to pause,
        // so it gets the play sprite.
        SwitchPlayPauseButton.image.sprite = VideoPlayerToControl.IsPlaying ? _playSprite : _pauseSprite;
        VideoPlayerToControl.TogglePlayPause();
    }

    public void OnSeekSliderDrop()
    {
        // Converts the slider fraction to a frame: 0.25 of 4000 frames seeks to frame 1000.
        long wantedElapsedTimeInFrameCount = (long)(VisualSeekSlider.value * (float)VideoPlayerToControl.FrameCount);
        VideoPlayerToControl.Seek(wantedElapsedTimeInFrameCount);
        Debug.Log("seek : " + wantedElapsedTimeInFrameCount);
    }

    public void SeekByAddingSeconds(int seconds)
    {
        // Seconds become frames through the frame rate: at frame 300 and 30 fps, +10 seconds
        // targets frame 600. The result is clamped to the range 0 to FrameCount before seeking.
        long wantedElapsedTimeInFrameCount = (long)(VideoPlayerToControl.CurrentFrame + seconds * VideoPlayerToControl.FrameRate);
        wantedElapsedTimeInFrameCount = (long)Mathf.Clamp(wantedElapsedTimeInFrameCount, 0, VideoPlayerToControl.FrameCount);
        VideoPlayerToControl.Seek(wantedElapsedTimeInFrameCount);
    }

    private void LoadingAnim()
    {
        // A one-second spin that restarts itself from OnFinish by adding a new Anim, so the
        // indicator keeps turning for the life of the object. Whether it is shown is decided in
        // UpdateControlVisibility.
        Anim anim = LoadingIndicator.AddComponent<Anim>();
        anim.Duration = 1f;
        anim.OnProgress += delegate (float p)
        {
            LoadingIndicator.transform.localEulerAngles = new Vector3(0f, 0f, -360f * p);
        };
        anim.OnFinish += delegate ()
        {
            LoadingAnim();
        };
    }

    public void SwitchControlVisibility(bool wantedState)
    {
        if (_isVideoControlVisible != wantedState)
        { SwitchControlVisibility(); }
    }

    public void SwitchControlVisibility()
    {
        _isVideoControlVisible = !_isVideoControlVisible;
        // Hidden controls stop blocking raycasts, so the invisible controls cannot be clicked.
        InteractionLayerCanvasGroup.blocksRaycasts = _isVideoControlVisible;
        if (_isVideoControlVisible)     //lost 1frame here
        { _controlsOpenedAt = Time.time; }

        // Any fade still running on this GameObject is removed so that an older fade does not keep
        // writing alpha alongside the new one. The new fade starts from the current alpha, so
        // reversing in mid-fade continues smoothly.
        Anim currentAnim = gameObject.GetComponent<Anim>();
        if (currentAnim != null)
        { Destroy(currentAnim); }

        Anim anim = gameObject.AddComponent<Anim>();
        float actualAlpha = _videoControlCanvasGroup.alpha;
        float wantedAlpha = _isVideoControlVisible ? 1 : 0;
        // Duration scales with the distance left: at alpha 0.4, fading in takes 0.6 × 0.5 = 0.3
        // seconds with the default transition time. OnFinish then sets alpha to exactly 0 or 1.
        anim.Duration = Mathf.Abs(wantedAlpha - _videoControlCanvasGroup.alpha) * _hideControlTransitionTime;
        anim.OnProgress += delegate (float progress)
        {
            _videoControlCanvasGroup.alpha = Mathf.Lerp(actualAlpha, wantedAlpha, _controlFadeCruve.Evaluate(progress));
        };
        anim.OnFinish += delegate ()
        {
            _videoControlCanvasGroup.alpha = _isVideoControlVisible ? 1 : 0;
        };
    }

    private void UpdateControlVisibility()
    {
        // The spinner replaces the play/pause button while the video is preparing or a seek is
        // pending.
        bool isCharging = (!VideoPlayerToControl.IsPrepared || VideoPlayerToControl.IsSeeking);
        LoadingIndicator.SetActive(isCharging);
        SwitchPlayPauseButton.gameObject.SetActive(!isCharging);

        // A held left button or any mouse movement restarts the countdown; otherwise visible
        // controls hide after AutoCloseControlsAfterSeconds. This path only hides the controls;
        // showing them happens through input handling.
        if (Input.GetMouseButton(0) || ((_lastMousePosition - Input.mousePosition).sqrMagnitude != 0))
        {
            _controlsOpenedAt = Time.time;
        }
        else
        {
            if (_isVideoControlVisible && (Time.time - _controlsOpenedAt) >= AutoCloseControlsAfterSeconds)
            {
                SwitchControlVisibility();
            }
        }
    }

    public void OnMouseEnterButton()
    {
        // Infinity makes the elapsed time negative, so the auto-hide check cannot fire while the
        // pointer rests still on a button. The next mouse movement or click overwrites it with the
        // current time.
        _controlsOpenedAt = float.PositiveInfinity;
    }

    public void OnMouseLeaveButton()
    {
        _controlsOpenedAt = Time.time;
    }

    public void ChangeVolume(float volumeValue)
    {
        VideoPlayerToControl.ChangeVolume(volumeValue);
    }

    public void OnClose()
    {
        // Playback is paused before the object is destroyed; OnDestroy then stops the activity
        // coroutine and shows the controller's children again.
        if (VideoPlayerToControl.IsPlaying)
        { VideoPlayerToControl.TogglePlayPause(); }
        Destroy(this.gameObject);
    }
}
