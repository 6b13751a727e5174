/*
 * Levels of a menu entry: a menu, a category or an item.
 */
namespace Assets.Scripts.API
{
    public enum MenuType
    {
        Menu,
        Category,
        Item
    }
}
