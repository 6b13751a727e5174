/*
 * Compatibility verdicts: Ok, an update needed on either side, or unreachable.
 */
namespace Assets.Scripts.Business.Results
{
	public enum Compatibility
	{
        Ok,
        UpdateUnityNeeded,
        UpdateServerNeeded,
        NotReachable
	}
}
