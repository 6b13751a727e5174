/*
 * Reply to MediaRequest: an ErrorCode and the requested Media.
 */
namespace Assets.Scripts.API
{
    public class MediaResult
    {
        public ErrorCode ErrorCode { get; set; }
        public Media Media { get; set; }
    }
}
