using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers.PlayerHelpers;
using Renvetec.Api.Common;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The local API on port 8990 of the program started as the README does, called as another app
    /// calls it, with an API key that the cloud stand-in allows.
    /// </summary>
    [Collection("Player")]
    public class LocalApiTests
    {
        public const string Key = "5c3e9a1f-2b7d-4e60-9f4a-8d1b6c2e7a90";
        public const string HarbourLights = "43863188-8728-4f58-b086-4d7366b5400f";
        private const string MoviesMenu = "1e429044-0343-4f4f-acff-1bd2e9d28c91";

        /// <summary>Posts the JSON body to the path; the answer's JSON, or its status when not 200.</summary>
        public static JsonElement Call(string path, string body)
        {
            using (var client = new HttpClient())
            {
                var response = client.PostAsync("http://127.0.0.1:8990" + path, new StringContent(body, Encoding.UTF8, "application/json")).Result;
                Assert.True(response.IsSuccessStatusCode, path + ": " + (int)response.StatusCode + " " + response.ReasonPhrase);
                return JsonDocument.Parse(response.Content.ReadAsStringAsync().Result).RootElement.Clone();
            }
        }

        public static JsonElement Call(string path, string key, string fields)
        {
            return Call(path, "{\"ApiKey\":\"" + key + "\"" + fields + "}");
        }

        [Fact]
        public void AnotherAppGetsTheConnectionOnceSignedInAndReadsMenusMediaAndPictures()
        {
            using var session = new PlayerSession();
            Assert.Equal("None", Call("/IsAlive", Key, "").GetProperty("ErrorCode").GetString());
            Assert.Equal("NotLogged", Call("/ConnectionDetails", Key, "").GetProperty("ErrorCode").GetString());

            Assert.Contains("Sagas", session.Send(PlayerSession.SignIn));
            var connection = Call("/ConnectionDetails", Key, "");
            Assert.Equal("None", connection.GetProperty("ErrorCode").GetString());
            Assert.Equal("alice@example.org", connection.GetProperty("Email").GetString());
            Assert.Equal(MediaServerFixture.HomeCollection, connection.GetProperty("Collection").GetString());
            Assert.Equal(8777, connection.GetProperty("ServerPort").GetInt32());

            var movies = Call("/Menu", Key, ",\"Id\":\"" + MoviesMenu + "\"").GetProperty("Menu").GetProperty("Buttons");
            var harbourLights = movies.EnumerateArray().Single(b => b.GetProperty("Id").GetString() == HarbourLights);
            Assert.Equal("Harbour Lights", harbourLights.GetProperty("Text").GetString());
            Assert.Equal("Ada Brenner", Call("/Media", Key, ",\"Id\":\"" + HarbourLights + "\"").GetProperty("Media").GetProperty("Directors")[0].GetString());

            // The poster that the home menu cached.
            string hash = harbourLights.GetProperty("Image").GetString();
            var picture = Call("/Picture", Key, ",\"Hash\":\"" + hash + "\",\"Type\":\"Poster\"").GetProperty("Data").GetBytesFromBase64();
            Assert.Equal(File.ReadAllBytes(Directory.GetFiles(Path.Combine(session.Folder, "data", "Default-Poster"), hash + "*").Single()), picture);
        }

        /// <summary>
        /// StartVideoEx names the server, account and collection (here Bob's, shared with Alice)
        /// and the media's share: the program fetches the media there, mounts the share and hands
        /// the file to the open stand-in; LastMedia then tells that media.
        /// </summary>
        [Fact]
        public void StartVideoExPlaysAMediaOfTheCollectionItNamesAndLastMediaTellsIt()
        {
            using var session = PlayerSession.SignedIn();
            string authKey = Call("/ConnectionDetails", Key, "").GetProperty("AuthKey").GetString();

            var answer = Call("/StartVideoEx", Key, ",\"AuthKey\":\"" + authKey + "\",\"Collection\":\"3be73376-c020-4e04-8750-949475c878d6\",\"Ip\":\"127.0.0.1\",\"Port\":8777,"
                + "\"MediaId\":\"8d9a12b4-987e-4330-96fa-38aa8982b904\",\"DatabasePath\":\"\\\\\\\\127.0.0.1\\\\movies\\\\Quiet Valley (2009).mkv\",\"Folder\":{\"Path\":\"\\\\\\\\127.0.0.1\\\\movies\",\"Host\":\"127.0.0.1\"}");

            Assert.Equal("None", answer.GetProperty("ErrorCode").GetString());
            session.Send();
            Assert.Contains("/movies/Quiet Valley (2009).mkv'", session.Log);
            Assert.Equal("Quiet Valley", Call("/LastMedia", Key, "").GetProperty("Media").GetProperty("Title").GetString());
        }

        /// <summary>
        /// AbstractPlayerHelper.PlayRemote has no caller in the code: run here as a caller would, on
        /// this process's engine, with the program's own API (127.0.0.1) as the device. The device
        /// accepts the program's key, fetches the media from its server, mounts the library's share
        /// and hands the file to the open stand-in.
        /// </summary>
        [Fact]
        public void PlayRemoteAsksTheDeviceAtThatAddressToStartTheVideo()
        {
            using var session = PlayerSession.SignedIn();
            var business = RulesTestEnvironment.Business;
            var settings = business.GetType().GetProperty("Settings");
            var settingsBefore = settings.GetValue(business);
            var instance = typeof(RootController).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            var host = new GameObject("Caller");
            try
            {
                var folder = new Folder { Path = @"\\127.0.0.1\movies", Host = "127.0.0.1" };
                settings.SetValue(business, new Settings { Folders = new[] { folder } });
                var root = host.AddComponent<RootController>();
                root.enabled = false;
                instance.SetValue(null, root);
                int mediaCalls = session.ServerOutput.Split("/api/1.2/Media\n").Length;

                Assets.Scripts.API.StartVideoExResult result = null;
                bool ended = false;
                var play = PlayerHelperFactory.Create().PlayRemote(new Guid(HarbourLights), folder.Path + @"\Harbour Lights (2011).mkv", "127.0.0.1", r => result = r);
                root.StartCoroutine(Then(play, () => ended = true));
                for (var clock = System.Diagnostics.Stopwatch.StartNew(); !ended && clock.Elapsed < TimeSpan.FromSeconds(30);)
                {
                    EngineLoop.Frame();
                }

                Assert.Equal(Assets.Scripts.API.ErrorCode.None, result.ErrorCode);
                Assert.Equal(mediaCalls + 1, session.ServerOutput.Split("/api/1.2/Media\n").Length);
                session.Send();
                Assert.Contains("/movies/Harbour Lights (2011).mkv'", session.Log);
            }
            finally
            {
                instance.SetValue(null, null);
                UnityEngine.Object.DestroyImmediate(host);
                settings.SetValue(business, settingsBefore);
            }
        }

        private static IEnumerator Then(IEnumerator routine, Action then)
        {
            yield return routine;
            then();
        }
    }
}
