/*
 * Screen saver states; Showing aliases Initialized, so both equal zero.
 */
namespace Assets.Scripts.Components.ScreenSaver
{
	public enum ScreenSaverState
	{
        Initialized,
        Killing,
        Killed,
        Showing = Initialized
    }
}
