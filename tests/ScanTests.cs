using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The scan from the start: Identify in the Options menu walks the library folders.
    /// </summary>
    [Collection("Player")]
    public class ScanTests
    {
        /// <summary>
        /// A placeholder file added to the movies share and Quiet Valley's file, which Home does not
        /// hold, are identified from their names while the task list shows the identification's
        /// progress; they show in the Movies menu, and The Long Orbit: Return, whose file is gone,
        /// leaves it.
        /// </summary>
        [Fact]
        public void IdentifyAddsTheNewFilesAndRemovesTheGoneOnes()
        {
            using var session = PlayerSession.SignedIn();
            File.WriteAllText(Path.Combine(session.Folder, "media-server-stand-in-shares", "movies", "Salt Roads (2017).mkv"), "Salt Roads");

            string tasks = session.Send("Options", "Down", "Down", "Down", "Down", "Down", "Submit").Replace("\r", string.Empty);
            Assert.Contains("Tasks\n  Identification\n  \\\\127.0.0.1\\movies\\", tasks);
            string screens = string.Empty;
            for (int i = 0; i < 60 && !screens.Contains("Identification over"); i++)
            {
                screens += session.Send(string.Empty);
            }

            Assert.Contains("Identification over: 2 new media, 0 not identified", screens);
            string movies = session.Send("Cancel", "Left", "Submit").Replace("\r", string.Empty);
            Assert.Contains("> Harbour Lights\n  Paper Kites\n  Quiet Valley\n  Salt Roads\n  The Long Orbit\n", movies);
            Assert.DoesNotContain("Return", movies);
        }
    }
}
