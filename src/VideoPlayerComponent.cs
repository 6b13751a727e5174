/*
 * Plays a video from a URL into a screen-sized render texture shown through a UI image, and
 * exposes playback state, seeking and volume to the controls. InitVideoAndPlay creates the
 * texture, prepares the player and starts playback from a coroutine. Seek marks a pending seek,
 * which the player's seekCompleted event clears. The read-only properties fall back to false or 0
 * when no VideoPlayer is assigned.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using static UnityEngine.Video.VideoPlayer;

public class VideoPlayerComponent : MonoBehaviour
{
#pragma warning disable CS0649
    [SerializeField]
    private VideoPlayer _videoPlayer;

    [SerializeField]
    private Image _videoRender;
#pragma warning restore CS0649


    /////////////////////////////////////////////////////////////////////

    private string _url;
    private RenderTexture _generatedTexture;
    public bool IsPlaying { get { return _videoPlayer?.isPlaying ?? false; } }
    public bool IsPrepared { get { return _videoPlayer?.isPrepared ?? false; } }
    public bool IsSeeking { get; set; }
    public float FrameRate { get { return _videoPlayer?.frameRate ?? 0; } }
    public ulong FrameCount { get { return _videoPlayer?.frameCount ?? 0; } }
    public long CurrentFrame { get { return _videoPlayer?.frame ?? 0; } }
    public double LengthInSeconds { get { return _videoPlayer?.length ?? 0; } }


    #region Unity Functions

    private void Start()
    {
        // Without this subscription IsSeeking would stay true after the first Seek, and the
        // controls would keep showing their loading indicator.
        _videoPlayer.seekCompleted += OnSeekCompleted;
    }

    private void Update()
    {
        // The image is only switched on here, once the video plays; each new init hides it first,
        // so it stays hidden until playback is under way.
        if (IsPlaying && IsPrepared)
        { _videoRender.enabled = true; }
    }

    private void OnDestroy()
    {
        ReleaseGeneratedTexture();
    }

    private void ReleaseGeneratedTexture()
    {
        // Release frees the texture's GPU memory and Destroy removes the object; nulling the field
        // keeps a later call from touching it again.
        if (_generatedTexture != null)
        {
            _generatedTexture.Release();
            Destroy(_generatedTexture);
            _generatedTexture = null;
        }
    }
    #endregion Unity Functions

    #region Video Management

    public void InitVideoAndPlay(string targetUrl)
    {
        _url = targetUrl;
        StartCoroutine(InitVideoAndPlayCoroutine());
    }

    /// <summary>
    /// We need to wait the next frame AND ensuring video is prepared because
    /// of some bug in OnPrepareFinished callback, aiming to play the video just after a prepareCompleted test is succesful.
    /// </summary>
    private IEnumerator InitVideoAndPlayCoroutine()
    {
        _videoRender.enabled = false;
        _videoPlayer.playOnAwake = false;

        ReleaseGeneratedTexture();
        // The size is taken from the screen at the time of the call, with a 24-bit depth buffer;
        // any previous texture was released just before this.
        var tex = new RenderTexture(Screen.width, Screen.height, 24);
        tex.name = "GeneratedRenderTexture";
        _generatedTexture = tex;
        _videoPlayer.targetTexture = tex;

        _videoRender.material.mainTexture = tex;

        _videoPlayer.source = VideoSource.Url;
        _videoPlayer.url = _url;
        Debug.Log("Url is set to " + _videoPlayer.url);

        gameObject.SetActive(true);

        Debug.Log("Preparing....");
        _videoPlayer.Prepare();
        // Readiness is polled every three seconds, so playback can start up to three seconds after
        // preparation completes.
        while (!_videoPlayer.isPrepared)
        {
            yield return new WaitForSeconds(3);
            Debug.Log("Preparing...");
        }
        Debug.Log("Prepared !");
        yield return null;

        _videoPlayer.Play();
        Debug.Log("Playing !");
    }

    public void TogglePlayPause()
    {
        if (_videoPlayer.isPlaying)
        {
            _videoPlayer.Pause();
        }
        else
        {
            _videoPlayer.Play();
        }
    }

    public void Stop()
    {
        _videoPlayer.Stop();
    }

    public void Seek(long wantedFrame)
    {
        _videoPlayer.frame = wantedFrame;
        IsSeeking = true;
    }

    public long GetElapsedTimeInSecondsFromSeekValue(float seekValue)
    {
        if (!IsPrepared)
        {
            return 0;
        }

        // Maps a slider fraction to seconds: 0.5 of 3000 frames at 30 fps is 50 seconds.
        return (long)((seekValue * FrameCount) / FrameRate);
    }

    public void ChangeVolume(float volumeValue)
    {
        // Only the first audio track's volume is set, and nothing happens for a video without
        // audio tracks.
        if (_videoPlayer.audioTrackCount > 0)
        {
            _videoPlayer.SetDirectAudioVolume(0, volumeValue);
        }
    }

    private void OnSeekCompleted(VideoPlayer source)
    {
        IsSeeking = false;
    }
    #endregion Video Management
}
