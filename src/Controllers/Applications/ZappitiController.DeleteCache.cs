/*
 * Clears the application's local caches. A ThreadedMethod deletes cached files while the coroutine
 * waits on WaitThreadOver, and then the coroutine updates the configuration and tells the user
 * whether it worked. The delegate and the coroutine share only the success flag, which is written
 * inside the delegate and read after the wait.
 */
using System;
using System.Collections;
using System.IO;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components;
using Assets.Scripts.Helpers;
using UnityEngine;

namespace Assets.Scripts.Controllers.Applications
{
    public partial class ZappitiController : AbstractApplicationController
    {
        private IEnumerator DeleteCacheCoroutine()
        {
            bool success = true;
            ThreadedMethod threadedMethod = new ThreadedMethod(()=>
            {
                try
                {
                    foreach (var filePathName in Directory.GetFiles(BusinessPath.PersistentDataPath))
                    {
                        // Only files directly in the persistent data folder are removed, and
                        // configuration.dat is kept; the name comparison is exact and
                        // case-sensitive.
                        if (!"configuration.dat".Equals(Path.GetFileName(filePathName)))
                            File.Delete(filePathName);
                    }

                    BusinessPath.DeleteAllFilesInsideFolder(BusinessPath.GetContextualPath("Background"));
                    BusinessPath.DeleteAllFilesInsideFolder(BusinessPath.GetContextualPath("Poster"));
                    BusinessPath.DeleteAllFilesInsideFolder(BusinessPath.GetContextualPath("Silver-Background"));
                    BusinessPath.DeleteAllFilesInsideFolder(BusinessPath.GetContextualPath("Silver-Poster"));
                    BusinessPath.DeleteAllFilesInsideFolder(BusinessPath.GetContextualPath("Default-Background"));
                    BusinessPath.DeleteAllFilesInsideFolder(BusinessPath.GetContextualPath("Default-Poster"));
                    BusinessPath.DeleteAllFilesInsideFolder(BusinessPath.RequestCachePath);
                    BusinessPath.DeleteAllFilesInsideFolder(BusinessPath.MediaMenuRequestCachePath);

                }
                catch (Exception ex)
                {
                    // Any exception ends the remaining deletions at that point, so later folders
                    // may be left untouched, and the failure is reported through success.
                    Debug.LogException(ex);
                    success = false;
                }
            });

            yield return StartCoroutine(threadedMethod.WaitThreadOver());

            if (success)
            {
                // The kept configuration still holds offline cache state, so that state is reset
                // and saved.
                ZappitiBusiness.Instance.Configuration.ResetOfflineCache();
                ZappitiBusiness.Instance.SaveConfiguration();
                NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.CacheCleared"),
                NotificationType.Information);
            }
            else
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.CacheNotCleared"),
                NotificationType.Error);
            }
            // Runs after either outcome, so the picture download manager is reset even when
            // deletion failed.
            ZappitiPictureDownloadManager.Instance.ResetManager();
        }
    }
}
