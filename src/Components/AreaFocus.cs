/*
 * Which area holds focus: none, the showcase or the modules.
 */
namespace Assets.Scripts.Components
{
    public enum AreaFocus
    {
        None,
        Showcase,
        Modules
    }
}
