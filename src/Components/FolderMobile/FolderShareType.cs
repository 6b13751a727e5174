/*
 * Folder share kinds: unknown from GTK or Unity, local storage, or SMB share.
 */
namespace Assets.Scripts.Components.FolderMobile
{
	public enum FolderShareType
	{
		UnknowFromGTK,
		UnknowFromUnity,
		LocalStorage,
		LocalStorageToShareFromUnity,
        SmbShare,
		SmbShareViaUnity
	}
}
