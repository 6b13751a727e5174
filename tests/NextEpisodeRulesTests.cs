using System;
using System.Collections;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The next episode that the next-episode card offers (ZappitiController.LaunchNextEpisode):
    /// the server's NextEpisode, the following episode in the show's season order.
    /// </summary>
    [Collection("Engine")]
    public class NextEpisodeRulesTests : IDisposable
    {
        private readonly MediaServerFixture server = new MediaServerFixture();

        public void Dispose()
        {
            this.server.Dispose();
        }

        private NextEpisodeResult Next(string episode)
        {
            NextEpisodeResult result = null;
            Action<NextEpisodeResult> onResult = r => result = r;
            var client = RulesTestEnvironment.Internal("Assets.Scripts.Business.ZappitiClient");
            this.server.Run((IEnumerator)client.GetMethod("GetNextEpisode").Invoke(null, new object[] { onResult, new Guid(episode) }));
            return result;
        }

        /// <summary>A season's last episode is followed by the next season's first.</summary>
        [Theory]
        [InlineData("1b8cd834-ec5e-4995-bd3c-7d0899c7b237", "dd85249c-30a3-451f-a929-ae132b7898ea", "Spare Bulbs")]
        [InlineData("dd85249c-30a3-451f-a929-ae132b7898ea", "e4646eff-83a4-4973-9199-b7893a3f541d", "The Storm Log")]
        public void TheNextEpisodeFollowsTheSeasonsInOrder(string episode, string next, string title)
        {
            var result = this.Next(episode);

            Assert.Equal(ErrorCode.Success, result.ErrorCode);
            Assert.Equal(new Guid(next), result.NextEpisode.Id);
            Assert.Equal(title, result.NextEpisode.Text);
        }

        /// <summary>The show's last episode and a movie have none.</summary>
        [Theory]
        [InlineData("edf7eadf-f73c-4851-9cbb-2eb442c6a021")]
        [InlineData("43863188-8728-4f58-b086-4d7366b5400f")]
        public void TheLastEpisodeOrAMovieHasNoNextEpisode(string media)
        {
            var result = this.Next(media);

            Assert.Equal(ErrorCode.EPISODE_NOT_FOUND, result.ErrorCode);
            Assert.Null(result.NextEpisode);
        }
    }
}
