/*
 * Behaviour modes the application can run in, such as standard, read-only, integrator and
 * administrator, with Standard first as the default.
 */
namespace Assets.Scripts.Business
{
    public enum RenvetecBehaviourModeEnum
    {
        Standard,
        ReadOnly,
        Integrator,
        Administrator,
        ReadOnlyMoviesOnly,
        HttpBehaviour,
        OfflineZappiti,
        OfflineZappitiLibrary,
        OnlineZappitiLibrary,
        ZappitiFree,
        ZappitiOnline,
        KodiOnline,
        Hotel,
        Solution,
    }
}
