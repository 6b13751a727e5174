/*
 * Scales a transform from FromScale to ToScale over Duration seconds, with a separate curve per
 * axis. DoRun records the start time, picks the endpoints and applies the starting scale. Update
 * then interpolates each frame and raises OnCompleted once when time runs out. RunNow triggers
 * DoRun on the next Update.
 */
using UnityEngine;
using UnityEngine.Events;

public class TweenScale : Tween
{
    public bool RunNow = false;
    /// <summary>
    /// Defaults to zero, so unless Method is To or this is set, the object grows from nothing.
    /// </summary>
    public Vector3 FromScale = Vector3.zero;
    public Vector3 ToScale;
    public AnimationCurve ScaleXCurve;
    public AnimationCurve ScaleYCurve;
    public AnimationCurve ScaleZCurve;
    public TweenMethod Method;
    public float Duration;
    float _startTime = 0;
    private bool _isRunning = false;
    private Transform _target;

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
            // Progress as a fraction of Duration, clamped to 1 on the finishing frame.
            var time = (Time.time - _startTime) / Duration;
            if (time > 1.0f)
            {
                _isRunning = false;
                time = 1.0f;

                if (OnCompleted != null)
                    OnCompleted.Invoke();
            }
            var ratioX = ScaleXCurve.Evaluate(time);
            var ratioY = ScaleYCurve.Evaluate(time);
            var ratioZ = ScaleZCurve.Evaluate(time);

            // e.g. X from 0 to 2 with a curve value of 0.5 gives 1; curve values outside 0..1
            // overshoot.
            var x = FromScale.x * (1 - ratioX) + ToScale.x * (ratioX);
            var y = FromScale.y * (1 - ratioY) + ToScale.y * (ratioY);
            var z = FromScale.z * (1 - ratioZ) + ToScale.z * (ratioZ);

            _target.localScale = new Vector3(x, y, z);

        }

    }
    public override void DoRun()
    {
        _target = GetComponent<Transform>();
        _startTime = Time.time;

        if (Method == TweenMethod.To)
            FromScale = _target.localScale;
        if (Method == TweenMethod.From)
            ToScale = _target.localScale;

        _target.localScale = FromScale;

        _isRunning = true;
    }


}
