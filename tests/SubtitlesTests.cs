using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Subtitles from a media's Options menu, from the subtitles service that the media
    /// server stand-in's proxy answers: the file chosen is written beside the video.
    /// </summary>
    [Collection("Player")]
    public class SubtitlesTests
    {
        [Fact]
        public void TheMostDownloadedSubtitlesOfTheLanguageChosenAreWrittenBesideTheEpisodeAndListedOnItsPage()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.DoesNotContain("  EN\n", Screen(session.Send("Right", "Submit", "Submit", "Right", "Submit", "Right", "Submit")));
            Assert.Contains("  Subtitles available\n> English\n", Screen(session.Send(Options(12))));

            string page = Screen(session.Send("Submit"));
            Assert.Contains("Subtitles downloaded for The Storm Log", page);
            Assert.Contains("Ivo Castell\n  EN\n", page);
            string file = Path.Combine(session.Folder, "media-server-stand-in-shares", "tvshows", "The Lighthouse Keepers", "Season 2", "S02E02.en-US.srt");
            Assert.Contains("Write it in the log", File.ReadAllText(file));
        }

        [Fact]
        public void AMovieWithoutSubtitlesOnTheServiceHasNone()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("No subtitles found", Screen(session.Send(Options(13, "Submit", "Right", "Right"))));
            Assert.DoesNotContain("Subtitles available", session.Output);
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
