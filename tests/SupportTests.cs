using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Information and support from the Options menu and the top bar, with the program started as
    /// the README does: the collection statistics, the cache manager, the NAS statistics page, the
    /// support request, the collection's CSV file, the remote control's help (a key a page) and the
    /// screen calibration (its arrows and key 4 move the corners: OK saves the margins into the
    /// device's configuration, Cancel leaves them).
    /// </summary>
    [Collection("Player")]
    public class SupportTests
    {
        /// <summary>Opens the Options menu, moves down to the item of that label and runs it; the screens printed.</summary>
        internal static string Option(PlayerSession session, string label)
        {
            var items = session.Send("Options").Replace("\r", string.Empty).Split('\n').Skip(1)
                .Where(line => line.Length > 2 && line[2] != '[').ToList();
            int downs = items.FindIndex(line => line.Substring(2) == label) - items.FindIndex(line => line.StartsWith("> ", StringComparison.Ordinal));
            Assert.True(downs >= 0, label + " is not below the selection in:\n" + string.Join("\n", items));
            return session.Send(Enumerable.Repeat("Down", downs).Append("Submit").ToArray());
        }

        [Fact]
        public void StatisticsCacheManagerNasPageSupportAndCsvEachGiveTheirResult()
        {
            using var session = PlayerSession.SignedIn();
            string screen = Option(session, "Collection statistics");
            Assert.Contains("Movies: 4\n  TV shows: 1\n  Episodes: 5\n  Size of the files: 26 GB", screen.Replace("\r", string.Empty));
            session.Send("Cancel");

            Assert.DoesNotContain("Pictures\n> 0 B", Option(session, "Cache manager").Replace("\r", string.Empty));
            Assert.Contains("> Pictures\n> 0 B\n> OK: clear\n  Animated backgrounds", session.Send("Submit").Replace("\r", string.Empty));
            session.Send("Cancel");

            Option(session, "NAS statistics");
            Assert.Contains("xdg-open: http://media-server-", session.Log);
            Assert.Contains("/SignIn?email=alice%40example.org&authkey=db28a5b8-a1fd-4f5f-956a-dd380f1f54e3&returnUrl=%2FStatisticNas", session.Log);
            session.Send("Cancel");

            Assert.Contains("Send an e-mail", Option(session, "Contact support"));
            Assert.Contains("The support has been contacted", session.Send("Left", "Submit"));
            Assert.Contains("Support request 1 from alice@example.org", session.ServerOutput);

            Assert.Contains("The collection file has been sent to you by e-mail", session.Send("click CollectionCsvButton"));
            Assert.Contains("CSV mail 1 to alice@example.org: collection Home, 10 lines", session.ServerOutput);
            Assert.Contains("\"Episode\",\"Fog\",\"The Lighthouse Keepers\",\"1\",\"2\",\"2019-02-10\"", session.ServerOutput);

            Assert.Contains("\n  OK\n", Last(Option(session, "Remote control help")));
            Assert.Contains("\n  OK\n", Last(session.Send("Right")));
            Assert.DoesNotContain("\n  OK\n", Last(session.Send("Submit")));

            string configuration = Path.Combine(session.Folder, "data", "configuration.dat");
            Assert.Contains("Top left corner", session.Send("Down", "Down", "Submit"));
            Assert.Contains("Bottom right corner", session.Send("Down", "Right", "key_4", "Up", "Left", "Left"));
            Assert.Contains("> Screen calibration", session.Send("Submit"));
            Assert.Contains("\"OverscanConfig\":{\"Top\":1,\"Left\":1,\"Right\":2,\"Bottom\":1}", File.ReadAllText(configuration));
            session.Send("Submit");
            Assert.DoesNotContain("Top left corner", Last(session.Send("Down", "Cancel")));
            Assert.Contains("\"OverscanConfig\":{\"Top\":1,\"Left\":1,\"Right\":2,\"Bottom\":1}", File.ReadAllText(configuration));
        }

        /// <summary>The last screen of those printed.</summary>
        private static string Last(string screens)
        {
            string screen = screens.Replace("\r", string.Empty);
            return screen.Substring(screen.LastIndexOf("--- ", StringComparison.Ordinal));
        }
    }
}
