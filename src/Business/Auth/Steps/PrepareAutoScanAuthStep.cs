/*
 * Auth step that may schedule a library scan at launch, then always reports no connect error. A
 * scan is queued only in the three listed behaviour modes, and only when the app is online, scan
 * at launch is enabled and at least one folder is configured.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class PrepareAutoScanAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            CheckScanAtLauch();

            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.LaunchBackgroundTasks");
        }

        private void CheckScanAtLauch()
        {
            // Behaviour modes not listed fall through the switch and queue nothing.
            switch (ZappitiBusiness.Instance.CurrentBehaviour)
            {
                case RenvetecBehaviourModeEnum.OfflineZappiti:
                case RenvetecBehaviourModeEnum.OfflineZappitiLibrary:
                case RenvetecBehaviourModeEnum.OnlineZappitiLibrary:
                    if (!ZappitiBusiness.Instance.Configuration.IsOffline &&
                        ZappitiBusiness.Instance.Settings.ScanAtLauch &&
                        ZappitiBusiness.Instance.Settings.Folders.Any())
                    {
                        // On a Zappiti NAS the scan also waits until the rename question has been
                        // asked. Elsewhere this extra condition is skipped.
                        if (!ZappitiBusiness.Instance.IsZappitiNas || ZappitiBusiness.Instance.Settings.IsRenameAsked)
                        {
                            ZappitiController.Instance.StartScanWithDelay(5,true, false);
                        }
                    }
                    break;
            }
        }
    }
}
