/*
 * Extension coroutine that yields once per frame while a screen saver's State is Killing, so
 * callers can wait for its teardown to end.
 */
using System.Collections;
using Assets.Scripts.Components.ScreenSaver;

namespace Assets.Scripts.Components.ScreenSaver
{
	public static class AbstractScreenSaverComponentExtension
	{
		public static IEnumerator WaitKillOver(this IScreenSaverComponent screenSaverComponent)
		{
			while (screenSaverComponent.State == ScreenSaverState.Killing)
			{
				yield return null;
			}
		}
	}
}
