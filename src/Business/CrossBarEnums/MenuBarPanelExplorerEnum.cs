/*
 * Menu bar panels of the explorer view: network, file operations, selection, per-media settings,
 * general settings and help.
 */
namespace Assets.Scripts.Business.CrossBarEnums
{
    public enum MenuBarPanelExplorerEnum
    {
        Network,
        FileOperation,
        Selection,
        VideoSettings,
        MusicSettings,
        SlideshowSettings,
        Settings,
        RenvetecNAS,
        Help
    }
}
