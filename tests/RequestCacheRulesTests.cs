/*
 * Tests the client type's request path through reflection. It checks the server address the client
 * derives from the shared configuration, the POST it sends to a loopback HttpListener, and the
 * cached answer it replays once the configuration is switched offline. LoopbackServer takes a free
 * port, serves each request on a background thread and records the last path and body. The tests
 * read those after the IsAlive helper has pumped the client's coroutine to its end. Every test
 * puts back the configuration fields it changes, because that configuration is shared across the
 * Engine collection.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Renvetec.Api.Common.Results;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Server calls: where a request is posted, and how answers are cached and replayed offline.
    /// </summary>
    [Collection("Engine")]
    public class RequestCacheRulesTests
    {
        /// <summary>
        /// Looked up by its full name through RulesTestEnvironment.Internal, so its members are
        /// reached only by reflection or RulesTestEnvironment.Call, not by typed calls.
        /// </summary>
        private static readonly Type Client = RulesTestEnvironment.Internal("Assets.Scripts.Business.ZappitiClient");

        /// <summary>Stands in for the media server on loopback: records each call and answers with a fixed body.</summary>
        private sealed class LoopbackServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            public readonly int Port;
            public string LastPath;
            public string LastBody;

            public LoopbackServer(string answer)
            {
                // Binding to port 0 lets the operating system pick a free port. The probe is
                // stopped at once so HttpListener can take that same port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
                _listener.Start();
                // Close makes the blocking GetContext throw, and the catch returns so the thread
                // ends instead of looping. IsBackground keeps it from holding the process open.
                new Thread(() =>
                {
                    while (_listener.IsListening)
                    {
                        try
                        {
                            var context = _listener.GetContext();
                            // Both fields are set before the response is closed, so they are
                            // already in place when the client receives its answer and the test
                            // reads them.
                            LastPath = context.Request.Url.AbsolutePath;
                            LastBody = new StreamReader(context.Request.InputStream).ReadToEnd();
                            // Every request gets the same body, whatever its path, so one server
                            // can answer any function.
                            var bytes = Encoding.UTF8.GetBytes(answer);
                            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                            context.Response.Close();
                        }
                        catch (Exception)
                        {
                            return;
                        }
                    }
                }) { IsBackground = true }.Start();
            }

            public void Dispose()
            {
                _listener.Close();
            }
        }

        /// <summary>
        /// Runs the client's IsAlive coroutine on the test thread by calling MoveNext until it
        /// ends, sleeping 5 ms between steps. answered reports whether the callback fired at all.
        /// The result stays null when it did not.
        /// </summary>
        private static IsAliveResult IsAlive(int port, out bool answered)
        {
            IsAliveResult result = null;
            var got = false;
            // The callback writes into locals captured by the lambda, which is how the values get
            // out once the loop finishes.
            var run = (IEnumerator)RulesTestEnvironment.Call(Client, "IsAlive", "127.0.0.1", port, (Action<IsAliveResult>)(r => { result = r; got = true; }));
            while (run.MoveNext())
                Thread.Sleep(5);
            answered = got;
            return result;
        }

        [Theory]
        [InlineData("10.0.0.5", 8990, "http://10.0.0.5:8990/api/1.2/")]
        [InlineData("media.example", 443, "https://media.example:443/api/1.2/")]
        [InlineData(null, 8990, null)]
        [InlineData("10.0.0.5", 0, null)]
        public void ServerAddressUsesHttpsOnlyOnPort443(string ip, int port, string expected)
        {
            // Configuration is shared state, so the old Ip and Port are kept and the finally block
            // puts them back even when the assertion fails.
            var configuration = RulesTestEnvironment.Configuration;
            var ipBefore = configuration.Ip;
            var portBefore = configuration.Port;
            try
            {
                configuration.Ip = ip;
                configuration.Port = port;
                Assert.Equal(expected, Client.GetProperty("Api").GetValue(null));
            }
            finally
            {
                configuration.Ip = ipBefore;
                configuration.Port = portBefore;
            }
        }

        [Fact]
        public void RequestIsPostedAsJsonToTheFunctionNamedAfterItsType()
        {
            using (var server = new LoopbackServer("{\"ServerVersion\":\"4.27.300\"}"))
            {
                // The answered flag is discarded; the path and body assertions already show that
                // the call arrived.
                var result = IsAlive(server.Port, out _);

                // The function name IsAlive is appended to the same /api/1.2/ prefix that Api
                // builds.
                Assert.Equal("/api/1.2/IsAlive", server.LastPath);
                // Spaces are stripped so the match does not depend on how the serializer spaces
                // the JSON.
                Assert.Contains("\"ApiKey\":\"00000000-0000-0000-0000-000000000000\"", server.LastBody.Replace(" ", ""));
                Assert.Equal("4.27.300", result.ServerVersion);
            }
        }

        [Fact]
        public void OfflineTheLastAnswerToTheSameRequestIsReplayedAndOthersGetNothing()
        {
            var configuration = RulesTestEnvironment.Configuration;
            // A random version lets the replayed answer be told apart from one cached by an
            // earlier run.
            var version = "4.27." + new Random().Next(1000, 9999);
            int port;
            using (var server = new LoopbackServer("{\"ServerVersion\":\"" + version + "\"}"))
            {
                port = server.Port;
                // This first call is made online and leaves its answer in the cache. The server is
                // disposed before going offline, so any later answer can only come from the cache.
                IsAlive(port, out _);
            }

            try
            {
                configuration.IsOffline = true;
                // Same request to the same port as the cached one, so its last answer is replayed.
                var replayed = IsAlive(port, out _);
                bool settingsAnswered = false;
                // GetSettings was never answered here, so offline there is nothing to replay and
                // its callback must not fire. The loop needs no sleep because no network call is
                // expected.
                var run = (IEnumerator)RulesTestEnvironment.Call(Client, "GetSettings", (Action<SettingsResult>)(r => settingsAnswered = true));
                while (run.MoveNext())
                {
                }

                Assert.Equal(version, replayed.ServerVersion);
                Assert.False(settingsAnswered);
            }
            finally
            {
                // Reset in finally so a failed assertion does not leave later tests in the
                // collection offline.
                configuration.IsOffline = false;
            }
        }
    }
}
