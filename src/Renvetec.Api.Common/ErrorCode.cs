namespace Renvetec.Api.Common
{
    /// <summary>
    /// Outcome of a server call, carried by every result. Success is the zero value.
    /// </summary>
    public enum ErrorCode
    {
        Success,
        Failed,
        TIMEOUT,
        InvalidParameters,
        BadKey,
        BadCredentials,
        TokenNotFound,
        TokenAlreadyInUse,
        TokenAlreadyUsedByAnotherEmail,
        UserTooMuchTry,
        UserAlreadyExists,
        UserAlreadyPending,
        UserAlreadyPendingMailChange,
        DeviceTooManyActions,
        DeviceLicenceVerificationRequired,
        CollectionVersionTooHigh,
        CannotUpgradeDatabase,
        NeedDatabaseUpgraded,
        NeedDatabaseUpdated,
        UpdateError,
        FailedToSaveFile,
        NotAuthaurizedFile,
        INVALID_PATH,
        EPISODE_NOT_FOUND,
        MOVE_FILE_ERROR
    }
}
