/*
 * Fades a CanvasGroup's alpha. DoRun fixes the endpoints and start time, then Update eases along
 * AlphaCurve until Duration has passed. Setting RunNow starts it on the next frame.
 */
using UnityEngine;

public class TweenCanvasAlpha : Tween
{
    public bool RunNow = false;
    public float FromAlpha = 0.0f;
    public float ToAlpha;
    public AnimationCurve AlphaCurve;
    public TweenMethod Method;
    public float Duration;
    float _startTime = 0;
    private bool _isRunning = false;
    private CanvasGroup _target;

    // Use this for initialization
    void Start()
    {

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
            // Normalised progress; e.g. Duration 0.5 with 0.25 s elapsed gives 0.5. Past 1 it is
            // clamped, so the last frame lands on the curve's end, and OnCompleted fires once.
            var time = (Time.time - _startTime) / Duration;
            if (time > 1.0f)
            {
                _isRunning = false;
                time = 1.0f;

                if (OnCompleted != null)
                    OnCompleted.Invoke();
            }
            var alphaRatio = AlphaCurve.Evaluate(time);
            // A curve value of 0 gives FromAlpha and 1 gives ToAlpha; values outside 0..1
            // overshoot.
            var alpha = FromAlpha * (1 - alphaRatio) + ToAlpha * (alphaRatio);

            _target.alpha = alpha;

        }

    }
    public override void DoRun()
    {
        _target = GetComponent<CanvasGroup>();
        _startTime = Time.time;
        // To starts from the group's current alpha and From ends at it; with neither, both set
        // values are used.
        if (Method == TweenMethod.To)
            FromAlpha = _target.alpha;
        if (Method == TweenMethod.From)
            ToAlpha = _target.alpha;

        _target.alpha = FromAlpha;

        _isRunning = true;
    }


}
