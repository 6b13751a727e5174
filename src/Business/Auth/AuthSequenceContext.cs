/*
 * Shared state that the auth steps read and write in turn; each step records its outcome in
 * CurrentConnectError, which the following code checks before continuing.
 */
using Assets.Scripts.Components.Auth;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Business.Auth
{
    public class AuthSequenceContext
    {
        public ConnectErrorEnum CurrentConnectError;
        public Configuration Configuration;
        public IsAliveResult IsAliveInformation;
        public ServerAttributionResult ServerAttributionInformation;
        public Collection SelectedManualCollection;
        public CheckDatabaseResult CheckDatabaseResult;
        public float StartTime;
    }
}
