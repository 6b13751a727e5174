/*
 * Auth step that starts the controller's GetApplicationState method repeating by name every 3
 * seconds with no initial delay, then reports success without waiting.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Controllers.Applications;
using System.Collections;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class LaunchApplicationStateWatcherAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            ZappitiController.Instance.InvokeRepeating("GetApplicationState", 0f, 3f);
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.LaunchBackgroundTasks");
        }
    }
}
