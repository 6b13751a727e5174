// Stands in for the cloud service's accounts: creation, password reset, tokens and the change of an
// account's e-mail with a validation code. The accounts of the run are kept in memory. It also hands
// out the interface translations of its portal.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;

namespace MediaServer
{
    internal partial class Handlers
    {
        /// <summary>
        /// The e-mail changes waiting for their validation code, by account key: the new e-mail and
        /// the code sent to it.
        /// </summary>
        private readonly Dictionary<Guid, Tuple<string, string>> mailChanges = new Dictionary<Guid, Tuple<string, string>>();

        public RegisterResult On(RegisterRequest request)
        {
            if (string.IsNullOrEmpty(request.Email) || string.IsNullOrEmpty(request.Password))
            {
                return new RegisterResult { ErrorCode = ErrorCode.InvalidParameters };
            }
            if (this.FindByEmail(request.Email) != null)
            {
                return new RegisterResult { ErrorCode = ErrorCode.UserAlreadyExists };
            }
            this.library.Accounts.Add(new Account { Email = request.Email, Password = request.Password, Key = Guid.NewGuid(), Products = new string[0] });
            Console.WriteLine("Account {0} created for {1} {2}", request.Email, request.FirstName, request.LastName);
            return new RegisterResult();
        }

        /// <summary>
        /// The reset e-mail goes to an account's address only.
        /// </summary>
        public ErrorCodeResult On(ResetPasswordRequest request)
        {
            var account = this.FindByEmail(request.Email);
            if (account == null)
            {
                return new ErrorCodeResult { ErrorCode = ErrorCode.BadCredentials };
            }
            Console.WriteLine("Password reset e-mail sent to {0}", account.Email);
            return new ErrorCodeResult();
        }

        public TokensResult On(TokensRequest request, Account account)
        {
            return new TokensResult { Tokens = account.Tokens.ToArray() };
        }

        /// <summary>
        /// A token is a purchase and none is made: every token is unknown.
        /// </summary>
        public ErrorCodeResult On(ActivateTokenRequest request, Account account)
        {
            return new ErrorCodeResult { ErrorCode = ErrorCode.TokenNotFound };
        }

        public ErrorCodeResult On(ReleaseTokenRequest request, Account account)
        {
            bool released = account.Tokens.RemoveAll(token => token.Token == request.Token) > 0;
            return new ErrorCodeResult { ErrorCode = released ? ErrorCode.Success : ErrorCode.TokenNotFound };
        }

        /// <summary>
        /// Sends a four-digit code to the new address, which ValidationCode then asks for.
        /// </summary>
        public ErrorCodeResult On(ChangeMailRequest request, Account account)
        {
            if (string.IsNullOrEmpty(request.NewMail) || !request.NewMail.Contains("@"))
            {
                return new ErrorCodeResult { ErrorCode = ErrorCode.InvalidParameters };
            }
            if (this.FindByEmail(request.NewMail) != null)
            {
                return new ErrorCodeResult { ErrorCode = ErrorCode.UserAlreadyExists };
            }
            string code = new Random().Next(10000).ToString("0000");
            this.mailChanges[account.Key] = Tuple.Create(request.NewMail, code);
            Console.WriteLine("Validation code {0} sent to {1}", code, request.NewMail);
            return new ErrorCodeResult { ErrorCode = ErrorCode.UserAlreadyPendingMailChange };
        }

        /// <summary>
        /// The right code moves the account, its collections and their shares to the new address.
        /// </summary>
        public ValidationCodeResult On(ValidationCodeRequest request, Account account)
        {
            Tuple<string, string> change;
            if (!this.mailChanges.TryGetValue(account.Key, out change) || change.Item1 != request.Email || change.Item2 != request.Code)
            {
                return new ValidationCodeResult { ErrorCode = ErrorCode.Failed };
            }
            this.mailChanges.Remove(account.Key);
            foreach (var collection in this.library.Collections)
            {
                collection.Owner = collection.Owner == account.Email ? change.Item1 : collection.Owner;
                collection.SharedWith = collection.SharedWith.Select(email => email == account.Email ? change.Item1 : email).ToList();
            }
            account.Email = change.Item1;
            return new ValidationCodeResult();
        }

        public ErrorCodeResult On(CancelMailChangeRequest request)
        {
            return new ErrorCodeResult { ErrorCode = this.mailChanges.Remove(request.UserID) ? ErrorCode.Success : ErrorCode.Failed };
        }

        /// <summary>
        /// The newest translation of the interface into the language asked, as the XML text of a
        /// language file: the program's own file of that culture, read from the repository's
        /// src/Resources/Languages. A culture without one fails.
        /// </summary>
        public byte[] On(DownloadTranslateRequest request, Account account)
        {
            string folder = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(folder, "src", "Resources", "Languages")))
            {
                folder = Path.GetDirectoryName(folder);
            }

            Console.WriteLine("Translation {0} downloaded by {1}", request.Language, account.Email);
            return File.ReadAllBytes(Path.Combine(folder, "src", "Resources", "Languages", Path.GetFileName(request.Language + ".xml")));
        }

        private Account FindByEmail(string email)
        {
            return this.library.Accounts.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
        }
    }
}
