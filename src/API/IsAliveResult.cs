/*
 * Reply to IsAliveRequest; the ErrorCode alone reports server status.
 */
namespace Assets.Scripts.API
{
    public class IsAliveResult
    {
        public ErrorCode ErrorCode { get; set; }
    }
}
