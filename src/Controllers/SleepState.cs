/*
 * Sleep cycle states, with Sleeping first and therefore the default.
 */
namespace Assets.Scripts.Controllers
{
    public enum SleepState
    {
        Sleeping,
        FallingAsleep,
        NearlySleeping,
        Awaking,
        Awake,
        NearlyAwake
    }
}
