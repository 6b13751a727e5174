/*
 * State of an actor button: idle or animating.
 */
namespace Assets.Scripts.Components.Menu.Buttons
{
	public enum ActorButtonState
	{
		Idle,
		Animating
	}
}
