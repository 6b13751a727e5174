/*
 * Drives the cache manager view and ZappitiController.ClearCache through the engine loop against
 * real files under Application.persistentDataPath, then checks what is left on disk and what the
 * view shows. Both tests create their files before acting and remove them or their hosts in
 * finally blocks, so later tests in the shared Engine collection start from the same folder state.
 * The second test reaches the controller's private singleton and state through reflection. Run
 * pumps frames with short sleeps so the clear has time to complete before the files are checked.
 */
using System.IO;
using System.Reflection;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.UI;
using Renvetec.Api.Common.Results;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Clearing the caches: a line of the cache manager view clears the files directly in its
    /// folders, and the settings' full clear (ZappitiController.ClearCache) empties the data folder
    /// and the picture and request caches once no task is under way.
    /// </summary>
    [Collection("Engine")]
    public class CacheRulesTests
    {
        [Fact]
        public void ACacheLineClearsOnlyTheFilesDirectlyInItsFoldersAndShowsTheNewSize()
        {
            // The kept subfolder holding c.bin is the case that must survive. Only a.bin and b.bin
            // sit directly in the folder, so the line's size is 1024 + 512 = 1536 bytes, which the
            // view shows as 1.5 KB.
            string updates = Path.Combine(Application.persistentDataPath, "updates");
            Directory.CreateDirectory(Path.Combine(updates, "kept"));
            File.WriteAllBytes(Path.Combine(updates, "a.bin"), new byte[1024]);
            File.WriteAllBytes(Path.Combine(updates, "b.bin"), new byte[512]);
            File.WriteAllBytes(Path.Combine(updates, "kept", "c.bin"), new byte[100]);
            var view = Object.Instantiate(Resources.Load<GameObject>("ContextualViews/Settings/CacheManagerView"));
            try
            {
                // The size assertion relies on the view having filled in its lines after these two
                // frames.
                EngineLoop.Frame();
                EngineLoop.Frame();
                Transform other = view.transform.Find("_otherLine");
                Assert.Equal("1.5 KB", other.Find("_valueText").GetComponent<Text>().text);

                // Clicking the line clears it. One frame later the text must read 0 B and the
                // top-level files must be gone, while kept/c.bin still exists, which shows the
                // clear does not go into subfolders.
                other.GetComponent<CustomButton>().Click();
                EngineLoop.Frame();

                Assert.Equal("0 B", other.Find("_valueText").GetComponent<Text>().text);
                Assert.Empty(Directory.GetFiles(updates));
                Assert.True(File.Exists(Path.Combine(updates, "kept", "c.bin")));
            }
            finally
            {
                // The view and the folder are removed even when an assertion fails.
                Object.DestroyImmediate(view);
                Directory.Delete(updates, true);
            }
        }

        [Fact]
        public void TheFullClearEmptiesTheCachesOnceNoTaskIsUnderWay()
        {
            // The static _instance is set by hand so that code reading the singleton finds this
            // controller; finally sets it back to null.
            var instance = typeof(ZappitiController).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
            var host = new GameObject("Controller");
            string leftover = Path.Combine(Application.persistentDataPath, "leftover.tmp");
            string poster = Path.Combine(Application.persistentDataPath, "Default-Poster", "poster.png");
            string request = Path.Combine(Application.persistentDataPath, "RequestCache", "request.json");
            try
            {
                // The picture download manager and a notification zone are added to the host
                // before the controller. The zone's public Placeholders field gets an empty list
                // so it is not null.
                host.AddComponent<ZappitiPictureDownloadManager>();
                var zoneType = RulesTestEnvironment.Internal("Assets.Scripts.Components.NotificationZoneComponent");
                zoneType.GetField("Placeholders").SetValue(host.AddComponent(zoneType), new System.Collections.Generic.List<RectTransform>());
                var controller = host.AddComponent<ZappitiController>();
                controller.enabled = false;
                instance.SetValue(null, controller);
                EngineLoop.Frame();
                // One file in the data folder root, one in Default-Poster and one in RequestCache
                // stand for the data folder, the picture cache and the request cache.
                Directory.CreateDirectory(Path.GetDirectoryName(poster));
                Directory.CreateDirectory(Path.GetDirectoryName(request));
                foreach (string file in new[] { leftover, poster, request })
                {
                    File.WriteAllText(file, "cached");
                }

                // With a state whose TaskCount is 1 the clear must leave leftover.tmp in place.
                // Setting _currentState back to null then counts as no task under way, and the
                // clear removes all three files.
                var state = typeof(ZappitiController).GetField("_currentState", BindingFlags.NonPublic | BindingFlags.Instance);
                state.SetValue(controller, new StateResult { TaskCount = 1 });
                controller.ClearCache();
                Run();
                Assert.True(File.Exists(leftover));

                state.SetValue(controller, null);
                controller.ClearCache();
                Run();
                Assert.False(File.Exists(leftover) || File.Exists(poster) || File.Exists(request));
                // The Default-Poster folder itself survives the clear; only its contents go.
                Assert.True(Directory.Exists(Path.GetDirectoryName(poster)));
            }
            finally
            {
                instance.SetValue(null, null);
                Object.DestroyImmediate(host);
            }
        }

        /// <summary>
        /// Pumps 60 frames with a 5 ms sleep after each, about 300 ms in all, before the caller
        /// checks the files.
        /// </summary>
        private static void Run()
        {
            for (int i = 0; i < 60; i++)
            {
                EngineLoop.Frame();
                System.Threading.Thread.Sleep(5);
            }
        }
    }
}
