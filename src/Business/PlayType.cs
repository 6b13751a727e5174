/*
 * Playback modes: Natif, Stream or Remote, with Natif as default.
 */
namespace Assets.Scripts.Business
{
	public enum PlayType
	{
		Natif,
        Stream,
        Remote
	}
}
