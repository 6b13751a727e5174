/*
 * Touch slide recognition states: idle, pending, horizontal, vertical, ended.
 */
namespace Assets.Scripts.Components
{
    public enum SlideTouchRecognizerState
    {
        Idle,
        Pending,
        Horizontal,
        Vertical,
        Ended
    }
}
