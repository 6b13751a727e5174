/*
 * Transition styles between slides: none, sequential fade or dynamic zoom.
 */
namespace Assets.Scripts.Business
{
    public enum SlideshowTransitionTypeEnum
    {
        NoTransition,
        SequentialFade,
        DynamicalZoom
    }
}
