/*
 * Auth step that loads the standalone top bar onto the contextual canvas and reports success only
 * once the view exists. If loading yields no view, the step ends without setting
 * CurrentConnectError.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Controllers.Applications;
using System.Collections;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class InstantiateTopBarAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            StandaloneTopBarComponent topbar = null;
            yield return AuthSequence.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<StandaloneTopBarComponent>("ContextualViews/TopBar/StandaloneTopBar", ZappitiController.Instance.CanvasContextual, result =>
            {
                topbar = result;
            }));

            if (topbar == null)
            {
                yield break;
            }

            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.InstantiateTopBar");
        }
    }
}
