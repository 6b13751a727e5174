/*
 * Selector visibility: Visible, the default, or Hidden.
 */
namespace Assets.Scripts.Components
{
    public enum SelectorStatus
    {
        Visible,
        Hidden
    }
}
