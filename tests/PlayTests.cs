using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Playing a media as a user does: the play overlay mounts the media's share and hands its
    /// file to the open stand-in, or tells that the file is missing.
    /// </summary>
    [Collection("Player")]
    public class PlayTests
    {
        private static int Opens(PlayerSession session, string file)
        {
            return Regex.Matches(session.Log, "open: '[^\n]*/" + Regex.Escape(file) + "'").Count;
        }

        /// <summary>
        /// While the overlay is open the page takes no second Play; Cancel closes the overlay and
        /// leaves the page, whose poster plays again. The local API's LastMedia tells what played.
        /// When the host says that an episode's playback is over, the card of the next episode
        /// counts down (20 s here, so that its screen comes before the end), and its Play plays
        /// the next episode at once.
        /// </summary>
        [Fact]
        public void PlayOnAMediaPageOpensItsFileOnceUntilTheOverlayCloses()
        {
            using PlayerSession session = PlayerSession.SignedIn(ConnectTests.Library(library => library["Defaults"]["Settings"]["TimeBetweenEpisodes"] = 20));
            Assert.Equal("Failed", LocalApiTests.Call("/LastMedia", LocalApiTests.Key, "").GetProperty("ErrorCode").GetString());

            session.Send("Submit", "Submit", "Play", "Play");
            Assert.Equal(1, Opens(session, "movies/Harbour Lights (2011).mkv"));
            Assert.Equal("Harbour Lights", LocalApiTests.Call("/LastMedia", LocalApiTests.Key, "").GetProperty("Media").GetProperty("Title").GetString());

            Assert.Contains("HARBOUR LIGHTS", Screen(session.Send("Cancel")));
            session.Send("click PosterButton");
            Assert.Equal(2, Opens(session, "movies/Harbour Lights (2011).mkv"));

            session.Send("Cancel", "click HomeButton", "Right", "Submit", "Submit", "Right", "Submit", "Submit", "Play");
            Assert.Equal(1, Opens(session, "Season 2/S02E01.mkv"));
            Assert.Matches("^--- send Root PlaybackOver done\n  Episode 02\n  [0-9]+\n> Play\n  Cancel\n  THE LIGHTHOUSE KEEPERS\n", Screen(session.Send("send Root PlaybackOver done")));
            Assert.DoesNotContain("Episode 02", Screen(session.Send("Submit")));
            for (int i = 0; i < 5 && Opens(session, "Season 2/S02E02.mkv") == 0; i++)
            {
                session.Send(string.Empty);
            }

            Assert.Equal(1, Opens(session, "Season 2/S02E02.mkv"));
            Assert.Contains("  2 : The Storm Log\n", Screen(session.Send(string.Empty)));
        }

        /// <summary>
        /// Play on a menu's movie and the Options menu's Play take the same overlay; the library
        /// leaves out the placeholder file of The Long Orbit: Return.
        /// </summary>
        [Fact]
        public void PlayOnAMenuOpensTheFileAndTheOptionsMenusPlayTellsOfAMissingFile()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            session.Send("Submit", "Right", "Play", "Cancel");
            Assert.Equal(1, Opens(session, "movies/Paper Kites (2015).mp4"));

            var play = new string[14];
            Array.Fill(play, "Down");
            play[0] = "Right";
            play[1] = "Right";
            play[2] = "Options";
            play[13] = "Submit";
            Assert.Contains(@"The file \\127.0.0.1\movies\The Long Orbit Return (202", Screen(session.Send(play)));
            Assert.Equal(0, Opens(session, "movies/The Long Orbit Return (2021).mkv"));
        }

        private static string Screen(string screens)
        {
            return screens.Substring(screens.LastIndexOf("--- ", StringComparison.Ordinal));
        }
    }
}
