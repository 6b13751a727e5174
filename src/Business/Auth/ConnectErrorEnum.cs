/*
 * Outcomes the connection flow can report, with None first and so the default, then failures
 * around server reach, version updates, authentication, settings, database setup and migration.
 */
namespace Assets.Scripts.Business.Auth
{
    public enum ConnectErrorEnum
    {
        None,
        Failed,
        GoToAutoConnect,
        GoToManualConnect,
        ConfigurationIncomplete,
        UnreachableServer,
        UpdateUnityNeeded,
        UpdateServerNeeded,
        AuthFailed,
        CheckDatabaseFailed,
        UnableToGetSettings,
        DatabaseUpgradeFailed,
        InitDatabaseFailed,
        UnableToUpdateServer,
        UpdateNeedAdminRights,
        UnableToFindUnityVersion,
        CollectionVersionTooHigh,
        MigrationFail,
        ForceMigrationAsked,
        HasToStopSequence
    }
}
