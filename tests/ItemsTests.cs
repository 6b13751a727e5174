using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the Options menu does to a selected poster or a media's page, as a user does it,
    /// against the media server stand-in: the seen state, editing, the picture, deleting and the
    /// animated background.
    /// </summary>
    [Collection("Player")]
    public class ItemsTests
    {
        internal const string HarbourLights = "43863188-8728-4f58-b086-4d7366b5400f";
        internal const string PaperKites = "e4f43109-6522-43e6-86e6-f77572ded3dc";

        /// <summary>
        /// Seen on an episode after an unseen one asks whether to mark the previous episodes too;
        /// Yes marks them, and the previous episode's page shows it seen. A change keeps the
        /// season's list in its order, and the question comes again for the next one.
        /// </summary>
        [Fact]
        public void SeenOnAnEpisodeAsksAboutThePreviousOnesAndYesMarksThem()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("> 2x03 : Dawn", Screen(session.Send("Right", "Submit", "Submit", "Right", "Submit", "Right", "Right")));

            string question = Option(session, "Seen");
            Assert.Contains("  Previous episodes\n  Mark the previous episodes too?\n> Yes\n  No\n  Always\n  Never", question);

            Assert.Contains("  2 : The Storm Log\n  2020\n  0:49\n  0\n  Seen\n", Screen(session.Send("Submit", "Left", "Submit")));

            session.Send("Cancel", "Left");
            Assert.Contains("> 2x01 : Spare Bulbs\n  2x02 : The Storm Log\n  2x03 : Dawn\n", Option(session, "Unseen"));
            session.Send("Right", "Right");
            Assert.Contains("  Mark the previous episodes too?\n> Yes\n", Option(session, "Seen"));
            Assert.Contains("  1 : Spare Bulbs\n  2020\n  0:47\n  0\n  Seen\n", Screen(session.Send("Submit", "Left", "Left", "Submit")));
        }

        /// <summary>
        /// Deleting a movie with its file asks twice; the file goes from the share, then the movie
        /// from the library and its menu.
        /// </summary>
        [Fact]
        public void DeleteWithTheFileRemovesTheFileThenTheMovie()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            string file = Path.Combine(session.Folder, "media-server-stand-in-shares", "movies", "Paper Kites (2015).mp4");
            Assert.True(File.Exists(file));
            session.Send("Submit", "Right");

            Assert.Contains("  Delete\n  Remove only the item from the library, or its file too?\n> The item only\n  The item and its file", Option(session, "Delete"));
            Assert.Contains("  Are you sure?\n  The file will be deleted from the disk.\n  Delete the file\n> Cancel", Screen(session.Send("Right", "Submit")));

            Assert.Contains("  Deleted\n> Harbour Lights\n  The Long Orbit\n", Screen(session.Send("Left", "Submit")));
            Assert.False(File.Exists(file));
        }

        /// <summary>
        /// The editor lists the movie's information; a title typed in its popup is saved when the
        /// editor is left, and the movie's page shows it.
        /// </summary>
        [Fact]
        public void EditTheTitleSavesItWhenLeavingAndThePageShowsIt()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            session.Send("Submit");
            string editor = Option(session, "Edit");
            Assert.Contains("  \\\\127.0.0.1\\movies\\Harbour Lights (2011).mkv\n> <b>Title</b> : Harbour Lights\n  <b>Duration</b> : 1:44\n  <b>Release date</b> : 9/14/2011\n  <b>Rating</b> : 78%\n", editor);
            Assert.Contains("  Title\n> [field] Harbour Lights\n  OK\n", Screen(session.Send("Submit")));

            Assert.Contains("> <b>Title</b> : Harbour Lights at Dawn\n", Screen(session.Send("type  at Dawn", "Return", "Down", "Submit")));
            Assert.Contains("  HARBOUR LIGHTS AT DAWN\n  2011\n", Screen(session.Send("Cancel", "Submit")));
            Assert.Equal("Harbour Lights at Dawn", (string)Ask("Media", new JObject { ["Id"] = HarbourLights })["MediaInfo"]["Title"]);
        }

        /// <summary>
        /// The picture chooser offers the server's posters and backgrounds; the poster chosen
        /// becomes the movie's, and nothing is sent when the file browser chooses no file.
        /// </summary>
        [Fact]
        public void ChangeThePictureGivesTheMovieThePosterChosen()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            session.Send("Submit", "Right");
            Assert.Contains("  Change the picture\n  Poster\n  From a file\n  Background\n  From a file\n", Option(session, "Change the picture"));
            Assert.Contains("> Paper Kites", Screen(session.Send("Right", "Submit")));
            byte[] chosen = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "library", "pictures", "lighthouse-keepers-poster.png"));
            Assert.Equal(Convert.ToHexString(SHA1.HashData(chosen)).ToLowerInvariant(), (string)Ask("Media", new JObject { ["Id"] = PaperKites })["MediaInfo"]["Poster"]);

            Option(session, "Change the picture");
            Assert.Contains("  Change the picture\n  Poster\n> From a file\n", Screen(session.Send("click FromDiskButton")));
            Assert.Single(session.ServerOutput.Split('\n'), line => line.Contains("ChangePicture"));
        }

        /// <summary>
        /// Switching on a movie page's animated background asks the server for it and keeps its
        /// video; the page opened again shows the option on.
        /// </summary>
        [Fact]
        public void AnimatedBackgroundSwitchedOnOnAPageFetchesItsVideoAndStaysOn()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("  HARBOUR LIGHTS\n", Screen(session.Send("Submit", "Submit")));
            Assert.Contains("  [ ]\n  Animated background\n", Screen(session.Send("Options")));
            session.Send("Cancel");

            Option(session, "Animated background");
            string video = Assert.Single(Directory.GetFiles(Path.Combine(session.Folder, "data", "AnimatedBackgrounds")));
            Assert.Equal("Placeholder video: the harbour at night, looping.\n", File.ReadAllText(video));
            Assert.Contains("200 /api/1.2/GetAnimatedBackgroundInfo", session.ServerOutput);

            Assert.Contains("  [x]\n  Animated background\n", Screen(session.Send("Cancel", "Submit", "Options")));
        }

        /// <summary>
        /// Opens the Options menu and runs its first item of that label (a toggle's label follows
        /// its box): one Down for each item above it. Returns the screen after.
        /// </summary>
        internal static string Option(PlayerSession session, string label)
        {
            string[] lines = Screen(session.Send("Options")).Split('\n').Skip(1).ToArray();
            int index = Array.FindIndex(lines, line => line.Substring(2) == label);
            Assert.True(index >= 0, label + " not in the Options menu:\n" + string.Join("\n", lines));
            index -= index > 0 && lines[index - 1].EndsWith("]", StringComparison.Ordinal) ? 1 : 0;
            int downs = Enumerable.Range(0, index).Count(i => i == 0 || !lines[i - 1].EndsWith("]", StringComparison.Ordinal));
            return Screen(session.Send(Enumerable.Repeat("Down", downs).Append("Submit").ToArray()));
        }

        /// <summary>The media server stand-in's answer to a function of Alice's collection.</summary>
        internal static JObject Ask(string function, JObject request)
        {
            request["AuthKey"] = MediaServerFixture.Key;
            request["Collection"] = MediaServerFixture.HomeCollection;
            using var client = new HttpClient();
            HttpResponseMessage answer = client.PostAsync("http://127.0.0.1:8777/api/1.2/" + function, new StringContent(request.ToString())).Result;
            return JObject.Parse(answer.Content.ReadAsStringAsync().Result);
        }

        /// <summary>The last screen of these screens.</summary>
        internal static string Screen(string screens)
        {
            screens = screens.Replace("\r", string.Empty);
            return screens.Substring(screens.LastIndexOf("--- ", StringComparison.Ordinal));
        }
    }
}
