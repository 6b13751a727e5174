using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;
using static Tests.ItemsTests;

namespace Tests
{
    /// <summary>
    /// The rules that the Options menu's changes to a media rest on, from the start against the
    /// media server stand-in: the previous episodes' question, read-only mode, the two ways of
    /// deleting and a file already gone, and what the editor saves.
    /// </summary>
    [Collection("Player")]
    public class ItemRulesTests
    {
        /// <summary>
        /// Never marks only the episode, saves the choice in the settings, and the question is not
        /// asked again.
        /// </summary>
        [Fact]
        public void NeverMarksOnlyTheEpisodeAndStopsTheQuestion()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            session.Send("Right", "Submit", "Submit", "Right", "Submit", "Right", "Right");
            Assert.Contains("> Yes\n", Option(session, "Seen"));
            Assert.Contains("  Always\n> Never\n", Screen(session.Send("Right", "Right", "Right")));

            string previous = Screen(session.Send("Submit", "Left", "Submit"));
            Assert.Contains("  2 : The Storm Log\n  2020\n  0:49\n  0\n  Every season", previous);
            Assert.Equal("Never", (string)Ask("Settings", new JObject())["Settings"]["MarkPreviousEpisodes"]);

            Assert.Contains("> 2x03 : Dawn", Screen(session.Send("Cancel", "Right")));
            Assert.DoesNotContain("Previous episodes", Option(session, "Seen"));
        }

        /// <summary>
        /// Signed in read-only, the Options menu offers nothing that changes a media.
        /// </summary>
        [Fact]
        public void ReadOnlyOffersNoChangeOfAMedia()
        {
            using var session = new PlayerSession();
            session.Send(PlayerSession.SignIn[..^1]);
            Assert.Contains("> Read-only", Screen(session.Send("Down")));
            if (Screen(session.Send("Submit")).Contains("> Retry"))
            {
                // The read-only sign-in's steps may fail once and connect on Retry.
                session.Send("Submit");
            }

            string options = Screen(session.Send("Submit", "Options"));
            Assert.Contains("  Play\n", options);
            foreach (string change in new[] { "Seen", "In progress", "Unseen", "Edit", "Change the picture", "Delete" })
            {
                Assert.DoesNotContain("  " + change + "\n  ", options.Substring(0, options.IndexOf("Default order", System.StringComparison.Ordinal)));
            }
        }

        /// <summary>
        /// The item only leaves its file on the share; with its file already gone, a movie stays
        /// in the library and the failure names the file (cut short by the notice).
        /// </summary>
        [Fact]
        public void TheItemOnlyKeepsTheFileAndAFileGoneKeepsTheItem()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            string movies = Path.Combine(session.Folder, "media-server-stand-in-shares", "movies");
            session.Send("Submit", "Right");
            Option(session, "Delete");
            Assert.Contains("> Harbour Lights\n  The Long Orbit\n", Screen(session.Send("Submit")));
            Assert.True(File.Exists(Path.Combine(movies, "Paper Kites (2015).mp4")));

            File.Delete(Path.Combine(movies, "The Long Orbit (2018).mkv"));
            session.Send("Right");
            Option(session, "Delete");
            string failed = Screen(session.Send("Right", "Submit", "Left", "Submit"));
            Assert.Contains("  The deletion failed\nThe file \\\\127.0.0.1\\movies\\The Lo", failed);
            Assert.Contains("> The Long Orbit\n", failed);
        }

        /// <summary>
        /// Left unchanged, the editor saves nothing; a technical field's choice and a language
        /// picked in the languages' list are saved when it is left.
        /// </summary>
        [Fact]
        public void EditorSavesOnlyChangesAmongThemAChoiceAndAPickedLanguage()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            session.Send("Submit");
            Option(session, "Edit");
            session.Send("Cancel");
            Assert.DoesNotContain("/api/1.2/Edit", session.ServerOutput);

            Option(session, "Edit");
            Assert.Contains("> <b>Resolution</b> : 4K\n", Screen(session.Send("RightArrow", "Down", "Down", "Down", "Submit", "Down", "Down", "Submit")));
            session.Send("Down", "Down", "Down", "Down", "Down", "Submit", "Submit");
            Assert.Contains("> DA\n", Screen(session.Send("Right", "Submit", "Down", "Right")));
            Assert.Contains("> <b>Audio languages</b> :  en, fr, DA\n", Screen(session.Send("Submit", "Cancel")));

            Assert.Contains("  2.35:1\n  EN, FR, DA\n", Screen(session.Send("Cancel", "Submit")));
            Assert.Equal("4K", (string)Ask("Media", new JObject { ["Id"] = HarbourLights })["MediaInfo"]["TechnicalInfo"]["VideoDefinition"]);
        }
    }
}
