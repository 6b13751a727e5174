using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The showcase home of Alice's Family collection, customised from the Options menu of its
    /// modules and showcase against the media server stand-in; after an offline backup, the next
    /// start with the stand-in stopped shows the showcase and opens the module tiles.
    /// </summary>
    [Collection("Player")]
    public class ShowcaseHomeTests
    {
        [Fact]
        public void ModulesAreAddedMovedRemovedShowcasedAndReset()
        {
            using PlayerSession session = SignedInToFamily();
            const string home = "  Recently added\n  The Long Orbit\n  Paper Kites\n> Harbour Lights\n  Movies\n  TV shows\n  Recently added\n  Continue watching\n  [field]";
            Assert.Contains(home, Screens(session.Send(string.Empty)));

            session.Send("DownArrow");
            Assert.Contains("  Modules\n> Sagas\n", Choose(session, "Add a module"));
            Assert.Contains("> Movies\n  TV shows\n  Recently added\n  Continue watching\n  Sagas\n", Screens(session.Send("Submit")));
            Assert.Contains("No module to add", Choose(session, "Add a module"));

            string moving = Choose(session, "Move the module");
            Assert.Contains("> Movies\n> ▶\n", moving);
            Assert.DoesNotContain("◀", moving);
            string moved = Screens(session.Send("RightArrow", "RightArrow", "Submit"));
            Assert.Contains("  The module was moved\n", moved);
            Assert.Contains("> TV shows\n  Recently added\n  Movies\n  Continue watching\n  Sagas\n", moved);

            Assert.Contains("  Recently added\n  Movies\n  Continue watching\n  Sagas\n", Choose(session, "Remove the module"));

            string modules = Choose(session, "Showcased module");
            string showcased = Screens(session.Send(Enumerable.Repeat("Down", DownsTo(modules, "Continue Watching")).Append("Submit").ToArray()));
            Assert.Contains("  Continue watching\n> The Long Orbit\n  Recently added\n", showcased);
            Assert.Contains("  Nothing to show here\n", Choose(session, "Remove from Continue watching"));

            // The showcase and the modules reload at once and either may take the focus; the
            // showcase's focused poster is drawn last, so the posters' order follows the focus.
            string reset = Choose(session, "Reset the modules") + Screens(session.Send(string.Empty));
            string last = reset.Substring(reset.LastIndexOf("--- ", StringComparison.Ordinal)).Replace("> ", "  ");
            Assert.StartsWith("--- \n  Recently added\n", last);
            Assert.Contains("  Movies\n  TV shows\n  Recently added\n  Continue watching\n  [field]", last);
            Assert.DoesNotContain("Picture quiz", reset);

            Assert.Contains("Offline backup\n  The whole library", Choose(session, "Offline backup"));
            ConnectTests.Until(session, "Switch to offline?", "Left", "Submit");
            session.Send("Left", "Submit");
            session.Restart(true);
            ConnectTests.UntilGone(session, "Starting background tasks");

            string offline = Screens(session.Send("DownArrow"));
            Assert.Contains("  No internet connection\n  Recently added\n", offline);
            Assert.Contains("> Movies\n  TV shows\n  Recently added\n  Continue watching\n", offline);
            Assert.All(new[] { "The Long Orbit", "Paper Kites", "Harbour Lights" }, title => Assert.Contains("  " + title + "\n", offline.Substring(offline.LastIndexOf("--- ", StringComparison.Ordinal))));
            Assert.Contains("  No internet connection\n  Harbour Lights\n  Paper Kites\n  The Long Orbit\n", Screens(session.Send("Submit")).Replace("> ", "  "));
        }

        /// <summary>Alice signed in to her Family collection, chosen in the connect view's list.</summary>
        internal static PlayerSession SignedInToFamily()
        {
            var session = new PlayerSession();
            try
            {
                string[] connect = { "Up", "Submit", "Down", "Down", "Submit", "Down", "Down", "Down", "Down", "Submit" };
                Assert.Contains("Continue watching", session.Send(PlayerSession.SignIn.SkipLast(1).Concat(connect).ToArray()));
                return session;
            }
            catch
            {
                session.Dispose();
                throw;
            }
        }

        /// <summary>Opens the Options menu and chooses the entry.</summary>
        internal static string Choose(PlayerSession session, string entry)
        {
            string menu = Screens(session.Send("Options"));
            return Screens(session.Send(Enumerable.Repeat("Down", DownsTo(menu, entry)).Append("Submit").ToArray()));
        }

        /// <summary>
        /// The Down presses from the selection of the last screen to the entry (a toggle's "[x]"
        /// line is not an entry of its own).
        /// </summary>
        private static int DownsTo(string screens, string entry)
        {
            var lines = screens.Substring(screens.LastIndexOf("--- ", StringComparison.Ordinal)).Split('\n')
                .SkipWhile(line => !line.StartsWith("> ", StringComparison.Ordinal)).Where(line => line.Length > 1).Select(line => line.Substring(2)).Where(line => line != "[x]" && line != "[ ]").ToList();
            Assert.True(lines.IndexOf(entry) > 0, entry + " below the selection in:\n" + screens);
            return lines.IndexOf(entry);
        }

        internal static string Screens(string printed)
        {
            return printed.Replace("\r", string.Empty);
        }
    }
}
