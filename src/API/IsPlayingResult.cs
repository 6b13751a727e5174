/*
 * Reply to IsPlayingRequest: the IsPlaying flag plus an ErrorCode.
 */
namespace Assets.Scripts.API
{
	public class IsPlayingResult
	{
		public bool IsPlaying { get; set; }
		public ErrorCode ErrorCode { get; set; }
	}
}
