/*
 * Touch button press states; Pressed aliases ShortPressed, so both share value 1.
 */
namespace Assets.Scripts.Components.Menu.Buttons
{
    public enum TouchButtonState
    {
        Neutral,
        ShortPressed,
        LongPressed,
        Pressed = ShortPressed
    }

}
