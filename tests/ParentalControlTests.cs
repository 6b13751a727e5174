using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Parental control as a user runs it against the media server stand-in: the PIN set in the
    /// settings, child mode from the Options menu, the PIN pad at the next start, and the items
    /// allowed for children.
    /// </summary>
    [Collection("Player")]
    public class ParentalControlTests
    {
        /// <summary>
        /// The PIN is entered twice and saved through SetSettings; in child mode the menus are
        /// asked for children and leave out The Long Orbit; a wrong PIN does not leave child mode,
        /// the right one does; at the next start the PIN pad counts down to child mode.
        /// </summary>
        [Fact]
        public void APinSetInTheSettingsGuardsChildModeAndTheNextStart()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("Choose a parental PIN", Screens(session.Send(new[] { "Options", "Submit", "Submit", "Submit", "Down", "Right" }.Concat(Keys("Down", 9)).Append("Submit").ToArray())));
            Assert.Contains("Confirm the PIN", Screens(session.Send("key_1", "key_2", "key_3", "key_4")));
            string screens = Screens(session.Send("key_1", "key_2", "key_3", "key_4", string.Empty));
            Assert.Contains("Parental PIN saved", screens);
            screens = screens.Substring(screens.LastIndexOf("---", StringComparison.Ordinal));
            Assert.Contains("[x]\n> Parental control PIN", screens);
            Assert.Contains("Updates\n  Stable", screens);
            Assert.Contains("\"ParentalControlCode\":\"1234\"", session.Log);

            session.Send("Cancel");
            Assert.Contains("Child mode on", Screens(session.Send(DownsTo(session.Send("Options"), "Child mode"))));
            Assert.Contains("> Harbour Lights\n  Paper Kites\n  [field]", Screens(session.Send("Left", "Submit")));
            Assert.Contains("\"IsParentalControlActive\":true", session.Log);

            Assert.Contains("Enter the parental PIN", Screens(session.Send(DownsTo(session.Send("Options"), "Leave child mode"))));
            Assert.Contains("Wrong PIN", Screens(session.Send("key_4", "key_3", "key_2", "key_1")));
            Assert.Contains("Child mode off", Screens(session.Send("key_1", "key_2", "key_3", "key_4", string.Empty)));

            int logBeforeRestart = session.Log.Length;
            session.Restart();
            screens = Screens(session.Send(string.Empty, string.Empty));
            Assert.Contains("Enter the parental PIN", screens);
            Assert.Contains("Connecting as a child in", screens);
            screens = Screens(session.Send(Keys(string.Empty, 12)));
            Assert.DoesNotContain("Enter the parental PIN", screens.Substring(screens.LastIndexOf("---", StringComparison.Ordinal)));
            Assert.Contains("\"IsParentalControlActive\":true", session.Log.Substring(logBeforeRestart));
            Assert.Contains("> Harbour Lights\n  Paper Kites\n  [field]", Screens(session.Send("Right", "Left", "Submit")));
        }

        /// <summary>
        /// The toggle of the Options menu first asks for a PIN when none is set (a confirmation
        /// that differs starts the choice over), then allows a movie for children through
        /// SetAllowedForChildren and shows the new state when the menu opens again.
        /// </summary>
        [Fact]
        public void AnItemIsAllowedForChildrenFromTheOptionsMenu()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            string options = Screens(session.Send("Left", "Submit", "Right", "Right", "Options"));
            Assert.Contains("[ ]\n  Allowed for children", options);
            Assert.Contains("Choose a parental PIN", Screens(session.Send(DownsTo(options, "Allowed for children"))));
            string screens = Screens(session.Send("key_1", "key_2", "key_3", "key_4", "key_5", "key_6", "key_7", "key_8", string.Empty));
            Assert.Contains("The two PINs differ", screens);
            Assert.Contains("Choose a parental PIN", screens.Substring(screens.LastIndexOf("---", StringComparison.Ordinal)));
            Assert.Contains("Now allowed for children", Screens(session.Send("key_1", "key_2", "key_3", "key_4", "key_1", "key_2", "key_3", "key_4", string.Empty)));
            Assert.Contains("\"ParentalControlCode\":\"1234\"", session.Log);
            Assert.Contains("\"AllowedForChildren\":true", session.Log);
            Assert.Contains("[x]\n  Allowed for children", Screens(session.Send("Options")));
        }

        /// <summary>
        /// The Down lines from the first entry of the Options menu, the last screen printed, to the
        /// entry with that label, and the Submit that runs it.
        /// </summary>
        private static string[] DownsTo(string printed, string label)
        {
            string screens = Screens(printed);
            var entries = screens.Substring(screens.LastIndexOf("--- ", StringComparison.Ordinal)).Split('\n').Skip(1)
                .Select(line => line.Length > 2 ? line.Substring(2) : string.Empty)
                .Where(entry => entry != "[x]" && entry != "[ ]").ToList();
            return Keys("Down", entries.IndexOf(label)).Append("Submit").ToArray();
        }

        private static string[] Keys(string key, int count)
        {
            return Enumerable.Repeat(key, count).ToArray();
        }

        private static string Screens(string printed)
        {
            return printed.Replace("\r", string.Empty);
        }
    }
}
