/*
 * Panels of the menu bar, such as collection, playback, edit, filters and grouping.
 */
namespace Assets.Scripts.Business.CrossBarEnums
{
    public enum MenuBarPanelEnum
    {
        Collection,
        Identify,
        Playback,
        Edit,
        Modules,
        State,
        Filters,
        Information,
        Various,
        Group
    }
}
