/*
 * Holds a user's email, auth key and name; ToString returns only the email.
 */
namespace Assets.Scripts.Business.Results
{
    public class UserResult
    {
        public string Email { get; set; }
        public string AuthKey { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            return Email;
        }
    }
}
