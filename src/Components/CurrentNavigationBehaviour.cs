/*
 * Navigation trend: going down, going up or undecided; GoingDown is the default.
 */
namespace Assets.Scripts.Components
{
    public enum CurrentNavigationBehaviour
    {
        GoingDown,
        GoingUp,
        Undecided
    }
}
