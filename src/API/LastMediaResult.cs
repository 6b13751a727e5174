/*
 * Reply to LastMediaRequest: an ErrorCode and the last played Media.
 */
namespace Assets.Scripts.API
{
    public class LastMediaResult
    {
        public ErrorCode ErrorCode { get; set; }
        public Media Media { get; set; }
    }
}
