/*
 * Fades a scrollbar out after its value has stayed still for FadeOutTime seconds and fades it back
 * in when the value moves. Start caches the scrollbar, adds a CanvasGroup to drive alpha and
 * records the starting value; Update picks the state, and ApplyState steps alpha until it reaches
 * 0 or 1.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Scrollbar))]
public class ScrollBarAutoHideComponent : MonoBehaviour
{
    // idle, FadeOut, FadeIn
    public float FadeOutTime = 0.5f;
    /// <summary>
    /// Alpha change per second; at 0.1 a full fade from 1 to 0 takes about ten seconds.
    /// </summary>
    public float FadeSpeedPerSec = 0.1f;

    public string CurrentState = "idle";

    private Scrollbar _targetScrollBar;
    private CanvasGroup _canvasGroup;

    private float _lastTouch;
    private float _previousValue;


    void Start()
    {
        _targetScrollBar = this.gameObject.GetComponent<Scrollbar>();
        _canvasGroup = this.gameObject.AddComponent<CanvasGroup>();

        _previousValue = _targetScrollBar.value;
        _lastTouch = Time.time;

        this.CurrentState = "idle";
    }

    void Update()
    {

        // The state is chosen before the timer is refreshed below, so a movement changes the fade
        // direction one frame later.
        if (Time.time - _lastTouch > this.FadeOutTime)
        {
            this.CurrentState = "FadeOut";
        }
        else
        {
            this.CurrentState = "FadeIn";
        }

        if (_previousValue != _targetScrollBar.value)
        {
            _lastTouch = Time.time;
        }

        _previousValue = _targetScrollBar.value;

        ApplyState();
    }

    void ApplyState()
    {
        if (this.CurrentState == "idle")
        {
            return;
        }

        if (this.CurrentState == "FadeIn")
        {
            _canvasGroup.alpha += Time.deltaTime * this.FadeSpeedPerSec;
        }

        if (this.CurrentState == "FadeOut")
        {
            _canvasGroup.alpha -= Time.deltaTime * this.FadeSpeedPerSec;
        }

        // Check if did ending or starting fade
        if (_canvasGroup.alpha <= 0 || _canvasGroup.alpha >= 1)
        {
            // Overshoot is rounded back to the end value, e.g. 1.003 becomes 1 and -0.002 becomes
            // 0.
            _canvasGroup.alpha = Mathf.RoundToInt(_canvasGroup.alpha);
            this.CurrentState = "idle";
        }
    }
}
