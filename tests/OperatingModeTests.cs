using Xunit;

namespace Tests
{
    /// <summary>
    /// The hidden key codes, entered as the user does on the remote: the operating mode view's
    /// Integrator code and the About view's Administrator code switch the mode, which shows or
    /// hides the Options menu's items and the top bar's buttons; a wrong code changes nothing.
    /// </summary>
    [Collection("Player")]
    public class OperatingModeTests
    {
        [Fact]
        public void KeyCodesSwitchTheModeAndTheOptionsItHides()
        {
            using var session = PlayerSession.SignedIn();
            Assert.Contains("Operating mode", SupportTests.Option(session, "Operating mode"));
            Assert.DoesNotContain("Mode updated", session.Send("Up", "key_6", "key_2", "key_1", "key_8"));
            Assert.Contains("Mode updated: Integrator", session.Send("Up", "key_6", "key_2", "key_1", "key_9"));
            session.Send("Cancel");

            // The top bar shows the mode's buttons once revealed, as it is while its search field is typed in.
            Assert.DoesNotContain("Living room server", session.Send("click SearchInput", "type o", "click DisconnectButton"));
            session.Send("Cancel");

            string options = SupportTests.Option(session, "About");
            Assert.DoesNotContain("Disconnect", options);
            Assert.DoesNotContain("Switch collection", options);
            Assert.Contains("Paul MARTIN", options);
            Assert.Contains("Mode updated: Administrator", session.Send("Up", "Up", "Down", "Down", "key_4", "key_5", "key_5", "key_3"));
            session.Send("Cancel");

            Assert.Contains("Disconnect\n  Switch collection", session.Send("Options").Replace("\r", string.Empty));
        }
    }
}
