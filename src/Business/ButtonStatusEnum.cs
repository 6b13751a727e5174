/*
 * Visual state of a button: unselected, highlighted or selected.
 */
namespace Assets.Scripts.Business
{
    public enum ButtonStatusEnum
    {
        Unselected,
        Highlighted,
        Selected
    }
}
