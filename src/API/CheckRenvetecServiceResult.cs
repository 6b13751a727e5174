/*
 * Reply to CheckRenvetecServiceRequest; ErrorCode carries the check outcome.
 */
namespace Assets.Scripts.API
{    
    public class CheckRenvetecServiceResult
    {
        public ErrorCode ErrorCode { get; set; }
    }
}
