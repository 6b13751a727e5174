/*
 * Kinds of explorer button: navigation entries, devices and shares, and file types such as video,
 * music, picture and APK.
 */
namespace Assets.Scripts.Components.RenvetecExplorer
{
    public enum RenvetecExplorerButtonTypes
    {
        RenvetecPlayer4K,
        Back,
        Folder,
        ManualDevice,
        VideoFile,
        VideoStructure,
        MusicFile,
        PictureFile,
        ApkFile,
        Device,
        Usb,
        AddDevice,
        File,
        ShareFolder
    }
}
