/*
 * Auth step that prepares the first menu. It resets the task controller, loading bar and picture
 * download manager, loads the theme settings, then bakes the sprite buffer and starts fetching
 * pictures not yet cached. Theme loading falls back in three stages. A variation for the wrong
 * theme is rebuilt from the current theme's name. A variation that cannot be loaded is replaced by
 * the default variation. If that still fails, the theme itself is forced to Default. The chosen
 * variation is saved to the configuration and unused assets are unloaded.
 */
using Assets.Scripts.Components;
using System.Collections;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models;
using UnityEngine;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class InitFirstMenuAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            yield return AuthSequence.Instance.StartCoroutine(InitFirstMenu());
            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.LoadingThemeSettings");
        }

        /// <summary>
        /// The resets come before the theme load, and the sprite buffer is baked only after
        /// ThemeSettings has been settled.
        /// </summary>
        private IEnumerator InitFirstMenu()
        {
            ClientTasksController.ResetTaskController();
            RootController.Instance.ResetLoadingBar();
            Business.Pictures.ZappitiPictureDownloadManager.Instance.ResetManager();
            yield return AuthSequence.Instance.StartCoroutine(LoadThemeSettings());
            ZappitiController.Instance.BakeCleverSpriteBuffer();
            ZappitiController.Instance.GetPictureNotInCacheYetCoroutine();
        }

        private IEnumerator LoadThemeSettings()
        {
            yield return AuthSequence.Instance.StartCoroutine(ZappitiBusiness.Instance.LoadThemeSettingsResources(ZappitiBusiness.Instance.Configuration.ThemeVariation, settings =>
            {
                ZappitiBusiness.Instance.ThemeSettings = settings;
            }));

            // A loaded variation whose AssetsPackageName differs from the settings' theme is
            // swapped for the same suffix under the current theme.
            if (ZappitiBusiness.Instance.ThemeSettings != null && ZappitiBusiness.Instance.ThemeSettings.AssetsPackageName != ZappitiBusiness.Instance.Settings.Theme)
            {
                Debug.LogError("The current variation isn't the one for the current theme");
                // The variation is split on underscores and its second part is kept. For example,
                // Dark_Blue under theme Light becomes Light_Blue.
                var currentVariation = ZappitiBusiness.Instance.Configuration.ThemeVariation.Split('_');
                var newVariation = string.Format("{0}_{1}", ZappitiBusiness.Instance.Settings.Theme, currentVariation[1]);
                Debug.LogError(string.Format("Load {0} for {1} theme, instead.", newVariation, ZappitiBusiness.Instance.Settings.Theme));
                yield return AuthSequence.Instance.StartCoroutine(ZappitiBusiness.Instance.LoadThemeSettingsResources(newVariation, settings =>
                {
                    ZappitiBusiness.Instance.ThemeSettings = settings;
                }));

                // The new name is stored even if loading it returned null, in which case the check
                // below falls back to the default variation.
                ZappitiBusiness.Instance.Configuration.ThemeVariation = newVariation;
            }

            // This is also reached when the first load returned null and the mismatch branch was
            // skipped.
            if (ZappitiBusiness.Instance.ThemeSettings == null)
            {
                Debug.LogError("The current variation isn't found");
                var newVariation = ZappitiBusiness.Instance.GetDefaultThemeVariation();
                Debug.LogError(string.Format("Load {0} for {1} theme, instead.", newVariation, ZappitiBusiness.Instance.Settings.Theme));
                yield return AuthSequence.Instance.StartCoroutine(ZappitiBusiness.Instance.LoadThemeSettingsResources(newVariation, settings =>
                {
                    ZappitiBusiness.Instance.ThemeSettings = settings;
                }));

                ZappitiBusiness.Instance.Configuration.ThemeVariation = newVariation;
            }

            if (ZappitiBusiness.Instance.ThemeSettings == null)
            {
                Debug.LogError("Heavy fall back to default theme");
                // Last resort: the theme setting itself is changed to Default before
                // GetDefaultThemeVariation is called again.
                ZappitiBusiness.Instance.Settings.Theme = "Default";
                yield return AuthSequence.Instance.StartCoroutine(ZappitiBusiness.Instance.LoadThemeSettingsResources(ZappitiBusiness.Instance.GetDefaultThemeVariation(), settings =>
                {
                    ZappitiBusiness.Instance.ThemeSettings = settings;
                }));

                ZappitiBusiness.Instance.Configuration.ThemeVariation = ZappitiBusiness.Instance.GetDefaultThemeVariation();
            }

            // The configuration is saved once at the end, whichever branch picked the variation.
            ZappitiBusiness.Instance.SaveConfiguration();
            RootController.Instance.UnloadUnusedAssets();
        }
    }
}
