using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Xunit;

namespace Tests
{
    /// <summary>The program started as the README does and signed in, for the rules of its local API.</summary>
    public sealed class SignedInProgram : IDisposable
    {
        internal readonly PlayerSession Session = PlayerSession.SignedIn();

        public void Dispose()
        {
            this.Session.Dispose();
        }
    }

    /// <summary>
    /// The local HTTP API on port 8990: the path names the request type, the JSON body becomes
    /// the request, failures come back as HTTP status codes, and the cloud decides which keys
    /// are served.
    /// </summary>
    [Collection("Player")]
    public class LocalApiRulesTests : IClassFixture<SignedInProgram>
    {
        private readonly PlayerSession session;

        public LocalApiRulesTests(SignedInProgram program)
        {
            this.session = program.Session;
        }

        private static HttpResponseMessage Post(string path, string body)
        {
            using (var client = new HttpClient())
            {
                return client.PostAsync("http://127.0.0.1:8990" + path, new StringContent(body, Encoding.UTF8, "application/json")).Result;
            }
        }

        [Fact]
        public void PathSelectsTheOnMethodOfItsRequestType()
        {
            var response = Post("/Swagger", "{}");

            Assert.True(response.StatusCode == HttpStatusCode.OK, response.ReasonPhrase);
            using (var document = JsonDocument.Parse(response.Content.ReadAsStringAsync().Result))
            {
                var paths = document.RootElement.GetProperty("paths");
                Assert.Equal("Zappiti Player API", document.RootElement.GetProperty("info").GetProperty("title").GetString());
                Assert.True(paths.TryGetProperty("/Media", out _));
                Assert.True(paths.TryGetProperty("/Picture", out _));
                Assert.True(paths.TryGetProperty("/Swagger", out _));
            }
        }

        /// <summary>The document's strings are written as JSON strings, whatever they hold.</summary>
        [Fact]
        public void SwaggerStringsAreEscaped()
        {
            const string text = "a \"quoted\" C:\\path\nand a line";
            string node = new Assets.Scripts.Components.Service.Swagger.JsonNode().SetProperty("description", text).ToString();
            using (var document = JsonDocument.Parse(node))
            {
                Assert.Equal(text, document.RootElement.GetProperty("description").GetString());
            }
        }

        [Theory]
        [InlineData("/NoSuchCall", "{}", HttpStatusCode.NotFound)]
        [InlineData("/Swagger", "{not json", HttpStatusCode.InternalServerError)]
        public void UnknownCallOrUnreadableBodyAnswersWithAnErrorStatus(string path, string body, HttpStatusCode expected)
        {
            var response = Post(path, body);

            Assert.Equal(expected, response.StatusCode);
            if (expected == HttpStatusCode.NotFound)
                Assert.Equal("API call not found", response.ReasonPhrase);
        }

        /// <summary>The cloud stand-in's list refuses the first key and does not know the second.</summary>
        [Theory]
        [InlineData("b7e4d2c8-6f1a-4a3b-8c5d-0e9f1a2b3c4d")]
        [InlineData("0f3a5c7e-9b1d-4f2a-8c6e-1a3b5d7f9e20")]
        public void AKeyThatTheCloudDoesNotAllowGetsBadApiKey(string key)
        {
            var answer = LocalApiTests.Call("/Media", key, ",\"Id\":\"" + LocalApiTests.HarbourLights + "\"");

            Assert.Equal("BadApiKey", answer.GetProperty("ErrorCode").GetString());
            Assert.Equal(JsonValueKind.Null, answer.GetProperty("Media").ValueKind);
        }

        /// <summary>
        /// A cached poster's hash, asked with a path, from another type's folder, or for a type
        /// other than posters and backgrounds.
        /// </summary>
        [Theory]
        [InlineData("../Default-Poster/{0}", "Poster")]
        [InlineData("{0}", "Background")]
        [InlineData("{0}", "Logo")]
        public void APictureIsServedOnlyFromTheCacheFolderOfItsType(string hash, string type)
        {
            string poster = Path.GetFileName(Directory.GetFiles(Path.Combine(this.session.Folder, "data", "Default-Poster")).First()).Split('_')[0];

            var answer = LocalApiTests.Call("/Picture", LocalApiTests.Key, ",\"Hash\":\"" + string.Format(hash, poster) + "\",\"Type\":\"" + type + "\"");

            Assert.Equal(JsonValueKind.Null, answer.GetProperty("Data").ValueKind);
        }

        /// <summary>
        /// A media that the server does not know, a StartVideoEx that gives no folder to mount,
        /// and no request at all.
        /// </summary>
        [Theory]
        [InlineData("/StartVideo", ",\"MediaId\":\"00000000-0000-0000-0000-000000000001\"")]
        [InlineData("/StartVideoEx", ",\"MediaId\":\"" + LocalApiTests.HarbourLights + "\",\"DatabasePath\":\"\\\\\\\\127.0.0.1\\\\movies\\\\Harbour Lights (2011).mkv\"")]
        [InlineData("/StartVideoEx", null)]
        public void AVideoThatCannotBeFoundOrMountedIsNotStarted(string path, string fields)
        {
            var answer = fields == null ? LocalApiTests.Call(path, "null") : LocalApiTests.Call(path, LocalApiTests.Key, fields);

            Assert.Equal("Failed", answer.GetProperty("ErrorCode").GetString());
        }

        /// <summary>
        /// The start is handed to the player, which finds no file: the caller is told it started,
        /// and the player's screen tells that the file is missing.
        /// </summary>
        [Fact]
        public void StartVideoOfAMissingFileAnswersNoneAndThePlayerTellsItIsMissing()
        {
            var answer = LocalApiTests.Call("/StartVideo", LocalApiTests.Key, ",\"MediaId\":\"ad7f3001-6a67-4788-9764-c387c45d50e3\"");

            Assert.Equal("None", answer.GetProperty("ErrorCode").GetString());
            Assert.Contains(@"The file \\127.0.0.1\movies\The Long Orbit Return (202", this.session.Send(""));
            Assert.DoesNotContain("Return (2021).mkv'", this.session.Log);
        }

        /// <summary>
        /// Launching another app and the calls about the service app on a player device are not
        /// done on this machine (ZappitiBusiness.LaunchApp and the service's coroutines do nothing).
        /// </summary>
        [Theory]
        [InlineData("/LaunchApp", ",\"ApplicationName\":\"YouTube\"")]
        [InlineData("/LaunchApp", ",\"ApplicationName\":\"Kodi\"")]
        [InlineData("/CheckRenvetecService", "")]
        [InlineData("/InstallRenvetecService", "")]
        [InlineData("/StartRenvetecService", "")]
        public void LaunchAppAndTheServiceAppCallsAnswerFailed(string path, string fields)
        {
            Assert.Equal("Failed", LocalApiTests.Call(path, LocalApiTests.Key, fields).GetProperty("ErrorCode").GetString());
        }

        /// <summary>No player device answers on port 8080 here: the code reads that as playing.</summary>
        [Fact]
        public void IsPlayingIsTrueWhenThePlayerDeviceGivesNoAnswer()
        {
            var answer = LocalApiTests.Call("/IsPlaying", LocalApiTests.Key, "");

            Assert.Equal("None", answer.GetProperty("ErrorCode").GetString());
            Assert.True(answer.GetProperty("IsPlaying").GetBoolean());
        }
    }
}
