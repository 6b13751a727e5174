/*
 * Maps values through an AnimationCurve drawn on the unit range. An x in [Min.x, Max.x] is
 * normalised to an abscissa and evaluated, and the resulting ordinate is scaled into [Min.y,
 * Max.y]. For example, with Min (0,10), Max (200,20) and x 50, the abscissa is 0.25, and a curve
 * value of 0.5 gives y 15.
 */
using UnityEngine;

namespace Assets.Scripts.Helpers.Animation
{
    public class CurveAnimation : MonoBehaviour
    {
        public AnimationCurve Curve = default(AnimationCurve);
        public Vector2 Min;
        public Vector2 Max;

        public float GetYFromX(float x)
        {
            return GetYfromOrdinate(Curve.Evaluate(GetAbscissFromX(x)));
        }

        public float GetYFromAbsciss(float absciss)
        {
            return GetYfromOrdinate(Curve.Evaluate(absciss));
        }

        public float GetAbscissFromX(float x)
        {
            // If Min.x equals Max.x, this divides by zero, which in float arithmetic gives an
            // infinite or NaN abscissa rather than an exception.
            return (x - Min.x) / Mathf.Abs(Max.x - Min.x);
        }

        public float GetOrdinateFromY(float y)
        {
            return (y - Min.y) / Mathf.Abs(Max.y - Min.y);
        }

        public float GetXFromAbsciss(float absciss)
        {
            return Min.x + absciss * Mathf.Abs(Max.x - Min.x);
        }

        public float GetYfromOrdinate(float ordinate)
        {
            return Min.y + ordinate * Mathf.Abs(Max.y - Min.y);
        }
    }
}
