using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start as the README runs it: the player program, its standard input and the screen it prints.
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void FirstStartAsksForTheLanguageConfirmsItAndOpensTheConnectView()
        {
            string root = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "src", "Resources")))
            {
                root = Path.GetDirectoryName(root);
            }

            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "player.dll"))
            {
                WorkingDirectory = root,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["UNITY_PERSISTENT_DATA_PATH"] = Directory.CreateTempSubdirectory().FullName;
            using Process player = Process.Start(start);
            player.ErrorDataReceived += (sender, e) => { };
            player.BeginErrorReadLine();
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
    }
}
