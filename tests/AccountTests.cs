using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The cloud account as a user runs it against the media server stand-in's cloud service: an
    /// account created from the log-in popup, a password reset, the account tab's tokens and the
    /// change of the account's e-mail with its validation code.
    /// </summary>
    [Collection("Player")]
    public class AccountTests
    {
        /// <summary>The first start's lines from the language list to the log-in popup's new account button.</summary>
        private static readonly string[] ToCreateAccount = { "Down", "Submit", "Left", "Submit", "Return", "Down", "Return", "Down", "Down", "Submit" };

        /// <summary>
        /// The form's details pass its checks, the terms are accepted, the cloud creates the
        /// account and the connect view signs in with it.
        /// </summary>
        [Fact]
        public void AnAccountCreatedFromTheLogInPopupSignsIn()
        {
            using var session = new PlayerSession();
            Assert.Contains("New account", Screens(session.Send(ToCreateAccount)));
            string screens = Screens(session.Send(Form("carol@example.org", "Carol", "Lane", "carol-secret", "carol-secret")));
            Assert.Contains("Terms of use", screens);
            screens = Screens(session.Send("Submit"));
            Assert.Contains("Account\n  carol@example.org\n  Server", screens);
            Assert.Contains("Account carol@example.org created for Carol Lane", session.ServerOutput);
        }

        /// <summary>
        /// The form refuses a malformed e-mail before the terms; the cloud refuses an e-mail that
        /// an account already uses, and the form shows why.
        /// </summary>
        [Fact]
        public void TheFormRefusesAMalformedEMailAndTheCloudAnAccountsEMail()
        {
            using var session = new PlayerSession();
            session.Send(ToCreateAccount);
            Assert.Contains("This e-mail is not valid", Screens(session.Send(Form("bob@example", "Bob", "Stone", "bob-secret", "bob-secret"))));
            session.Send("Up", "Return", "Up", "Return", "Up", "Return", "Up", "Return", "Up", "type .org");
            string screens = Screens(session.Send(Form(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty).Append("Submit").ToArray()));
            Assert.Contains("An account already uses this e-mail", screens);
            Assert.Contains("[field] bob@example.org", LastScreen(screens));
        }

        /// <summary>
        /// The forgotten password form sends the reset e-mail to an account's address only.
        /// </summary>
        [Fact]
        public void AResetEMailGoesToAnAccountsAddressOnly()
        {
            using var session = new PlayerSession();
            string screens = Screens(session.Send("Down", "Submit", "Left", "Submit", "Return", "Down", "Return", "Down", "Down", "Down", "Submit"));
            Assert.Contains("Forgotten password", screens);
            Assert.Contains("A reset e-mail was sent", Screens(session.Send("type bob@example.org", "Return", "Down", "Submit")));
            Assert.Contains("Password reset e-mail sent to bob@example.org", session.ServerOutput);
            Assert.Contains("The e-mail could not be sent", Screens(session.Send("Up", "type x", "Return", "Down", "Submit")));
        }

        /// <summary>
        /// The account tab lists the account's token and releases it; activating a token is
        /// refused, as every token is unknown.
        /// </summary>
        [Fact]
        public void TheAccountTabReleasesATokenAndNoTokenActivates()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            string screens = Screens(session.Send("Options", "Submit", "Submit", "Submit", "Down", "Down", "Down"));
            Assert.Contains("RMT-7Q2K-4XPD\n  Remote control\n  Release", screens);
            screens = Screens(session.Send("Right", "Down", "Down", "Submit", "type ABCD-1234", "Return", "Down", "Submit"));
            Assert.Contains("> Add a token\n  Unknown token\n  RMT-7Q2K-4XPD", screens);
            Assert.DoesNotContain("RMT-7Q2K-4XPD", LastScreen(session.Send("Down", "Submit")));
            Assert.Contains("200 /api/1.2/ReleaseToken", session.ServerOutput);
        }

        /// <summary>
        /// The account's own e-mail, in any case, is refused; a new e-mail gets a code; a wrong
        /// code asks again, the right one moves the account to the new e-mail, which the program
        /// signs in with.
        /// </summary>
        [Fact]
        public void TheEMailChangesWithTheCodeSentToTheNewAddress()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("Enter another e-mail", Screens(session.Send("Options", "Submit", "Submit", "Submit", "Down", "Down", "Down", "Right", "Submit", "type Alice@Example.org", "Return", "Down", "Submit")));
            string screens = Screens(session.Send("Right", "Down", "Down", "Down", "Right", "Submit", "type alice@example.net", "Return", "Down", "Submit"));
            Assert.Contains("Validation code", screens);
            string code = Regex.Match(session.ServerOutput, "Validation code ([0-9]{4}) sent to alice@example.net").Groups[1].Value;
            string wrong = ((int.Parse(code) + 1) % 10000).ToString("0000");
            Assert.Contains("Enter the code sent to the new e-mail", Screens(session.Send(wrong.Select(digit => "key_" + digit).ToArray())));
            session.Send(code.Select(digit => "key_" + digit).ToArray());
            Assert.Contains("200 /api/1.2/SetSettings", session.ServerOutput);
            session.Send(string.Empty, string.Empty, string.Empty);
            Assert.Contains("  alice@example.net\n  Living room server\n  Home", LastScreen(session.Send("Options", "Submit", "Down", "Down", "Down")));
        }

        /// <summary>
        /// The lines that add the texts to the new account form's fields from its e-mail field, the
        /// field being edited, and register.
        /// </summary>
        private static string[] Form(params string[] texts)
        {
            return texts.SelectMany(text => text.Length > 0 ? new[] { "type " + text, "Return", "Down" } : new[] { "Return", "Down" })
                .Append("Submit").ToArray();
        }

        private static string LastScreen(string printed)
        {
            string screens = Screens(printed);
            return screens.Substring(screens.LastIndexOf("--- ", StringComparison.Ordinal));
        }

        private static string Screens(string printed)
        {
            return printed.Replace("\r", string.Empty);
        }
    }
}
