using System;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The native host's messages to the first scene's root (IOSMessageReceiverComponent), sent
    /// by name as UnitySendMessage does, with the player's "send" line.
    /// </summary>
    [Collection("Player")]
    public class HostMessagesTests
    {
        private const string PaperKites = "e4f43109-6522-43e6-86e6-f77572ded3dc";

        private const string LighthouseKeepers = "80e86abd-f0e8-4ea6-b8a1-d8c5d194fafc";

        /// <summary>
        /// PlaybackOver closes the play overlay, so that the page plays again; PlayerDismissed
        /// with another media opens that media's page in place of the one on top.
        /// </summary>
        [Fact]
        public void PlaybackOverClosesTheOverlayAndPlayerDismissedReopensThePageOfItsMedia()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            session.Send("Submit", "Submit", "Play", "send Root PlaybackOver done", "Play");
            Assert.Equal(2, Regex.Matches(session.Log, "open: '[^\n]*/movies/Harbour Lights \\(2011\\).mkv'").Count);

            string page = Screen(session.Send("send Root PlaybackOver done", "send Root PlayerDismissed " + PaperKites));
            Assert.Contains("PAPER KITES", page);
            Assert.DoesNotContain("HARBOUR LIGHTS", page);
            Assert.DoesNotContain("KITES", Screen(session.Send("Cancel")));
        }

        /// <summary>
        /// From a menu, PlayerDismissed opens the media's page and leaves it alone when it is
        /// already on top; PlayMedia plays a movie of the menu, as the Options menu's Play does,
        /// and not a show; PlaybackOver with no overlay fails in its handler only.
        /// </summary>
        [Fact]
        public void OnAMenuPlayerDismissedOpensThePageOnceAndPlayMediaPlaysAMovieButNotAShow()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            session.Send("Submit", "send Root PlayMedia " + PaperKites, "send Root PlaybackOver done", "send Root PlaybackOver done");
            Assert.Single(Regex.Matches(session.Log, "open: '[^\n]*/movies/Paper Kites \\(2015\\).mp4'"));
            Assert.Contains("NullReferenceException", session.Log);

            Assert.Contains("PAPER KITES", Screen(session.Send("send Root PlayerDismissed " + PaperKites, "send Root PlayerDismissed " + PaperKites)));
            Assert.Contains("> Harbour Lights", Screen(session.Send("Cancel")));

            Assert.Contains("> The Lighthouse Keepers", Screen(session.Send("Cancel", "Right", "Submit", "send Root PlayMedia " + LighthouseKeepers)));
            Assert.Single(Regex.Matches(session.Log, "open: "));
        }

        private static string Screen(string screens)
        {
            return screens.Substring(screens.LastIndexOf("--- ", StringComparison.Ordinal));
        }
    }
}
