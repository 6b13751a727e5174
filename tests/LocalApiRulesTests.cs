using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The local HTTP API on port 8990: the path names the request type, the JSON body becomes
    /// the request, and failures come back as HTTP status codes.
    /// </summary>
    [Collection("Engine")]
    public class LocalApiRulesTests
    {
        private static GameObject _service;

        private static HttpResponseMessage Post(string path, string body)
        {
            if (_service == null)
            {
                _service = new GameObject("LocalService");
                _service.AddComponent(RulesTestEnvironment.Internal("Assets.Scripts.Components.Service.ZappitiService"));
            }

            using (var client = new HttpClient())
            {
                for (int attempt = 0; ; attempt++)
                {
                    EngineLoop.Frame();
                    try
                    {
                        return client.PostAsync("http://127.0.0.1:8990" + path, new StringContent(body, Encoding.UTF8, "application/json")).Result;
                    }
                    catch (System.AggregateException) when (attempt < 50)
                    {
                        System.Threading.Thread.Sleep(100);
                    }
                }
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
    }
}
