/*
 * A value-type pair of two settable strings: a user and CryptedPassword.
 */
namespace Assets.Scripts.Business
{
    public struct UserCredential
    {
        public string User { get; set; }
        public string CryptedPassword { get; set; }
    }
}
