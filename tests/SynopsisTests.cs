using Assets.Scripts.Business;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A media's page, opened from the home menu against the media server stand-in: the details of
    /// the server's Media answer, the next media of the menu, and back to the menu.
    /// </summary>
    [Collection("Player")]
    public class SynopsisTests
    {
        [Fact]
        public void SubmitOnAMovieShowsItsPageRightTheNextMovieAndCancelTheMenuOnTheEntry()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("> Harbour Lights\n  Paper Kites", Screen(session.Send("Submit")));

            string page = Screen(session.Send("Submit"));
            Assert.Contains("  HARBOUR LIGHTS\n  2011\n  1:44\n  7.8\n  Seen\n  A retired ferry captain takes one last night crossing to bring his granddaughter home.\n"
                + "  Ada Brenner\n  Maren Holt\nIvo Castell\n  2.35:1\n  EN, FR\n  EN, FR, DE\n", page);

            string next = Screen(session.Send("Right"));
            Assert.Contains("  PAPER KITES\n  2015\n  1:32\n  6.6\n  A class of ten-year-olds", next);
            Assert.DoesNotContain("HARBOUR LIGHTS", next);

            Assert.Contains("> Harbour Lights\n  Paper Kites", Screen(session.Send("Cancel")));
        }

        /// <summary>
        /// An episode's page is titled by its show, then its season and number; of the episode's
        /// three directors and five actors, two and four are shown.
        /// </summary>
        [Fact]
        public void AnEpisodePageShowsItsShowAndSeasonAndAtMostTwoDirectorsAndFourActors()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("> 2x01 : Spare Bulbs", Screen(session.Send("Right", "Submit", "Submit", "Right", "Submit")));

            string page = Screen(session.Send("Submit"));
            Assert.Contains("  THE LIGHTHOUSE KEEPERS\n  Season 2\n  1 : Spare Bulbs\n  2020\n  0:47\n", page);
            Assert.Contains("  Greta Moll\nOskar Lind\n  Lia Fontane\nIvo Castell\nMaren Holt\nNoor Saleh\n", page);
        }

        [Theory]
        [InlineData(6240, "1:44")]
        [InlineData(59, "0:00")]
        [InlineData(90060, "25:01")]
        public void DurationIsHoursAndMinutesOfTheSecondsWithDaysInTheHours(int runtime, string shown)
        {
            Assert.Equal(shown, RuntimeToString.FormatForMovie(runtime));
        }

        /// <summary>The last screen of these screens.</summary>
        private static string Screen(string screens)
        {
            screens = screens.Replace("\r", string.Empty);
            return screens.Substring(screens.LastIndexOf("--- ", System.StringComparison.Ordinal));
        }
    }
}
