/*
 * Entries in a folder picker: a folder, or add-folder and add-device actions.
 */
namespace Assets.Scripts.Components
{
    public enum FolderSelectElementType
    {
        Folder,
        AddSettingsFolder,
        AddManualDevice
    }
}
