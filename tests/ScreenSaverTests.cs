using Xunit;

namespace Tests
{
    /// <summary>
    /// The screen saver, with the program started as the README does: the About view's Tradeshow
    /// code shortens the idle time to a minute, after which the saver hides the menus until a key
    /// is pressed.
    /// </summary>
    [Collection("Player")]
    public class ScreenSaverTests
    {
        [Fact]
        public void InTradeshowModeTheSaverHidesTheMenusAfterAMinuteIdleUntilAKey()
        {
            using var session = PlayerSession.SignedIn();
            SupportTests.Option(session, "About");
            Assert.Contains("Tradeshow Mode Enabled", session.Send("Up", "Down", "key_1", "key_9", "key_5", "key_2"));
            Assert.Contains("Movies", session.Send("Cancel"));

            // Blank lines press nothing: each shows the screen again, a second or so later.
            var idle = System.Diagnostics.Stopwatch.StartNew();
            while (session.Send(string.Empty).Contains("Movies"))
            {
                Assert.True(idle.Elapsed.TotalSeconds < 180, "no screen saver");
            }

            Assert.True(idle.Elapsed.TotalSeconds > 50, "the saver came after " + idle.Elapsed);
            Assert.Contains("Movies", session.Send("Up"));
        }
    }
}
