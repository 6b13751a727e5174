/*
 * Slideshow states, from None and paused to running and the fading transitions.
 */
namespace Assets.Scripts.Business
{
    public enum SlideshowStateEnum
    {
        None,
        Paused,
        Running,
        FadingOut,
        FadingIn,
        FadingToNext,
        FadingToPrevious
    }
}
