using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start as the README runs it: the player program, its standard input and the screen it prints.
    /// </summary>
    [Collection("Player")]
    public class StartTests
    {
        [Fact]
        public void FirstStartAsksForTheLanguageConfirmsItAndOpensTheConnectView()
        {
            using Process player = PlayerSession.Start("player.dll", Directory.CreateTempSubdirectory().FullName, null);
            player.StandardInput.Write("Down\nDown\nSubmit\nLeft\nSubmit\n");
            player.StandardInput.Close();
            string screen = player.StandardOutput.ReadToEnd();
            Assert.True(player.WaitForExit(120000));

            int choice = screen.IndexOf("--- start", StringComparison.Ordinal);
            int confirm = screen.IndexOf("Yes - Oui", StringComparison.Ordinal);
            int connect = screen.IndexOf("Se connecter", StringComparison.Ordinal);
            Assert.True(choice >= 0 && screen.IndexOf("français (France)", choice, StringComparison.Ordinal) > choice, screen);
            Assert.True(confirm > choice, screen);
            Assert.True(connect > confirm, screen);
            Assert.Equal(0, player.ExitCode);
        }

        /// <summary>
        /// With the media server stand-in started as the README does, the connect view finds the
        /// server, signs in to the account and connects to its collection, and the home menu shows
        /// the example library's menus, its first entry selected.
        /// </summary>
        [Fact]
        public void ConnectViewFindsTheServerSignsInAndOpensTheHomeMenu()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("Living room server", session.Output);
            Assert.Contains("> Movies\n  TV shows", session.Send(string.Empty).Replace("\r", string.Empty));
        }
    }
}
