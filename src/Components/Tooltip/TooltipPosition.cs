/*
 * Side a tooltip appears on: up, down, left or right.
 */
namespace Assets.Scripts.Components.Tooltip
{
    public enum TooltipPosition
    {
        UP,
        DOWN,
        LEFT,
        RIGHT
    }
}
