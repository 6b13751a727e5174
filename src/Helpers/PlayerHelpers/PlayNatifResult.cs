/*
 * Carries two settable boolean flags describing how video playback started.
 */
namespace Assets.Scripts.Helpers.PlayerHelpers
{
    public class PlayNatifResult
    {
        public bool IsVideoStarted { get; set; }

        public bool IsVideoStartedWithMenuBluRay { get; set; }
    }
}
