using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Auth;
using Assets.Scripts.Business.Auth.Steps;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers.Applications;
using Renvetec.Api.Common.UdpMessage;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// The media server stand-in on a free loopback port with a fresh copy of the example library,
    /// the program's configuration pointed at it (signed in as Alice on her "Home" collection),
    /// and the objects that the program's coroutines run on. One per test.
    /// </summary>
    internal sealed class MediaServerFixture : IDisposable
    {
        public const string Email = "alice@example.org";
        public const string Password = "alice-secret";
        public const string Key = "db28a5b8-a1fd-4f5f-956a-dd380f1f54e3";
        public const string HomeCollection = "b65bbf74-9f3f-4f4d-8b4c-bca429e0bbf5";

        private static readonly Assembly Program = typeof(AuthSequence).Assembly;
        private readonly IDisposable server;
        private readonly GameObject host;
        private readonly Dictionary<PropertyInfo, object> saved;
        private readonly object savedSettings;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void KeepDataInTemp()
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")))
            {
                Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "server-jobs-" + Guid.NewGuid().ToString("N")));
            }
        }

        public MediaServerFixture()
        {
            this.Port = FreePort();
            MediaServer.Program.CertificateAuthorityFile = Path.Combine(Path.GetTempPath(), "server-jobs-" + Guid.NewGuid().ToString("N") + ".pem");
            this.server = MediaServer.Program.Start(this.Port, Path.Combine(AppContext.BaseDirectory, "library", "library.json"));

            // The program's configuration and settings are shared by every test: put back on Dispose.
            var configuration = Configuration;
            this.saved = Settable.ToDictionary(p => p, p => p.GetValue(configuration));
            this.savedSettings = SettingsProperty.GetValue(Business);
            configuration.Ip = "127.0.0.1";
            configuration.Port = this.Port;
            configuration.Email = Email;
            configuration.AuthKey = Key;
            configuration.LastCollectionUsed = HomeCollection;
            configuration.ServerRuntimeType = ServerRuntimeType.Renvetec_V4;
            configuration.IsOffline = false;

            // What the scene gives the program: the auth view and the media center controller,
            // disabled so that their Start (which loads views) does not run.
            this.host = new GameObject("ServerJobs");
            var sequence = this.host.AddComponent<AuthSequence>();
            sequence.enabled = false;
            typeof(AuthSequence).GetProperty("Instance").SetValue(null, sequence);
            var controller = this.host.AddComponent<ZappitiController>();
            controller.enabled = false;
            typeof(ZappitiController).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, controller);
        }

        public int Port { get; }

        private static PropertyInfo[] Settable
        {
            get { return typeof(Configuration).GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0).ToArray(); }
        }

        /// <summary>ZappitiBusiness.Instance.Settings.</summary>
        public static Renvetec.Api.Common.Settings Settings
        {
            get { return (Renvetec.Api.Common.Settings)SettingsProperty.GetValue(Business); }
        }

        private static PropertyInfo SettingsProperty
        {
            get { return Business.GetType().GetProperty("Settings"); }
        }

        public static Configuration Configuration
        {
            get { return (Configuration)Business.GetType().GetProperty("Configuration").GetValue(Business); }
        }

        /// <summary>A free loopback port whose next port, the proxy's, is free too.</summary>
        public static int FreePort()
        {
            while (true)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                var next = (TcpListener)null;
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                try
                {
                    next = new TcpListener(IPAddress.Loopback, port + 1);
                    next.Start();
                    return port;
                }
                catch (SocketException)
                {
                }
                finally
                {
                    next?.Stop();
                    probe.Stop();
                }
            }
        }

        /// <summary>ZappitiBusiness.Instance (internal to the program).</summary>
        public static object Business
        {
            get { return Program.GetType("Assets.Scripts.Business.ZappitiBusiness").GetProperty("Instance").GetValue(null); }
        }

        /// <summary>
        /// Calls ZappitiClient's request method of that name whose leading parameters take args
        /// (optional ones left at their defaults), runs it on the frame loop and returns what its
        /// callback got.
        /// </summary>
        public T Client<T>(string method, params object[] args) where T : class
        {
            T result = null;
            Action<T> onResult = r => result = r;
            var all = args.Concat(new object[] { onResult }).ToArray();
            var info = Program.GetType("Assets.Scripts.Business.ZappitiClient")
                .GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                .Single(m => m.Name == method && Fits(m.GetParameters(), all));
            var parameters = info.GetParameters();
            var values = parameters.Select((p, i) => i < all.Length ? all[i] : p.DefaultValue).ToArray();
            this.Run((IEnumerator)info.Invoke(null, values));
            return result;
        }

        /// <summary>
        /// Runs the steps in order as AuthSequence.StartSequence does: each starts as Failed and
        /// the first that does not end in None stops the run. Returns the last step's result.
        /// </summary>
        public ConnectErrorEnum SignIn(AuthSequenceContext context, params IAuthStep[] steps)
        {
            context.Configuration = Configuration;
            foreach (var step in steps)
            {
                context.CurrentConnectError = ConnectErrorEnum.Failed;
                this.Run(step.DoWork(context));
                if (context.CurrentConnectError != ConnectErrorEnum.None)
                {
                    break;
                }
            }
            return context.CurrentConnectError;
        }

        public void Dispose()
        {
            this.server.Dispose();
            foreach (var entry in this.saved)
            {
                entry.Key.SetValue(Configuration, entry.Value);
            }
            SettingsProperty.SetValue(Business, this.savedSettings);
            UnityEngine.Object.DestroyImmediate(this.host);
            typeof(AuthSequence).GetProperty("Instance").SetValue(null, null);
            typeof(ZappitiController).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Starts the routine on the auth view and runs frames until done, or 30 s have passed.
        /// </summary>
        internal void Run(IEnumerator routine)
        {
            bool ended = false;
            AuthSequence.Instance.StartCoroutine(Then(routine, () => ended = true));
            var clock = Stopwatch.StartNew();
            while (!ended && clock.Elapsed < TimeSpan.FromSeconds(30))
            {
                EngineLoop.Frame();
            }
        }

        private static IEnumerator Then(IEnumerator routine, Action then)
        {
            yield return routine;
            then();
        }

        private static bool Fits(ParameterInfo[] parameters, object[] args)
        {
            return parameters.Length >= args.Length &&
                   parameters.Skip(args.Length).All(p => p.IsOptional) &&
                   args.Select((a, i) => a == null || parameters[i].ParameterType.IsInstanceOfType(a)).All(x => x);
        }
    }
}
