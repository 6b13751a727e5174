using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using Assets.Scripts.Controllers;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The player device on port 8080 (stubs/PlayerDevice) as far as the code reaches its
    /// remote-control service: the virtual remote has no opener (see the README), but the local API
    /// asks the device whether a video plays and the program presses a key on it to simulate
    /// activity.
    /// </summary>
    [Collection("Player")]
    public class PlayerDeviceTests
    {
        [Fact]
        public void TheProgramAsksTheDeviceWhetherAVideoPlaysAndPressesAKeyOnIt()
        {
            using var session = new PlayerSession();
            using Process device = PlayerSession.Start("PlayerDevice.dll", session.Folder, null);
            var received = new StringBuilder();
            device.ErrorDataReceived += (sender, e) => { lock (received) { received.AppendLine(e.Data); } };
            var instance = typeof(RootController).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            var host = new GameObject("Caller");
            try
            {
                Assert.StartsWith("Player device stand-in", device.StandardOutput.ReadLine());
                Assert.False(LocalApiTests.Call("/IsPlaying", LocalApiTests.Key, "").GetProperty("IsPlaying").GetBoolean());

                var root = host.AddComponent<RootController>();
                root.enabled = false;
                instance.SetValue(null, root);
                bool ended = false;
                root.StartCoroutine(Then(root.SimulateUserActivityOnPlayer(), () => ended = true));
                for (var clock = Stopwatch.StartNew(); !ended && clock.Elapsed < TimeSpan.FromSeconds(30);)
                {
                    EngineLoop.Frame();
                }

                lock (received)
                {
                    Assert.Equal("key KEYCODE_UNKNOWN\n", received.ToString().Replace("\r", string.Empty));
                }
            }
            finally
            {
                instance.SetValue(null, null);
                UnityEngine.Object.DestroyImmediate(host);
                device.Kill();
            }
        }

        private static IEnumerator Then(IEnumerator routine, Action then)
        {
            yield return routine;
            then();
        }
    }
}
