/*
 * Auth step that shows the new-menu information through ZappitiController and waits for it,
 * running the coroutine on the AuthSequence instance. It leaves the context's connect error
 * untouched.
 */
using System.Collections;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class NewMenuTipsAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            yield return AuthSequence.Instance.StartCoroutine(ZappitiController.Instance.ShowNewMenuInfo());
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.NewMenuTips");
        }
    }
}
