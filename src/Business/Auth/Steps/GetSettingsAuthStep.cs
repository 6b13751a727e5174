/*
 * Auth step that loads the user settings from the server, stores them on the business instance and
 * removes duplicate folders. It applies the interface language both to the configuration on the
 * context and to the culture used for localization. A null or failed result marks
 * UnableToGetSettings and leaves the previous settings untouched.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Framework;
using System.Collections;
using System.Globalization;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class GetSettingsAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            SettingsResult settings = null;
            yield return AuthSequence.Instance.StartCoroutine(ZappitiClient.GetSettings(result =>
            {
                settings = result;
            }));

            if (settings == null || settings.ErrorCode != ErrorCode.Success)
            {
                context.CurrentConnectError = ConnectErrorEnum.UnableToGetSettings;
                yield break;
            }

            ZappitiBusiness.Instance.Settings = settings.Settings;
            ZappitiBusiness.Instance.CleanFolderDuplicates();
            context.Configuration.LastCultureUsed = settings.Settings.InterfaceLanguage;
            LanguageLoader.SetCultureInfo(CultureInfo.CreateSpecificCulture(settings.Settings.InterfaceLanguage));
            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.GetSettings");
        }
    }
}
