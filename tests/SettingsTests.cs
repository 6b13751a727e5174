using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The settings screen from the Options menu, as a user runs it against the media server
    /// stand-in: its options saved on the server and read back at the next start, the sharing of
    /// the collection, parental control and the screen calibration of a theme variation.
    /// </summary>
    [Collection("Player")]
    public class SettingsTests
    {
        /// <summary>
        /// The interface language (and, on the question that follows, the metadata language), the
        /// main menu, the next episode and the scan at start are saved through SetSettings; the
        /// next start reads them back in French.
        /// </summary>
        [Fact]
        public void OptionsAreSavedOnTheServerAndReadBackAtTheNextStart()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            string screens = Screens(session.Send("Options", "Submit", "Submit", "Submit", "Down", "Right", "Submit", "Down", "Submit"));
            Assert.Contains("Langue de l'interface\n  français (France)", screens);
            Assert.Contains("Utiliser aussi cette langue pour les métadonnées ?", screens);

            session.Send("Left", "Submit", "Down", "Down", "Down", "Down", "Down", "Submit", "Down", "Submit");
            session.Send(Keys("Down", 6).Append("Submit").Concat(Keys("Down", 7)).Append("Submit").ToArray());
            screens = Screens(session.Send(string.Empty));
            Assert.Contains("  New\n", screens);
            Assert.Contains("[ ]\n  Proposer l'épisode suivant", screens);
            Assert.Contains("[x]\n> Analyser au démarrage", screens);
            session.Send("Cancel");
            Assert.Contains("\"MainMenuVariation\":\"New\"", session.Log);

            Restart(session);
            screens = Screens(session.Send("click SettingsButton", "Down"));
            Assert.Contains("Langue de l'interface\n  français (France)", screens);
            Assert.Contains("  Nouveau\n", screens);
            Assert.Contains("[ ]\n  Proposer l'épisode suivant", screens);
            Assert.Contains("[x]\n  Analyser au démarrage", screens);
            Assert.Contains("Langue des métadonnées\n> français (France)", Screens(session.Send("Down", "Right")));
        }

        /// <summary>
        /// The interface translation is downloaded from the cloud service into the languages folder
        /// and removed from there; its portal opens in the browser. The articles that titles are
        /// sorted without open with the collection's own; the reset button puts the server's
        /// DefaultExcludeArticle in, and OK saves them through SetSettings.
        /// </summary>
        [Fact]
        public void TheTranslationDownloadsAndTheExcludedTitleArticlesResetToTheServersDefault()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("  Translations\n> Download the translation\n  Translate online\n", Screens(session.Send("Options", "Submit", "Submit", "Submit", "Down", "Right", "Down", "Submit")));
            Assert.Contains("The translation has been updated.", session.Send("Submit"));
            string translation = Path.Combine(session.Folder, "data", "Languages", "en-US.xml");
            Assert.Contains("<Value Id=\"Translate\" Good=\"The translation has been updated.\"", File.ReadAllText(translation));
            session.Send("Submit", "Right", "Submit");
            Assert.Contains("xdg-open: https://media-server-4-27.example/SignIn?email=alice%40example.org", session.Log);
            Assert.Contains("> Remove the downloaded translation", session.Send("Submit", "Right", "Right"));
            session.Send("Submit");
            Assert.False(File.Exists(translation));

            Assert.Contains("> [field] the,a,an\n  Default articles", Screens(session.Send("Up", "Up", "Up", "Up", "Up", "Submit")));
            Assert.Contains("[field] the,a,an,le,la,les,l'\n> Default articles", Screens(session.Send("Return", "Down", "Submit")));
            session.Send("Down", "Submit");
            Assert.Contains("\"ArticlesFilters\":\"the,a,an,le,la,les,l'\"", session.Log);
        }

        /// <summary>
        /// The share tab invites another account's e-mail through ShareWith and lists the share
        /// with its state; an empty or malformed address is refused and the list stays as it was.
        /// </summary>
        [Fact]
        public void TheShareTabSharesWithAnAccountAndRefusesOtherAddresses()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("[field] (E-mail to share with)\n> Share\n  Save", Screens(session.Send("Options", "Submit", "Submit", "Submit", "Down", "Down", "Down", "Down", "Right", "Submit")));
            string screens = Screens(session.Send("click ShareWithInput", "type bob@example.org", "Return", "Down", "Submit"));
            Assert.Contains("[field] (E-mail to share with)\n> Share\n  bob@example.org\n  Shared\n  Stop sharing\n  Save", screens);
            screens = Screens(session.Send("click ShareWithInput", "type bob", "Return", "Down", "Submit"));
            Assert.Contains("[field] bob\n> Share\n  bob@example.org\n  Shared\n  Stop sharing\n  Save", screens.Substring(screens.LastIndexOf("---", StringComparison.Ordinal)));
            Assert.Equal(3, session.ServerOutput.Split("200 /api/1.2/ShareWith").Length - 1);
        }

        /// <summary>
        /// The settings offer no 2.35 variation, but a device may hold one from an earlier choice.
        /// Saved with it (after a change of the main menu), the settings apply its 2.35 ratio with
        /// the calibration view and keep the margins in the device's configuration; choosing
        /// another variation resets them.
        /// </summary>
        [Fact]
        public void AVariationAskingForTheWideRatioAppliesItAndAnotherResetsIt()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            session.Player.StandardInput.Close();
            session.Player.WaitForExit(60000);
            string configuration = Path.Combine(session.Folder, "data", "configuration.dat");
            File.WriteAllText(configuration, File.ReadAllText(configuration).Replace("\"ThemeVariation\":\"Default_2x6\"", "\"ThemeVariation\":\"Default_2x8_2-35\""));
            Restart(session);

            // The first opening shows the folder tab's two tips; after a click, they leave nothing selected.
            session.Send(new[] { "click SettingsButton", "Submit", "Submit", "Down", "Down", "Right" }.Concat(Keys("Down", 5)).Concat(new[] { "Submit", "Down", "Submit", "Cancel", string.Empty }).ToArray());
            Assert.Contains("\"OverscanConfig\":{\"Top\":131,\"Left\":0,\"Right\":0,\"Bottom\":131}", File.ReadAllText(configuration));

            session.Send(new[] { "click SettingsButton", "Down", "Right" }.Concat(Keys("Down", 4)).Concat(new[] { "Submit", "Submit", "Cancel", string.Empty }).ToArray());
            Assert.Contains("\"ThemeVariation\":\"Default_2x6\"", File.ReadAllText(configuration));
            Assert.Contains("\"OverscanConfig\":{\"Top\":0,\"Left\":0,\"Right\":0,\"Bottom\":0}", File.ReadAllText(configuration));
        }

        /// <summary>
        /// Starts the program again and waits for the end of its sign-in, whose last step would
        /// take the focus from a view opened before it.
        /// </summary>
        private static void Restart(PlayerSession session)
        {
            string screens = session.Restart();
            for (int i = 0; i < 20 && (!screens.Contains("Sagas") || screens.Contains("Starting background tasks")); i++)
            {
                screens = session.Send(string.Empty);
            }
        }

        private static string[] Keys(string key, int count)
        {
            return Enumerable.Repeat(key, count).ToArray();
        }

        private static string Screens(string printed)
        {
            return printed.Replace("\r", string.Empty);
        }
    }
}
