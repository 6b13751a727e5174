/*
 * Auth step that, when online and no folder is configured, runs the settings coroutine and waits
 * for it. If folders are already set, it hides the login background instead. Offline it does
 * neither, and the connect error always ends as None.
 */
using System.Collections;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class ShowFolderSettingsAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            if (!context.Configuration.IsOffline)
            {
                if (ZappitiBusiness.Instance.Settings.Folders.Length < 1)
                {
                    yield return ZappitiController.Instance.ShowSettingsCoroutine(null);
                }
                else
                {
                    RootController.Instance.SetLoginBackgroundVisible(false);
                }
            }
            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.ShowFolderSettings");
        }
    }
}
