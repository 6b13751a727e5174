using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The tests that start the program as the README does share its fixed ports (8777, 8778 and
    /// its local API's 8990): they run one after another, apart from the other tests, so that
    /// they may also run this process's engine.
    /// </summary>
    [CollectionDefinition("Player", DisableParallelization = true)]
    public class PlayerCollection
    {
    }

    /// <summary>
    /// The program as the README starts it: the media server stand-in on port 8777 (its proxy on
    /// 8778) and the player, both child processes with a fresh folder of their own, and the screens
    /// that the player prints.
    /// </summary>
    internal sealed class PlayerSession : IDisposable
    {
        /// <summary>The README's first-start input, from the language list to the home menu.</summary>
        public static readonly string[] SignIn =
        {
            "Down", "Submit", "Left", "Submit", "type alice@example.org", "Return", "Down", "type alice-secret", "Return", "Down", "Submit", "Submit",
        };

        private readonly Process server;
        private readonly StringBuilder output = new StringBuilder();
        private readonly StringBuilder serverOutput = new StringBuilder();
        private readonly StringBuilder log = new StringBuilder();
        private int headers;

        /// <summary>A first start, on the language choice; the stand-in loads the library file given, else its own.</summary>
        internal PlayerSession(string library = null)
        {
            this.Folder = Directory.CreateTempSubdirectory().FullName;
            this.server = Start("MediaServer.dll", this.Folder, null, "8777" + (library == null ? string.Empty : " " + library));
            this.server.OutputDataReceived += (sender, e) => { lock (this.serverOutput) { this.serverOutput.AppendLine(e.Data); } };
            this.server.BeginOutputReadLine();
            try
            {
                this.WaitFor(() => this.ServerOutput.Contains("proxy"), "the media server stand-in");
                this.StartPlayer();
            }
            catch
            {
                this.Player?.Kill();
                this.server.Kill();
                throw;
            }
        }

        /// <summary>The folder of this run: the stand-in's files and the player's data folder ("data").</summary>
        public string Folder { get; }

        public Process Player { get; private set; }

        /// <summary>Everything the player printed so far.</summary>
        public string Output
        {
            get { lock (this.output) { return this.output.ToString(); } }
        }

        /// <summary>The player's log (its standard error) so far.</summary>
        public string Log
        {
            get { lock (this.log) { return this.log.ToString(); } }
        }

        /// <summary>What the media server stand-in printed so far.</summary>
        public string ServerOutput
        {
            get { lock (this.serverOutput) { return this.serverOutput.ToString(); } }
        }

        /// <summary>A first start signed in as Alice, on the home menu.</summary>
        public static PlayerSession SignedIn(string library = null)
        {
            var session = new PlayerSession(library);
            try
            {
                Assert.Contains("Sagas", session.Send(SignIn));
                return session;
            }
            catch
            {
                session.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Feeds the lines and returns the screens printed for them, once the last one is printed
        /// (a blank line after them, which presses nothing, shows when it is). A blank line of its
        /// own shows the screen again.
        /// </summary>
        public string Send(params string[] lines)
        {
            int start;
            lock (this.output)
            {
                start = this.output.Length;
            }

            int expected = this.headers + lines.Length + 1;
            foreach (string line in lines)
            {
                this.Player.StandardInput.WriteLine(line);
            }

            this.Player.StandardInput.WriteLine();
            this.Player.StandardInput.Flush();
            this.WaitFor(() => this.headers >= expected || this.Player.HasExited, "the screens of " + string.Join(", ", lines));
            string printed = this.Output.Substring(start);
            return printed.Substring(0, printed.LastIndexOf("--- ", StringComparison.Ordinal));
        }

        /// <summary>
        /// Ends the input, which ends the program, stops the stand-in when asked, and starts the
        /// program again on the same data folder; returns what the new start printed.
        /// </summary>
        public string Restart(bool stopServer = false)
        {
            this.Player.StandardInput.Close();
            Assert.True(this.Player.WaitForExit(60000));
            if (stopServer)
            {
                this.StopServer();
            }

            int start = this.Output.Length;
            this.StartPlayer();
            return this.Output.Substring(start);
        }

        /// <summary>Stops the media server stand-in while the program goes on.</summary>
        public void StopServer()
        {
            this.server.Kill();
            this.server.WaitForExit();
        }

        /// <summary>Ends the input, which ends the program, and stops the stand-in.</summary>
        public void Dispose()
        {
            try
            {
                this.Player.StandardInput.Close();
                this.Player.WaitForExit(60000);
            }
            finally
            {
                this.Player.Kill();
                this.server.Kill();
            }
        }

        private void StartPlayer()
        {
            int started = this.headers;
            var player = Start("player.dll", Path.Combine(this.Folder, "data"), Path.Combine(this.Folder, "media-server-stand-in-ca.pem"));
            player.OutputDataReceived += (sender, e) =>
            {
                lock (this.output)
                {
                    this.output.AppendLine(e.Data);
                    this.headers += e.Data != null && e.Data.StartsWith("--- ", StringComparison.Ordinal) ? 1 : 0;
                }
            };
            player.ErrorDataReceived += (sender, e) => { lock (this.log) { this.log.AppendLine(e.Data); } };
            player.BeginOutputReadLine();
            this.Player = player;
            this.WaitFor(() => this.headers > started, "the start screen");
        }

        /// <summary>
        /// Runs a program of the output folder from the repository root with its data folder, and
        /// through the media server stand-in's proxy, certificate authority and shares when an
        /// authority is given.
        /// </summary>
        internal static Process Start(string program, string data, string authority, string arguments = "")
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
            start.Environment["PATH"] = Path.Combine(root, "stubs", "bin") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            if (authority != null)
            {
                start.Environment["HTTP_PROXY"] = "http://127.0.0.1:8778";
                start.Environment["HTTPS_PROXY"] = "http://127.0.0.1:8778";
                start.Environment["NO_PROXY"] = "127.0.0.1,localhost";
                start.Environment["SSL_CERT_FILE"] = authority;
                start.Environment["MEDIA_SERVER_SHARES"] = Path.Combine(Path.GetDirectoryName(authority), "media-server-stand-in-shares");
            }

            Process process = Process.Start(start);
            process.BeginErrorReadLine();
            return process;
        }

        private void WaitFor(Func<bool> done, string what)
        {
            var deadline = DateTime.UtcNow.AddMinutes(3);
            while (!done())
            {
                if (DateTime.UtcNow > deadline)
                {
                    throw new Xunit.Sdk.XunitException("no " + what + " in:\n" + this.Output);
                }

                Thread.Sleep(100);
            }
        }
    }
}
