/*
 * Auth step that hides the auth view and shows a folder-setup help panel when the settings list no
 * folders and the configuration is online. It waits until that panel loses focus. In both cases it
 * then reports success.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Components.HelperScreens;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class FolderTipsAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            if (ZappitiBusiness.Instance.Settings.Folders.Length < 1 && !ZappitiBusiness.Instance.Configuration.IsOffline)
            {
                AuthSequence.Instance.Hide();
                HelpConfigFolderComponent helpFolder = null;
                yield return AuthSequence.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<HelpConfigFolderComponent>("ContextualViews/Helpers/HelpConfigFolderPanel", ZappitiController.Instance.CanvasScaler, result =>
                {
                    helpFolder = result;
                }));

                // If the panel fails to load, the step ends without setting CurrentConnectError.
                if (helpFolder == null)
                {
                    yield break;
                }

                bool isDisposed = false;
                // The listener sets the flag that the WaitUntil below polls each frame.
                helpFolder.GetComponent<ViewComponent>().OnFocusOut.AddListener(() => { isDisposed = true; });
                yield return new WaitUntil(() => isDisposed);
            }

            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.FolderTips");
        }
    }
}
