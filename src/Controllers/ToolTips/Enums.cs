/*
 * Tooltip enums: named sequences of help, such as first login, folder creation and new menus, and
 * the individual tooltips.
 */
namespace Assets.Scripts.Controllers.ToolTips
{
    public enum TooltipSequences
    {
        RemoteHelpers,
        FirstLogin,
        FolderCreation,
        SettingsToggles,
        AddFolderComplete,
        PageButtonSequence,
        HelpMenuButton,
        HelpMenuButtonExplorer,
        HelpLeftRightButton,
        NewHomeMenu,
        NewBluRayMenu
    }

    /// <summary>
    /// Individual tooltips, from choosing server, user and collection to folder and toggle hints.
    /// </summary>
    public enum Tooltips
    {
        ChooseServer,
        ChooseUser,
        ChooseCollection,
        AddMovieFolder,
        AddTvShowFolder,
        AddOtherOrEscape,
        FolderToggle,
        OptionToggle,
        IdentToggle,
        AccountToggle,
        PageButtonHelper
    }
}
