namespace Renvetec.Api.Common.Results
{
    /// <summary>
    /// Answer of a server call that reports only its error code; the base of the other answers.
    /// </summary>
    public class ErrorCodeResult
    {
        public ErrorCode ErrorCode { get; set; }
    }
}
