/*
 * Reply to a playback request, giving its outcome as an ErrorCode.
 */
namespace Assets.Scripts.API
{
    public class StartVideoResult
    {
        public ErrorCode ErrorCode { get; set; }

    }
}
