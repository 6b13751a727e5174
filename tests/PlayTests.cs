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
            return Regex.Matches(session.Log, "open: '[^\n]*/movies/" + Regex.Escape(file) + "'").Count;
        }

        /// <summary>
        /// While the overlay is open the page takes no second Play; Cancel closes the overlay and
        /// leaves the page, whose poster plays again. The local API's LastMedia tells what played.
        /// </summary>
        [Fact]
        public void PlayOnAMediaPageOpensItsFileOnceUntilTheOverlayCloses()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Equal("Failed", LocalApiTests.Call("/LastMedia", LocalApiTests.Key, "").GetProperty("ErrorCode").GetString());

            session.Send("Submit", "Submit", "Play", "Play");
            Assert.Equal(1, Opens(session, "Harbour Lights (2011).mkv"));
            Assert.Equal("Harbour Lights", LocalApiTests.Call("/LastMedia", LocalApiTests.Key, "").GetProperty("Media").GetProperty("Title").GetString());

            Assert.Contains("HARBOUR LIGHTS", Screen(session.Send("Cancel")));
            session.Send("click PosterButton");
            Assert.Equal(2, Opens(session, "Harbour Lights (2011).mkv"));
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
            Assert.Equal(1, Opens(session, "Paper Kites (2015).mp4"));

            var play = new string[14];
            Array.Fill(play, "Down");
            play[0] = "Right";
            play[1] = "Right";
            play[2] = "Options";
            play[13] = "Submit";
            Assert.Contains(@"The file \\127.0.0.1\movies\The Long Orbit Return (202", Screen(session.Send(play)));
            Assert.Equal(0, Opens(session, "The Long Orbit Return (2021).mkv"));
        }

        private static string Screen(string screens)
        {
            return screens.Substring(screens.LastIndexOf("--- ", StringComparison.Ordinal));
        }
    }
}
