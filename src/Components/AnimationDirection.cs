/*
 * None is last, so the default value of this enum is OnDown, not None.
 */
namespace Assets.Scripts.Components
{
    public enum AnimationDirection
    {
        OnDown,
        OnUp,
        OnLeft,
        OnRight,
        None
    }
}
