using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The connect view's collections, switching collection and disconnecting, the offline backup,
    /// the tasks and notifications, the application update and the messages at start, each from
    /// the program's start against the stand-ins.
    /// </summary>
    [Collection("Player")]
    public class ConnectTests
    {
        /// <summary>The README's sign-in up to the connect view, signed in to the account.</summary>
        private static readonly string[] ConnectView = PlayerSession.SignIn.Take(PlayerSession.SignIn.Length - 1).ToArray();

        /// <summary>
        /// A new collection is created on the server when connecting to it; from the connect view
        /// it is renamed (an empty name is refused by the server), then deleted after its question,
        /// and the read-only connect opens the home menu without the editing options.
        /// </summary>
        [Fact]
        public void ConnectViewCreatesRenamesAndDeletesACollectionAndConnectsReadOnly()
        {
            using var session = new PlayerSession();
            session.Send(ConnectView);
            Assert.Contains("Sagas", Screens(session.Send("Up", "Submit", "Up", "Submit", string.Empty)));
            Assert.Contains("200 /api/1.2/InitDatabase", session.ServerOutput);

            Assert.Contains("> Collection 4", Screens(session.Send("Options", "Down", "Submit", "Up", "Submit")));
            Assert.Contains("The collection could not be renamed", session.Send("Right", "Submit", "Return", "Down", "Submit"));
            Assert.Contains("Collection renamed", session.Send("Down", "Down", "Submit", "Right", "Submit", "type Cinema", "Return", "Down", "Submit"));
            string delete = Screens(session.Send("Down", "Down", "Submit", "Right", "Right", "Submit", "Left"));
            Assert.Contains("Delete\n  Home\n  Films\n  Family\n> Cinema", delete);
            Assert.Contains("Delete the collection\n  The collection will be deleted.\n> Are you sure?\n  Cancel", delete);
            string deleted = Screens(session.Send("Submit", string.Empty));
            Assert.Contains("Collection deleted", deleted);
            Assert.Contains("Collection\n  Home\n> Connect", deleted);

            string readOnly = Screens(session.Send("Down", "Submit", string.Empty, "Options"));
            Assert.Contains("> Disconnect\n  Switch collection\n  Operating mode", readOnly);
            Assert.DoesNotContain("Offline backup", readOnly);
        }

        /// <summary>
        /// Switch collection lists the account's collections and reloads the program on the one
        /// chosen, whose library the home menu shows; Disconnect goes back to the connect view.
        /// There, signing in through the cloud server shows the token help page, then the token
        /// entry, as no account owns the player; the token typed is refused.
        /// </summary>
        [Fact]
        public void SwitchCollectionReloadsOnTheChosenOneAndDisconnectGoesBackToTheConnectView()
        {
            using var session = PlayerSession.SignedIn();
            Assert.Contains("Collection\n> Home\n  Films", Screens(session.Send("Options", "Down", "Down", "Submit")));
            Assert.Contains("> Harbour Lights\n  Quiet Valley\n", Screens(session.Send("Down", "Submit", string.Empty, "Left", "Submit")));

            string connect = Screens(session.Send("click HomeButton", "Options", "Down", "Submit"));
            Assert.Contains("Connection\n  Account\n  alice@example.org\n  Server\n  Living room server\n  Collection\n  Films\n> Connect", connect);

            Assert.Contains("  Server\n  Renvetec Cloud\n", Screens(session.Send("Up", "Up", "Submit", "Up", "Submit")));
            Assert.Contains("  OK\n  Login as alice@example.org\n", Screens(session.Send("Submit")));
            Assert.Contains("Activating a token\n  Account: alice@example.org\n  The cloud needs a token of a player\n> [field] (Token)", Screens(session.Send("Right")));
            Assert.Contains("Unknown token\n> [field] (Token)", Screens(session.Send("type ABCD-1234", "Return", "Down", "Submit")));
            Assert.Contains("200 /api/1.2/ActivateToken", session.ServerOutput);
        }

        /// <summary>
        /// The offline backup crawls the library into the request cache; with the stand-in stopped,
        /// the next start connects offline and the crawled menus, pages, sagas and categories
        /// open, without the options that need the server; the connect view shows the server
        /// unreachable.
        /// </summary>
        [Fact]
        public void OfflineBackupLetsTheNextStartBrowseWithoutTheServer()
        {
            using var session = PlayerSession.SignedIn();
            Assert.Contains("Offline backup\n  The whole library", session.Send("Options", "Down", "Down", "Down", "Submit"));
            Until(session, "Switch to offline?", "Left", "Submit");
            Assert.Contains("200 /api/1.2/Media", session.ServerOutput);
            Assert.Contains("Sagas", session.Send("Left", "Submit"));

            session.Restart(true);
            UntilGone(session, "Starting background tasks");

            string offline = Screens(session.Send("Right", "Submit", "Submit"));
            Assert.Contains("No internet connection", offline);
            Assert.Contains("HARBOUR LIGHTS\n  2011", offline);
            string options = Screens(session.Send("Cancel", "Cancel", "Options"));
            Assert.Contains("> Disconnect\n  Operating mode", options);
            Assert.DoesNotContain("Offline backup", options);

            Assert.Contains("> The Long Orbit\n  The Long Orbit: Return\n", ItemsTests.Screen(session.Send("Cancel", "Right", "Right", "Right", "Right", "Right", "Submit", "Submit")));
            Assert.Contains("> Harbour Lights\n  [field]", ItemsTests.Screen(session.Send("Cancel", "Cancel", "Right", "Submit")));
            Assert.Contains("> Living room server ( unreachable )\n", ItemsTests.Screen(session.Send("Cancel", "Options", "Submit")));
        }

        /// <summary>
        /// A collection imported from the cloud runs as a server task: the task list shows it with
        /// its progress until it ends, the state poll then shows its notification, and the
        /// notification center lists it.
        /// </summary>
        [Fact]
        public void ImportTaskShowsInTheTaskListAndItsNotificationInTheCenter()
        {
            using var session = new PlayerSession();
            session.Send(ConnectView);
            Assert.Contains("> Holiday films", Screens(session.Send("Up", "Submit", "Right", "Right", "Right", "Down", "Submit")));
            Assert.Contains("Tasks\n  Import from the cloud\n  Holiday films\n  0%", Screens(session.Send("Submit")));

            Assert.Contains("Tasks\n  Import from the cloud\n  Holiday films", Screens(session.Send("Submit", "Down", "Down", "Down", "Submit")));
            Assert.Contains("Collection Holiday films imported from the cloud (3 items)\n  Tasks\n  No task running", Until(session, "No task running"));

            var down = Enumerable.Repeat("Down", 17);
            string center = Screens(session.Send(new[] { "Submit", "Options" }.Concat(down).Concat(new[] { "Submit" }).ToArray()));
            Assert.Contains("Notifications\n  All\n  Information\n  Warnings\n  Errors\n  Collection Holiday films imported from the cloud (3 items)", center);
        }

        /// <summary>
        /// Signed in as Bob, whose update channel is Beta, the next start finds the newer Beta
        /// version: the updater shows its changelog, downloads the installer through the proxy
        /// and runs it, which ends the program.
        /// </summary>
        [Fact]
        public void NewerVersionOnTheChannelIsDownloadedAndInstalled()
        {
            using var session = new PlayerSession();
            session.Send(PlayerSession.SignIn.Select(line => line.Replace("alice", "bob")).ToArray());
            session.Restart();
            Assert.Contains("A new release is available", Screens(session.Send(string.Empty)));

            string updater = Screens(session.Send("Submit", "Submit", string.Empty, string.Empty));
            Assert.Contains("From 4.27.278 to 4.28.3\n  Renvetec Video 4.28 beta\n  Features\n  Offline backup of the whole library", updater);
            Assert.Contains("Download complete", updater);
            session.Send("Submit", "Submit");
            Assert.True(session.Player.WaitForExit(30000));
            string installer = Path.Combine(session.Folder, "data", "updates", "renvetec-osx-v4.28.3.dmg");
            Assert.StartsWith("Renvetec Video 4.28.3 for OSX\n", File.ReadAllText(installer));
            Assert.Equal(81920, new FileInfo(installer).Length);
        }

        /// <summary>
        /// An alert on the alert site shows at start until continued, and not at the next start;
        /// the sign-in tips list and its blank pictures come through the proxy.
        /// </summary>
        [Fact]
        public void GlobalAlertShowsOnceAndTheTipsComeFromTheTipsSite()
        {
            using var session = new PlayerSession(Library(library => library["Web"]["GlobalAlert"] = new JObject { ["Index"] = 3, ["Message"] = "The cloud service stops on Sunday." }));
            string alert = Screens(session.Send("Down", "Submit", "Left", "Submit", string.Empty));
            Assert.Contains("Important message\n  The cloud service stops on Sunday.\n> Continue\n  Quit", alert);
            Assert.Contains("Connection", Screens(session.Send("Submit")));
            session.Send(ConnectView.Skip(4).Concat(new[] { "Submit" }).ToArray());
            Assert.Contains("200 GET http://media-cloud.example/splash/zmc4k.txt", session.ServerOutput);
            Assert.Contains("200 GET http://cdn.media-pictures.example/splash/en-tip-", session.ServerOutput);

            Assert.DoesNotContain("Important message", session.Restart());
        }

        /// <summary>
        /// A server older than the application requires asks at sign-in whether to update it:
        /// No stops the connection with its error; Yes updates the server to its channel's latest
        /// version and connects again, without the question.
        /// </summary>
        [Fact]
        public void ServerOlderThanRequiredAsksToUpdateItAtSignIn()
        {
            using var session = new PlayerSession(Library(library => library["Server"]["Version"] = "4.27.275"));
            string question = Screens(session.Send(PlayerSession.SignIn));
            Assert.Contains("Update the server?\n  The server is too old for this application.\n> Yes\n  No", question);
            Assert.Contains("The server must be updated.", session.Send("Right", "Submit"));
            Assert.Contains("200 /api/1.2/CheckVersion", session.ServerOutput);
            Assert.Contains("Update the server?", session.Send("Submit", string.Empty));
            string connected = Screens(session.Send("Submit"));
            Assert.Contains("Server updated from 4.27.275 to 4.27.280", session.ServerOutput);
            Assert.Contains("Sagas", connected);
            Assert.DoesNotContain("Update the server?", connected);
        }

        /// <summary>Sends the lines, then blank lines until the screen shows the text (at most 20); the last screen.</summary>
        internal static string Until(PlayerSession session, string text, params string[] lines)
        {
            string screens = Screens(session.Send(lines.Length > 0 ? lines : new[] { string.Empty }));
            for (int i = 0; i < 20 && !screens.Contains(text); i++)
            {
                screens = Screens(session.Send(string.Empty));
            }

            Assert.Contains(text, screens);
            return screens;
        }

        /// <summary>Sends blank lines until the screen no longer shows the text (at most 20).</summary>
        internal static void UntilGone(PlayerSession session, string text)
        {
            for (int i = 0; i < 20 && Screens(session.Send(string.Empty)).Contains(text); i++)
            {
            }
        }

        /// <summary>A copy of the example library, changed, in a file of its own.</summary>
        internal static string Library(Action<JObject> change)
        {
            var library = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "library", "library.json")));
            change(library);
            string file = Path.Combine(AppContext.BaseDirectory, "library", Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, library.ToString());
            return file;
        }

        private static string Screens(string printed)
        {
            return printed.Replace("\r", string.Empty);
        }
    }
}
