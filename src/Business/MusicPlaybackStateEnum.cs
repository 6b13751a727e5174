/*
 * Music player states: Stopped, the default, then playing or paused.
 */
namespace Assets.Scripts.Business
{
	public enum MusicPlaybackStateEnum
	{
		Stopped,
		Playing,
		Paused
	}
}
