/*
 * Which overscan corner is being configured: top-left or bottom-right.
 */
namespace Assets.Scripts.Components
{
    public enum OverscanConfigEnum
    {
        TopLeft,
        BottomRight
    }
}
