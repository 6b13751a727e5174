/*
 * Mount outcomes, with Failed at zero and Mounted among credential, host, share, drive and path
 * errors.
 */
namespace Assets.Scripts.Helpers.PathHelpers
{
	public enum MountErrorCode
	{
		Failed,
		Mounted,
		BadCredentials,
		BadHostName,
		BadSharedFolder,
		DriveNotFound,
		BadDatabasePath
	}
}
