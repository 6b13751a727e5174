/*
 * Slides a RectTransform's anchoredPosition3D from FromPosition to ToPosition over Duration
 * seconds, using a separate curve per axis. With SetParentPixelPerfect on, DoRun turns off pixel
 * snapping on the nearest parent Canvas and sets every Canvas under this object to override it.
 * Update resets those overrides each frame, and the finishing frame restores the parent's saved
 * value. DoRun must run before Update reads _target or _currentChilds.
 */
using UnityEngine;
using UnityEngine.Events;

public class TweenRectTransform : Tween
{
    public bool RunNow = false;
    public Vector3 FromPosition = Vector3.zero;
    public Vector3 ToPosition = Vector3.zero;
    public AnimationCurve PosXCurve;
    public AnimationCurve PosYCurve;
    public AnimationCurve PosZCurve;
    public TweenMethod Method;
    public float Duration;
    public bool SetParentPixelPerfect = true;
    float _startTime = 0;
    private bool _isRunning = false;
    private RectTransform _target;

    /// <summary>
    /// Set parent pixel perfect volontarly, on tweening and reset pixel perfect after tweening finished.
    /// </summary>
    private Canvas[] _currentChilds;
    /// <summary>
    /// The parent Canvas's pixelPerfect as DoRun found it, written back when the move ends.
    /// </summary>
    private bool _parentTransformInitialPixelPerfectValue;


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
            // Fraction of Duration elapsed, clamped to 1 on the last frame so the object lands on
            // the curves' end values.
            var time = (Time.time - _startTime) / Duration;
            if (time > 1.0f)
            {
                _isRunning = false;
                time = 1.0f;

                // OnCompleted runs before the pixel-perfect settings are restored, so handlers
                // still see them changed.
                if (OnCompleted != null)
                    OnCompleted.Invoke();

                if (SetParentPixelPerfect)
                {
                    var parentTransform = GetComponentInParent<Canvas>();
                    if (parentTransform != null)
                        parentTransform.pixelPerfect = _parentTransformInitialPixelPerfectValue;
                    // All child Canvas need to be reinitialized
                    foreach (var canvas in _currentChilds)
                    {
                        // OverridePixelPerfect is sommeting false after parentTransform.pixelPerfect = _parentTransformInitialPixelPerfectValue
                        canvas.overridePixelPerfect = false;
                    }
                }
            }
            var posRatioX = PosXCurve.Evaluate(time);
            var posRatioY = PosYCurve.Evaluate(time);
            var posRatioZ = PosZCurve.Evaluate(time);
            // Each axis eases on its own curve; e.g. X from 0 to 100 with a curve value of 0.25
            // gives 25.
            var x = FromPosition.x * (1 - posRatioX) + ToPosition.x * (posRatioX);
            var y = FromPosition.y * (1 - posRatioY) + ToPosition.y * (posRatioY);
            var z = FromPosition.z * (1 - posRatioZ) + ToPosition.z * (posRatioZ);

            _target.anchoredPosition3D = new Vector3(x, y, z);
            // Disabling and re-enabling each child Canvas makes it pick up the new override value;
            // this also runs on the finishing frame.
            if(SetParentPixelPerfect)
            {
                foreach (var canvas in _currentChilds)
                {
                    canvas.enabled = false;
                    canvas.overridePixelPerfect = false;
                    canvas.enabled = true;
                }
            }

        }

    }
    public override void DoRun()
    {
        _target = GetComponent<RectTransform>();
        _startTime = Time.time;

        if (Method == TweenMethod.To)
            FromPosition = _target.anchoredPosition3D;
        if (Method == TweenMethod.From)
            ToPosition = _target.anchoredPosition3D;

        // To starts from the current position and From ends at it; either way the object first
        // jumps to FromPosition.
        _target.anchoredPosition3D = FromPosition;

        if (SetParentPixelPerfect)
        {
            var parentCanvas = GetComponentInParent<Canvas>();
            if (parentCanvas != null)
            {
                _parentTransformInitialPixelPerfectValue = parentCanvas.pixelPerfect;
                parentCanvas.pixelPerfect = false;
            }
            // Try to find all child canvas
            _currentChilds = GetComponentsInChildren<Canvas>();
            if (_currentChilds == null)
                _currentChilds = new Canvas[0];

            // All child Canvas need to be reinitialized
            foreach (var canvas in _currentChilds)
            {
                // The same disable and enable cycle as in Update, here switching the override on.
                canvas.enabled = false;
                canvas.overridePixelPerfect = true;
                canvas.enabled = true;
            }
        }
        _isRunning = true;
    }



}
