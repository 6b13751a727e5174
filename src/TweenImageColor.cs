/*
 * Blends an Image's colour from From to To along Curve over Duration seconds, interpolating each
 * channel separately. DoRun picks the endpoints and start time and applies the starting colour.
 * Update advances the blend each frame and raises OnCompleted once at the end. RunNow triggers
 * DoRun from the next Update.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TweenImageColor : Tween
{
    public bool RunNow = false;
    public AnimationCurve Curve;
    public float Duration;
    public UnityEngine.Color From;
    public UnityEngine.Color To;
    public TweenMethod Method;
    float _startTime = 0;
    private bool _isRunning = false;

    /// <summary>
    /// MonoBehaviour target.
    /// Defined at execution time.
    /// </summary>
    private Image _target;
    /// <summary>
    /// The Image being tinted; null until Start or DoRun has run.
    /// </summary>
    public Image Target { get { return _target; } }

    // Use this for initialization
    void Start()
    {
        _target = GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        if (RunNow)
        {
            RunNow = false;
            DoRun();
        }
        if (_isRunning)
        {
            // e.g. Duration 2 with 3 s elapsed gives 1.5, which is clamped to 1, so the final
            // frame uses the curve's end value.
            var time = (Time.time - _startTime) / Duration;
            if (time > 1.0f)
            {
                _isRunning = false;
                time = 1.0f;

                if (OnCompleted != null)
                    OnCompleted.Invoke();
            }
            var ratio = Curve.Evaluate(time);
            // Mathf.Lerp clamps its ratio to 0..1, so unlike the other tweens, a curve that
            // overshoots cannot push a channel past From or To.
            var alpha = Mathf.Lerp(From.a, To.a, ratio);
            var red = Mathf.Lerp(From.r, To.r, ratio);
            var green = Mathf.Lerp(From.g, To.g, ratio);
            var blue = Mathf.Lerp(From.b, To.b, ratio);

            _target.color = new Color(red, green, blue, alpha);
        }

    }

    public override void DoRun()
    {
        _target = GetComponent<Image>();
        _startTime = Time.time;
        // To starts from the image's current colour and From ends at it; with neither, both set
        // colours are used.
        if (Method == TweenMethod.To)
            From = _target.color;
        if (Method == TweenMethod.From)
            To = _target.color;

        _target.color = From;

        _isRunning = true;
    }
}
