/*
 * Feedback for a module element: normal, or in moving mode selected or not, with touch variants.
 */
namespace Assets.Scripts.Components.ScrollList
{
    public enum ModuleElementFeedbackState
    {
        Normal,
        MovingModeAndSelected,
        MovingModeButNotSelected,
        MovingModeAndSelectedTouch,
        MovingModeButNotSelectedTouch
    }
}
