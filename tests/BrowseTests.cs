using System;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Browsing from the home menu as a user does, against the media server stand-in: menus, back
    /// and home, a letter, the sort popup and the seen filter, the Options menu and the search.
    /// </summary>
    [Collection("Player")]
    public class BrowseTests
    {
        [Fact]
        public void MenusOpenTheirEntriesAndCancelAndHomeGoBack()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            string screens = Screens(session.Send("Right", "Submit", "Submit", "Right", "Submit"));
            Assert.Contains("> The Lighthouse Keepers", screens);
            Assert.Contains("--- Submit\n> Season 1\n  Season 2", screens);
            Assert.Contains("> 2x01 : Spare Bulbs\n  2x02 : The Storm Log\n  2x03 : Dawn", screens);

            Assert.StartsWith("--- Cancel\n  Season 1\n> Season 2", Screens(session.Send("Cancel")));
            Assert.Contains("> TV shows", Screens(session.Send("click HomeButton")));

            screens = Screens(session.Send("Right", "Right", "Submit", "Right", "Submit"));
            Assert.Contains("--- Submit\n> H\n  P\n  T", screens);
            Assert.StartsWith("--- Submit\n> Paper Kites\n  [field]", screens.Substring(screens.LastIndexOf("--- Submit", StringComparison.Ordinal)));
        }

        /// <summary>
        /// On the whole collection the Options menu lists the selected movie's actions and the
        /// sort; the sort popup orders it by name from Z to A, and the seen filter leaves out the
        /// movie already seen.
        /// </summary>
        [Fact]
        public void OptionsMenuSortsAndFiltersTheCollection()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            string options = Screens(session.Send("Right", "Right", "Submit", "Options"));
            Assert.Contains("> Settings", options);
            Assert.Contains("  Play\n", options);
            Assert.Contains("  Name, A to Z\n", options);
            Assert.Contains("> Harbour Lights\n  Paper Kites", Screens(session.Send("Cancel")));

            var toSort = new string[26];
            Array.Fill(toSort, "Down");
            toSort[0] = "Options";
            toSort[24] = "Submit";
            toSort[25] = "Down";
            Assert.Contains("> Name, Z to A", Screens(session.Send(toSort)));
            Assert.Contains("> The Long Orbit: Return\n  The Long Orbit\n  The Lighthouse Keepers\n  Paper Kites\n  Harbour Lights", Screens(session.Send("Submit")));

            string filtered = Screens(session.Send("click FilterButton", "click SeenToggle"));
            Assert.Contains("  [ ]\n  Seen\n", filtered);
            Assert.DoesNotContain("Harbour Lights", filtered.Substring(filtered.LastIndexOf("---", StringComparison.Ordinal)));
        }

        /// <summary>
        /// A search of one character is refused; a longer one shows the kinds of results with their
        /// counts, and a kind opens its results.
        /// </summary>
        [Fact]
        public void SearchShowsTheResultCountsAndOpensTheResults()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("Type at least two characters", session.Send("click SearchInput", "type o", "Return"));
            string screens = Screens(session.Send("Submit", "Backspace", "type orbit", "Return"));
            Assert.Contains("> Movies (2)\n  TV shows (0)\n  Episodes (0)\n  Actors (0)\n  Directors (0)", screens);
            Assert.Contains("> The Long Orbit\n  The Long Orbit: Return", Screens(session.Send("Submit")));

            // A kind with no results opens nothing.
            Assert.Contains("> Directors (0)", Screens(session.Send("Cancel", "Down", "Submit")));
            Assert.DoesNotContain("KeyNotFoundException", session.Log);
        }

        private static string Screens(string printed)
        {
            return printed.Replace("\r", string.Empty);
        }
    }
}
