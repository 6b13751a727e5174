/*
 * Four navigation directions, declared in up, left, down, right order.
 */
namespace Assets.Scripts.Helpers
{
    public enum NavDirection
    {
        UP,
        LEFT,
        DOWN,
        RIGHT
    }
}
