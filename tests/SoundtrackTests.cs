using System;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The titles' music on the showcase home of Alice's Family collection, whose settings play it
    /// on posters and pages at the low volume, against the media server stand-in.
    /// </summary>
    [Collection("Player")]
    public class SoundtrackTests
    {
        [Fact]
        public void ATitlesMusicPlaysWhileItIsShownAndThePersonalOneIsDeleted()
        {
            using PlayerSession session = ShowcaseHomeTests.SignedInToFamily();
            WaitFor(session, "> Harbour Lights\n", "  [sound] harbour-lights-theme, volume 0.1\n");
            string page = Last(session.Send("Submit"));
            Assert.Contains("  HARBOUR LIGHTS\n", page);
            Assert.Contains("  [sound] harbour-lights-theme, volume 0.1\n", page);
            Assert.DoesNotContain("[sound]", Last(session.Send("Cancel", "DownArrow")));

            session.Send("UpArrow", "Right");
            WaitFor(session, "> The Long Orbit\n", "  [sound] the-long-orbit-personal, volume 0.1\n");
            string deleted = Last(ShowcaseHomeTests.Choose(session, "Delete the personal soundtrack"));
            Assert.Contains("  Soundtrack deleted\n", deleted);
            Assert.DoesNotContain("[sound]", deleted);
            Assert.DoesNotContain("Delete the personal soundtrack", Last(session.Send("Options")));
        }

        /// <summary>Shows the screen again until it holds the line, as the music starts after a delay.</summary>
        private static void WaitFor(PlayerSession session, string selected, string line)
        {
            string screen = string.Empty;
            for (int i = 0; i < 10 && !screen.Contains(line); i++)
            {
                screen = Last(session.Send(string.Empty));
            }

            Assert.Contains(selected, screen);
            Assert.Contains(line, screen);
        }

        private static string Last(string printed)
        {
            string screens = ShowcaseHomeTests.Screens(printed);
            return screens.Substring(screens.LastIndexOf("--- ", StringComparison.Ordinal));
        }
    }
}
