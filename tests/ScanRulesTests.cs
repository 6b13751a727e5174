using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Assets.Scripts.Components;
using Assets.Scripts.Components.ClientTasks;
using Assets.Scripts.Controllers.Applications;
using Renvetec.Api.Common;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What a scan sends and what it checks for removal: the walk of a library folder
    /// (ZappitiBusiness.ScanOptimized) and the stored paths that InternalScanTask checks.
    /// </summary>
    [Collection("Engine")]
    public class ScanRulesTests
    {
        /// <summary>
        /// A stored path is matched by its path and keeps its stored hash; a new video goes out once
        /// per content, under the folder's path with backslashes and the folder's media type; hidden
        /// files and other files stay out.
        /// </summary>
        [Fact]
        public void FolderWalkSendsEachNewVideoContentOnceAndKnowsStoredPaths()
        {
            string root = Directory.CreateTempSubdirectory().FullName;
            Directory.CreateDirectory(Path.Combine(root, "Sub"));
            File.WriteAllText(Path.Combine(root, "Known (2001).mkv"), "known");
            File.WriteAllText(Path.Combine(root, "New (2002).mkv"), "new");
            File.WriteAllText(Path.Combine(root, "New again.mkv"), "new");
            File.WriteAllText(Path.Combine(root, ".Hidden (2004).mkv"), "hidden");
            File.WriteAllText(Path.Combine(root, "Notes.txt"), "notes");
            File.WriteAllText(Path.Combine(root, "Sub", "Deep (2003).mp4"), "deep");
            var found = new Dictionary<string, NewMedia>();
            var movies = new Dictionary<string, string> { { @"\\nas\movies\Known (2001).mkv", "stored" } };
            var folder = new Folder { Path = @"\\nas\movies", Type = FolderType.Movies };

            var host = new GameObject("Scan");
            var instance = typeof(ZappitiController).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                var controller = host.AddComponent<ZappitiController>();
                controller.enabled = false;
                instance.SetValue(null, controller);
                controller.getHash = host.AddComponent<GetHashComponent>();
                var task = host.AddComponent<InternalScanTask>();
                UnityEngine.EngineLoop.Frame();
                var business = RulesTestEnvironment.Business;
                var scan = business.GetType().GetMethod("ScanOptimized");
                object[] args = { found, movies, new Dictionary<string, string>(), new Dictionary<string, string>(), folder, root, folder.Path, task, null, 0, new List<MediaScas>(), false, null };
                var walk = Task.Run(() => scan.Invoke(business, args));
                while (!walk.Wait(10))
                {
                    UnityEngine.EngineLoop.Frame();
                }

                Assert.False((bool)args[8]);
                Assert.Equal(2, (int)args[9]);
            }
            finally
            {
                instance.SetValue(null, null);
                UnityEngine.Object.DestroyImmediate(host);
            }

            Assert.Null(found["stored"]);
            var sent = found.Values.Where(media => media != null).OrderBy(media => media.Path).ToList();
            Assert.Equal(2, sent.Count);
            Assert.Matches(@"^\\\\nas\\movies\\New (\(2002\)|again)\.mkv$", sent[0].Path);
            Assert.Equal(@"\\nas\movies\Sub\Deep (2003).mp4", sent[1].Path);
            Assert.All(sent, media => Assert.Equal(MediaType.Movie, media.Type));
            Assert.Equal(3, sent[0].Size);
        }

        /// <summary>
        /// A stored path is checked for removal only when it has a hash that no file found carries:
        /// a moved file, found by its hash, is not.
        /// </summary>
        [Fact]
        public void OnlyStoredPathsWhoseHashWasNotFoundAreCheckedForRemoval()
        {
            var host = new GameObject("Scan");
            try
            {
                var task = host.AddComponent<InternalScanTask>();
                var stored = new List<Dictionary<string, string>>
                {
                    new Dictionary<string, string> { { "gone", "h1" }, { "moved", "h2" }, { "unhashed", string.Empty } },
                    new Dictionary<string, string> { { "episode gone", "h3" } }
                };
                var found = new Dictionary<string, NewMedia> { { "h2", new NewMedia { Path = "new place" } } };

                var check = typeof(InternalScanTask).GetMethod("GetPathsToCheck", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.Equal(new[] { "gone", "episode gone" }, (List<string>)check.Invoke(task, new object[] { stored, found }));
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(host);
            }
        }
    }
}
