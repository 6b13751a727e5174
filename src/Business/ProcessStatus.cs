/*
 * Five string constants naming process states; values are compared as plain strings, so exact
 * spelling matters.
 */
namespace Assets.Scripts.Business
{
    public class ProcessStatus
    {
        public const string NOT_STARTED = "NOT_STARTED";
        public const string RUNNING = "RUNNING";
        public const string COMPLETED = "COMPLETED";
        public const string FAILED = "FAILED";
        public const string FAILED_WITH_ERROR_CODE = "FAILED_WITH_ERROR_CODE";
    }
}
