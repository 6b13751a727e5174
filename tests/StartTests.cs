using System;
using System.Diagnostics;
using System.IO;
using System.Text;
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
            using Process player = Start("player.dll", Directory.CreateTempSubdirectory().FullName, null);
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
        /// the example library's menus.
        /// </summary>
        [Fact]
        public void ConnectViewFindsTheServerSignsInAndOpensTheHomeMenu()
        {
            string temp = Directory.CreateTempSubdirectory().FullName;
            using Process server = Start("MediaServer.dll", temp, null, "8777");
            var screen = new StringBuilder();
            try
            {
                WaitFor(server, "proxy", screen);
                using Process player = Start("player.dll", Path.Combine(temp, "data"), Path.Combine(temp, "media-server-stand-in-ca.pem"));
                WaitFor(player, "English (United States)", screen);
                player.StandardInput.Write("Down\nSubmit\nLeft\nSubmit\n");
                WaitFor(player, "(E-mail)", screen);
                player.StandardInput.Write("type alice@example.org\nReturn\nDown\ntype alice-secret\nReturn\nDown\nSubmit\n");
                WaitFor(player, "> Connect", screen);
                Assert.Contains("Living room server", screen.ToString());
                player.StandardInput.Write("Submit\n");
                WaitFor(player, "Sagas", screen);
                Assert.Contains("  TV shows", screen.ToString());
                player.StandardInput.Close();
                Assert.True(player.WaitForExit(60000), screen.ToString());
                Assert.Equal(0, player.ExitCode);
            }
            finally
            {
                server.Kill();
            }
        }

        /// <summary>
        /// Runs a program of the output folder from the repository root, with its data folder, and
        /// through the media server stand-in's proxy and certificate authority when one is given.
        /// </summary>
        private static Process Start(string program, string data, string authority, string arguments = "")
        {
            string root = AppContext.BaseDirectory;
            while (!Directory.Exists(Path.Combine(root, "src", "Resources")))
            {
                root = Path.GetDirectoryName(root);
            }

            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, program) + " " + arguments)
            {
                WorkingDirectory = root,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            start.Environment["UNITY_PERSISTENT_DATA_PATH"] = data;
            start.Environment["TMPDIR"] = data;
            if (authority != null)
            {
                start.Environment["HTTP_PROXY"] = "http://127.0.0.1:8778";
                start.Environment["HTTPS_PROXY"] = "http://127.0.0.1:8778";
                start.Environment["NO_PROXY"] = "127.0.0.1,localhost";
                start.Environment["SSL_CERT_FILE"] = authority;
            }

            Process process = Process.Start(start);
            process.ErrorDataReceived += (sender, e) => { };
            process.BeginErrorReadLine();
            return process;
        }

        /// <summary>
        /// Reads the program's output up to the first line holding the text (two minutes at most).
        /// The player prints the screen after each input line: a blank line, which presses
        /// nothing, is sent while its output is quiet.
        /// </summary>
        private static string WaitFor(Process process, string text, StringBuilder screen)
        {
            var read = process.StandardOutput.ReadLineAsync();
            var deadline = DateTime.UtcNow.AddMinutes(2);
            while (DateTime.UtcNow < deadline)
            {
                if (!read.Wait(TimeSpan.FromSeconds(3)))
                {
                    process.StandardInput.Write("\n");
                    continue;
                }

                if (read.Result == null)
                {
                    break;
                }

                screen.AppendLine(read.Result);
                if (read.Result.Contains(text))
                {
                    return read.Result;
                }

                read = process.StandardOutput.ReadLineAsync();
            }

            throw new Xunit.Sdk.XunitException("no \"" + text + "\" in:\n" + screen);
        }
    }
}
