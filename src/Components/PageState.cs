/*
 * Page lifecycle states: hidden, animating, showed or preloading.
 */
namespace Assets.Scripts.Components
{
    public enum PageState
    {
        Hidden,
        Animating,
        Showed,
        Preloading
    }
}
