/*
 * Slideshow pace choices: fast, normal or slow.
 */
namespace Assets.Scripts.Business
{
    public enum SlideshowSpeedEnum
    {
        Fast,
        Normal,
        Slow
    }
}
