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
        /// already on top; PlayMedia plays only media-type buttons, and the library's movies are
        /// Movie buttons; PlaybackOver with no overlay fails in its handler only.
        /// </summary>
        [Fact]
        public void OnAMenuPlayerDismissedOpensThePageOnceAndPlayMediaLeavesAMovieButton()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            session.Send("Submit", "send Root PlayMedia " + PaperKites, "send Root PlaybackOver done");
            Assert.DoesNotContain("open: ", session.Log);
            Assert.Contains("NullReferenceException", session.Log);

            Assert.Contains("PAPER KITES", Screen(session.Send("send Root PlayerDismissed " + PaperKites, "send Root PlayerDismissed " + PaperKites)));
            Assert.Contains("> Harbour Lights", Screen(session.Send("Cancel")));
        }

        private static string Screen(string screens)
        {
            return screens.Substring(screens.LastIndexOf("--- ", StringComparison.Ordinal));
        }
    }
}
