namespace Renvetec.Security.Licence
{
    /// <summary>
    /// Outcome of checking the signature of a licence file. Only Verified lets the file be used.
    /// </summary>
    public enum VerifyResult
    {
        Error,
        PublicKeyNotFound,
        WrongSignature,
        Verified
    }
}
