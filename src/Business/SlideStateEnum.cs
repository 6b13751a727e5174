/*
 * Display state of a slide: hidden, visible, or fading in or out.
 */
namespace Assets.Scripts.Business
{
    public enum SlideStateEnum
    {
        Hidden,
        Visible,
        FadeIn,
        FadeOut
    }
}
