/*
 * Reply to the extended playback request, giving its ErrorCode outcome.
 */
namespace Assets.Scripts.API
{
    public class StartVideoExResult
    {
        public ErrorCode ErrorCode { get; set; }
    }
}
