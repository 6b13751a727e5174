/*
 * Reply to InstallRenvetecServiceRequest; ErrorCode is its only content.
 */
namespace Assets.Scripts.API
{
    public class InstallRenvetecServiceResult
    {
        public ErrorCode ErrorCode { get; set; }
    }
}
