/*
 * Drives sign-in through the fixture's SignIn, which runs the given auth steps in order with one
 * AuthSequenceContext against a fresh MediaServerFixture and returns a ConnectErrorEnum. Each test
 * first sets the shared MediaServerFixture.Configuration. It then checks the result, the context,
 * the stored AuthKey and the fixture's Settings.
 */
using System;
using Assets.Scripts.Business.Auth;
using Assets.Scripts.Business.Auth.Steps;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Signing in to the media server through the program's auto-connect steps, up to the ones
    /// that need the views.
    /// </summary>
    [Collection("Engine")]
    public class ServerJobsSignInTests : IDisposable
    {
        private readonly MediaServerFixture server = new MediaServerFixture();

        public void Dispose()
        {
            this.server.Dispose();
        }

        [Fact]
        public void SignInWithThePasswordReachesTheSettingsAndKeepsTheServerKey()
        {
            // The password goes where the key is kept. After a successful token step AuthKey holds
            // the server's Key instead, as the third assertion checks.
            MediaServerFixture.Configuration.AuthKey = MediaServerFixture.Password;
            var context = new AuthSequenceContext();

            // The settings step comes last, so MediaServerFixture.Settings holds what it fetched.
            var result = this.server.SignIn(context,
                new CheckConfigurationAuthStep(),
                new CheckAliveServerAuthStep(),
                new UpdateVersionAuthStep(),
                new CheckTokenAuthStep(),
                new CheckAndMigrateDatabaseAuthStep(),
                new GetSettingsAuthStep());

            Assert.Equal(ConnectErrorEnum.None, result);
            Assert.Equal("4.27.280", context.IsAliveInformation.ServerVersion);
            Assert.Equal(MediaServerFixture.Key, MediaServerFixture.Configuration.AuthKey);
            var settings = MediaServerFixture.Settings;
            Assert.Equal(new[] { @"\\127.0.0.1\movies", @"\\127.0.0.1\tvshows" }, Array.ConvertAll(settings.Folders, f => f.Path));
        }

        [Fact]
        public void WrongPasswordFailsTheTokenStepAndKeepsTheStoredOne()
        {
            MediaServerFixture.Configuration.AuthKey = "not-the-password";

            // Only the alive and token steps run, so the AuthFailed result can only come from the
            // token step.
            var result = this.server.SignIn(new AuthSequenceContext(), new CheckAliveServerAuthStep(), new CheckTokenAuthStep());

            Assert.Equal(ConnectErrorEnum.AuthFailed, result);
            // A failed token step leaves the stored value untouched.
            Assert.Equal("not-the-password", MediaServerFixture.Configuration.AuthKey);
        }

        [Fact]
        public void NoServerOnThePortMakesItUnreachable()
        {
            // FreePort gives a port with nothing listening, so the alive step fails first and
            // IsAliveInformation stays null.
            MediaServerFixture.Configuration.Port = MediaServerFixture.FreePort();
            var context = new AuthSequenceContext();

            var result = this.server.SignIn(context, new CheckAliveServerAuthStep(), new CheckTokenAuthStep());

            Assert.Equal(ConnectErrorEnum.UnreachableServer, result);
            Assert.Null(context.IsAliveInformation);
        }
    }
}
