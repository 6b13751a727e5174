/*
 * Reply to LaunchAppRequest; ErrorCode is its only content.
 */
namespace Assets.Scripts.API
{
    public class LaunchAppResult
    {
        public ErrorCode ErrorCode { get; set; }
    }
}
