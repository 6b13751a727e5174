/*
 * Auth step that removes the soundtracks the database check marked for deletion, then starts the
 * soundtrack volume setup and reports no connect error.
 */
using System.Collections;
using System.IO;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers.Applications;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class PrepareSoundtracksAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            // Skipped when offline, or when there is no check result or no list; the ?. turns a
            // missing result into null.
            if (!context.Configuration.IsOffline && context.CheckDatabaseResult?.ListSoundtrackToDelete != null)
            {
                foreach (var element in context.CheckDatabaseResult.ListSoundtrackToDelete)
                {
                    // File.Delete ignores a file that is already gone, but other failures throw
                    // and end the step here.
                    File.Delete(Path.Combine(BusinessPath.SoundtrackPath, element));
                }
            }

            // Started without waiting, so the step finishes while the volume coroutine keeps
            // running on AuthSequence.
            AuthSequence.Instance.StartCoroutine(ZappitiController.Instance.SoundtrackHelper.SetVolumeSoundtrack());
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.PrepareSoundtracks");
        }
    }
}
