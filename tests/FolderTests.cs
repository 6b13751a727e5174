using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The library folders from the start: the settings' folder tab and its folder browser.
    /// </summary>
    [Collection("Player")]
    public class FolderTests
    {
        /// <summary>
        /// The first opening of the settings shows the tips of the folder tab, one after the other,
        /// and the first folder added its last tip. The tab removes the movies folder, edits the
        /// TV-show folder to its show's folder, adds a movie folder and a custom one, each chosen
        /// in the browser from the stand-in's shares, and Save sends them with the settings. With
        /// every folder removed, the next start shows the folder help, and OK opens the settings on
        /// the folder tab.
        /// </summary>
        [Fact]
        public void FolderTabRemovesEditsAndAddsFoldersThatAreSavedWithTheSettings()
        {
            using var session = PlayerSession.SignedIn();
            string shares = Path.Combine(session.Folder, "media-server-stand-in-shares");
            Directory.CreateDirectory(Path.Combine(shares, "cartoons"));
            Directory.CreateDirectory(Path.Combine(shares, "videos"));

            Assert.Contains("Add the folder of your movies here", Screen(session.Send("Options", "Submit")));
            Assert.Contains("Then the folder of your TV shows", Screen(session.Send("Submit")));
            Assert.Contains("> TV shows\n  \\\\tvshows\\tvshows\n", Screen(session.Send("Submit", "Right", "click DeleteButton")));
            Assert.Contains("  127.0.0.1\n> cartoons\n  movies\n  tvshows\n  videos", Screen(session.Send("click Edit", "Up", "Submit")));
            Assert.Contains("> Add this folder: \\\\127.0.0.1\\tvshows\\The Lighthouse Keepers\n  Season 1\n  Season 2", Screen(session.Send("Down", "Down", "Submit", "Down", "Submit")));
            Assert.Contains("  \\\\127.0.0.1\\t...thouse Keepers\n", Screen(session.Send("Submit")));
            Assert.Contains("Add another folder, or Back to save", Screen(session.Send("Down", "Submit", "Up", "Submit", "Submit", "Submit")));
            string tab = Screen(session.Send("Submit", "Down", "Down", "Submit", "Up", "Submit", "Down", "Down", "Down", "Submit", "Submit"));
            Assert.Contains("  Movies\n  \\\\127.0.0.1\\cartoons\n  HOST : 127.0.0.1\n  Videos\n  \\\\127.0.0.1\\videos\n", tab);

            session.Send("Down", "Submit");
            string request = session.Log.Split('\n').SkipWhile(line => !line.EndsWith("/SetSettings")).ElementAt(1);
            var folders = JObject.Parse(request)["Settings"]["Folders"].Select(folder => folder["Type"] + " " + folder["Path"]);
            Assert.Equal(new[] { @"TvShows \\127.0.0.1\tvshows\The Lighthouse Keepers", @"Movies \\127.0.0.1\cartoons", @"Video \\127.0.0.1\videos" }, folders);

            session.Send("Options", "Submit", "Right", "click DeleteButton", "click DeleteButton", "click DeleteButton", "Down", "Down", "Down", "Submit");
            string screens = session.Restart();
            for (int i = 0; i < 20 && !screens.Contains("No library folder yet"); i++)
            {
                screens = session.Send(string.Empty);
            }

            Assert.Contains("No library folder yet: the settings open next", screens);
            Assert.Contains("  Sharing\n> Add a movie folder\n  Add a TV show folder\n  Add a video folder\n  Save", Screen(session.Send("Submit")));
        }

        private static string Screen(string screens)
        {
            return screens.Replace("\r", string.Empty);
        }
    }
}
