/*
 * Auth step that loads the main menu in the variation named by the settings. A slide menu is
 * awaited as a coroutine, while a showcase menu is loaded with a direct call. It then starts the
 * sequence's end-when-ready coroutine without waiting for it and reports success.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Controllers.Applications;
using System.Collections;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class LoadingMainMenuAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            // Compared by enum name; a value that matches neither Slider nor Showcase loads no menu,
            // but the sequence still ends.
            if (ZappitiBusiness.Instance.Settings.MainMenuVariation == MainMenuVariation.Slider.ToString())
            {
                yield return AuthSequence.Instance.StartCoroutine(ZappitiController.Instance.LoadMenuByName(MenuName.MainMenu, MenuType.Slide));
            }
            else if (ZappitiBusiness.Instance.Settings.MainMenuVariation == MainMenuVariation.Showcase.ToString())
            {
                ZappitiController.Instance.LoadMainMenu();
            }

            // The coroutine is started, not yielded, so success is set in the same call while the
            // sequence end runs on its own.
            AuthSequence.Instance.StartCoroutine(AuthSequence.Instance.EndSequenceWhenReady());
            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.LoadingMainMenu");
        }
    }
}
