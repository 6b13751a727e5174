using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Identifying files again against the media server stand-in's titles: from the
    /// Options menu of a movie or a show, and from the list of the files that it could not
    /// identify.
    /// </summary>
    [Collection("Player")]
    public class IdentifyTests
    {
        /// <summary>
        /// A movie takes the title chosen among those of its file's name, and Add without
        /// identifying gives it its file's name again; a show takes the show chosen.
        /// </summary>
        [Fact]
        public void IdentifyAgainSavesTheTitleChosenAmongThoseOfTheFileNameAndAddWithoutIdentifyingUndoesIt()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("  \\\\127.0.0.1\\movies\\Paper Kites (2015).mp4\n> [field] Paper Kites (2015)\n", Screen(session.Send(Options(7, "Submit", "Right"))));
            Assert.Contains("> Paper Kites (2015)\n  The Paper Kites (1979)\n  Save\n", Screen(session.Send("Return")));

            string menu = Screen(session.Send("Down", "Right", "Submit"));
            Assert.Contains("The file is identified", menu);
            Assert.Contains("  Harbour Lights\n> The Paper Kites\n", menu);

            menu = Screen(session.Send(Options(8)));
            Assert.Contains("  Paper Kites (2015)\n  The Long Orbit\n", menu);
            Assert.DoesNotContain("The Paper Kites", menu);

            Assert.Contains("  \\\\127.0.0.1\\tvshows\\The Lighthouse Keepers\n> [field] The Lighthouse Keepers\n", Screen(session.Send(Options(7, "Cancel", "Right", "Submit"))));
            Assert.Contains("> Tide Tables (2022)\n", Screen(session.Send(Enumerable.Repeat("Backspace", 22).Concat(new[] { "type tide", "Return" }).ToArray())));
            Assert.Contains("The file is identified", Screen(session.Send("Right", "Submit")));
            Assert.Contains("> Tide Tables\n", Screen(session.Send("Submit")));
        }

        /// <summary>
        /// The list's episode file is identified as the episode that its name gives, ticked among
        /// the show's; the show's folder as the show, with an episode for each of its files, after
        /// which the next State poll scans and shows the task list; and the movie file is added as it is.
        /// </summary>
        [Fact]
        public void TheIdentificationErrorsAreIdentifiedAsAnEpisodeAShowOrAddedWithoutIdentifying()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("  Movie\n  night.ferry.2016.mkv\n> Identify\n  Add without identifying\n  Play\n  Episode\n  lighthouse.keepers.s02e04.mkv\n  Identify\n  Play\n  Show folder\n  Tide Tables\n",
                Screen(session.Send(Options(6))));
            Assert.Contains("> [field] lighthouse keepers\n", Screen(session.Send("Down", "Submit")));
            ConnectTests.Until(session, "  [field] lighthouse keepers\n> The Lighthouse Keepers (2019)\n", "Return");
            ConnectTests.Until(session, "> Season 1\n  Season 2\n  ✓\n  1. The New Keeper\n  2. Fog\n  Validate\n", "Right", "Submit");
            Assert.Contains("> Season 2\n> ✓\n  1. Spare Bulbs\n  2. The Storm Log\n  3. Dawn\n  4. The Relief Boat\n  ✓\n", Screen(session.Send("Down")));

            string list = Screen(session.Send("Down", "Submit"));
            Assert.Contains("The file is identified", list);
            Assert.Contains("  night.ferry.2016.mkv\n  Identify\n  Add without identifying\n  Play\n  Show folder\n  Tide Tables\n> Identify\n", list);
            Assert.Contains("> Tide Tables (2022)\n", Screen(session.Send("Submit", "Return")));
            Assert.Contains("  Every file is identified\n  Tasks\n", Screen(session.Send("Right", "Submit", "click ScrapEmpty", string.Empty, string.Empty)));

            Assert.Contains("> The Lighthouse Keepers\n  Tide Tables\n", Screen(session.Send("Cancel", "Cancel", "Right", "Submit")));
            Assert.Contains("  2x03 : Dawn\n  2x04 : The Relief Boat\n", Screen(session.Send("Submit", "Right", "Submit")));
            Assert.Contains("  night.ferry.2016\n", Screen(session.Send("Cancel", "Cancel", "Cancel", "Left", "Submit")));
        }

        [Fact]
        public void ClearingTheListOfIdentificationErrorsEmptiesIt()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("> Clear the list\n", Screen(session.Send(Options(6).Concat(new[] { "Up", "Left" }).ToArray())));
            Assert.Contains("  Every file is identified\n", Screen(session.Send(new[] { "Submit", "Cancel" }.Concat(Options(6)).ToArray())));
        }

        /// <summary>
        /// The lines that open the selection's Options menu and go down that many items to run
        /// one, after the lines given first.
        /// </summary>
        private static string[] Options(int downs, params string[] before)
        {
            return before.Concat(new[] { "Options" }).Concat(Enumerable.Repeat("Down", downs)).Concat(new[] { "Submit" }).ToArray();
        }

        /// <summary>The last screen of these screens.</summary>
        private static string Screen(string screens)
        {
            screens = screens.Replace("\r", string.Empty);
            return screens.Substring(screens.LastIndexOf("--- ", System.StringComparison.Ordinal));
        }
    }
}
