/*
 * Result codes for service calls; None is first, so it is the enum's default value.
 */
namespace Assets.Scripts.API
{
	public enum ErrorCode
	{
		None,
		Failed,
        Exist,
        NotInstalled,
        NotRunning,
        Running,
        FailToStart,
        BadApiKey,
        NotLogged,
        OperationCanceled
	}
}
