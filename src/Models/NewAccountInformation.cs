using Renvetec.Api.Common;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// The sign-up form's values, kept while the terms are shown and given back to the form with
    /// the error of a failed creation.
    /// </summary>
    public class NewAccountInformation
    {
        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Password { get; set; }

        public ErrorCode Error { get; set; }
    }
}
