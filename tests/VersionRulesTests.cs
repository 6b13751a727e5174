/*
 * Checks two pure rules with no engine state, and the class is not in the Engine collection.
 * IpInfoResult.IsJoinable compares the server's version and the app version it requires against
 * the app. UpdateHelper.GetLastVersion picks one version from an AvailableVersionResult for a
 * channel.
 */
using System;
using System.Reflection;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Results;
using Assets.Scripts.Helpers.UpdateHelpers;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Server/app version compatibility (app 4.27.278, servers need at least 4.27.276) and the
    /// choice of the newest version on an update channel.
    /// </summary>
    public class VersionRulesTests
    {
        /// <summary>
        /// A missing version on either side gives NotReachable. Server 4.27.275 is below the
        /// 4.27.276 minimum, so the server needs an update. A required app version of 4.27.279, or
        /// the two-part 4.28, is above the app's 4.27.278, so the app needs one even when the
        /// server is recent enough.
        /// </summary>
        [Theory]
        [InlineData(null, "4.27.0", Compatibility.NotReachable)]
        [InlineData("4.27.276", null, Compatibility.NotReachable)]
        [InlineData("4.27.276", "4.27.278", Compatibility.Ok)]
        [InlineData("4.27.275", "4.27.0", Compatibility.UpdateServerNeeded)]
        [InlineData("4.30.0", "4.27.279", Compatibility.UpdateUnityNeeded)]
        [InlineData("4.27.275", "4.28", Compatibility.UpdateUnityNeeded)]
        public void DiscoveredServerIsJoinableOnlyWhenBothSidesAreRecentEnough(string serverVersion, string appVersionRequired, Compatibility expected)
        {
            var server = new IpInfoResult { ServerVersion = serverVersion, UnityVersionRequired = appVersionRequired };

            // IsJoinable is a property computed from the two strings alone.
            Assert.Equal(expected, server.IsJoinable);
        }

        /// <summary>
        /// Versions compare part by part as numbers: Beta picks 4.29.10 over 4.29.9, and Stable
        /// picks 4.28.1 over 4.9.0. Nightly picks 4.30.0 because versions from more stable channels
        /// count too.
        /// </summary>
        [Theory]
        [InlineData(VersionChannel.Stable, "4.28.1")]
        [InlineData(VersionChannel.Beta, "4.29.10")]
        [InlineData(VersionChannel.Nightly, "4.30.0")]
        public void LastVersionIsTheHighestOnTheChannelOrAMoreStableOne(VersionChannel channel, string expected)
        {
            var factory = typeof(UpdateHelper).Assembly.GetType("Assets.Scripts.Helpers.UpdateHelpers.UpdateHelperFactory");
            // The factory is found by its full name, and its static Create is invoked with no
            // arguments to get the helper.
            var helper = (UpdateHelper)factory.GetMethod("Create", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
            var available = new AvailableVersionResult
            {
                Versions = new[]
                {
                    new VersionInfo { Version = "4.28.1", Channel = VersionChannel.Stable },
                    new VersionInfo { Version = "4.29.9", Channel = VersionChannel.Beta },
                    new VersionInfo { Version = "4.30.0", Channel = VersionChannel.Nightly },
                    new VersionInfo { Version = "4.29.10", Channel = VersionChannel.Beta },
                    new VersionInfo { Version = "4.9.0", Channel = VersionChannel.Stable },
                }
            };

            Assert.Equal(expected, helper.GetLastVersion(channel, available).Version);
        }
    }
}
