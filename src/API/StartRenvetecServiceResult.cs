/*
 * Reply to a service start request, giving its outcome as an ErrorCode.
 */
namespace Assets.Scripts.API
{
    public class StartRenvetecServiceResult
    {
        public ErrorCode ErrorCode { get; set; }
    }
}
