/*
 * Holds settable connection details: user, stored password string, shared folder and manual-host
 * flag.
 */
namespace Assets.Scripts.Business
{
    public class Credential
    {
        public string User { get; set; }
        public string CryptedPassword { get; set; }
        public string SharedFolder { get; set; }
        public bool IsHostNameManual { get; set; }
    }
}
