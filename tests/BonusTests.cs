using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A movie's trailer and bonus videos from its Options menu, against the media server stand-in
    /// and the video site's search that its proxy answers; a video opens with the system's open.
    /// </summary>
    [Collection("Player")]
    public class BonusTests
    {
        [Fact]
        public void TheTrailerAndABonusVideoOpenOnTheVideoSite()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            session.Send(Options(11, "Submit"));
            Assert.Contains("open: 'http://www.youtube.com/watch?v=hLt2011trlr'", session.Log);

            Assert.Contains("> Bloopers : 2\n", Screen(session.Send(Options(12))));
            Assert.Contains("> Harbour lights bloopers on ...\n  Harbour lights gag reel mar...\n", Screen(session.Send("Submit", "Submit")));
            Assert.Contains("open: 'http://www.youtube.com/watch?v=hLt2011blp1'", session.Log);
        }

        [Fact]
        public void ATitleWithoutTrailerOnTheServerShowsTrailerNotFound()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("No trailer found", session.Send(Options(11, "Submit", "Right")));
            Assert.DoesNotContain("open:", session.Log);
        }

        /// <summary>
        /// The lines that open the selection's Options menu and go down that many items to run
        /// one, after the lines given first.
        /// </summary>
        private static string[] Options(int downs, params string[] before)
        {
            return before.Concat(new[] { "Options" }).Concat(Enumerable.Repeat("Down", downs)).Concat(new[] { "Submit" }).ToArray();
        }

        private static string Screen(string printed)
        {
            return printed.Replace("\r", string.Empty);
        }
    }
}
