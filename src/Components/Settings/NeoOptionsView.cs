using Assets.Scripts.Business;
using Assets.Scripts.Business.Settings;
using Assets.Scripts.Components;
using Assets.Scripts.Components.AutoUI;
using Assets.Scripts.Components.ClientTasks;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.Settings;
using Assets.Scripts.Components.VirtualRemote;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Models.Popups;
using Assets.Scripts.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.Components.Settings
{
    public class NeoOptionsView : SettingsAutoUiView
    {
        public static string LayoutType = "Page";
        private static SettingsComponent _parent;
        public GameObject ExcludedArticleInMovieTitlePrefab;
        public Selectable OptionTab;
        public Button SaveButton;

        public static NeoOptionsView _curr;
        private bool _headersDefaultValue;
        private static bool _alreadyUpdatingTranslation;

        public override void Init(SettingsComponent parent)
        {
            _curr = this;
            gameObject.SetActive(true);

            _parent = parent;
            Target = gameObject;

            if (RenvetecBusiness.Instance.Configuration.ThemeVariation.Contains("Scroll"))
                LayoutType = "Scroll";
            else
                LayoutType = "Page";
            _uiElements = OptionViewContent.GetOptionViewContent();

            _headersDefaultValue = RenvetecBusiness.Instance.Settings.HeaderOnMovie;
            InstanciateElements();
        }

        private void ReInitElements()
        {
            _uiElements = OptionViewContent.GetOptionViewContent().Where(element =>
                element.Type == UiElementTypes.Button ||
                element.Type == UiElementTypes.Dropdown ||
                element.Type == UiElementTypes.Toggle ||
                element.Type == UiElementTypes.Slider).ToList();

            int i = 0;
            foreach (var com in _selectableElemList)
            {
                com.UiElement = _uiElements[i];
                com.Init();
                LocalizationComponent.TranslateAll(transform);
                i++;
            }
        }

        public override void Save()
        {
            if (IsGraphicalModification())
            {
                var menuComponent = RenvetecController.Instance.LastMenuComponent.GetComponent<MenuComponent>();
                if (menuComponent != null)
                    menuComponent.AskToReloadMenu();
            }

            RenvetecBusiness.Instance.SaveConfiguration();
        }

        private bool IsGraphicalModification() {
            return _headersDefaultValue != RenvetecBusiness.Instance.Settings.HeaderOnMovie;
        }

        public override void InitNavigation()
        {
            Selectable lastSelectable = null;
            var save = SaveButton != null && SaveButton.IsActive() ? SaveButton : null;

            foreach (var com in _selectableElemList)
            {
                Selectable mycurrSelectabl = com.MainSelectable;
                Navigation navigationCurr = new Navigation();
                navigationCurr.mode = Navigation.Mode.Explicit;
                navigationCurr.selectOnUp = lastSelectable != null ? (Selectable)lastSelectable : save;
                navigationCurr.selectOnDown = com.MainSelectable.navigation.selectOnDown;
                navigationCurr.selectOnLeft = OptionTab;
                navigationCurr.selectOnRight = com.MainSelectable.navigation.selectOnRight;
                mycurrSelectabl.navigation = navigationCurr;

                if (lastSelectable != null)
                {
                    Selectable tmp = lastSelectable;
                    Navigation nav = new Navigation();
                    nav.mode = Navigation.Mode.Explicit;
                    nav.selectOnUp = lastSelectable.navigation.selectOnUp;
                    nav.selectOnDown = com.MainSelectable;
                    nav.selectOnLeft = OptionTab;
                    nav.selectOnRight = lastSelectable.navigation.selectOnRight;
                    tmp.navigation = nav;
                }

                lastSelectable = com.MainSelectable;
            }

            if (lastSelectable != null)
            {
                Selectable tmp = lastSelectable;
                Navigation nav = new Navigation();
                nav.mode = Navigation.Mode.Explicit;
                nav.selectOnUp = lastSelectable.navigation.selectOnUp;
                nav.selectOnDown = save;
                nav.selectOnLeft = OptionTab;
                nav.selectOnRight = lastSelectable.navigation.selectOnRight;
                tmp.navigation = nav;

                Button saveButton = SaveButton;
                Navigation savenav = new Navigation();
                savenav.mode = Navigation.Mode.Explicit;
                savenav.selectOnUp = lastSelectable;
                savenav.selectOnDown = _selectableElemList.FirstOrDefault().MainSelectable;
                savenav.selectOnLeft = OptionTab;
                savenav.selectOnRight = lastSelectable.navigation.selectOnRight;
                ((Selectable)saveButton).navigation = savenav;
            }
        }

        public static void SelectedLanguageChanged(string newkey)
        {
            LanguageLoader.SetCultureInfo(System.Globalization.CultureInfo.CreateSpecificCulture(newkey));
            RenvetecBusiness.Instance.Settings.InterfaceLanguage = newkey;
            RenvetecBusiness.Instance.Configuration.LastCultureUsed = newkey;
            RenvetecBusiness.Instance.Configuration.GetCollectionDate(RenvetecBusiness.Instance.Collection).SubtitleLanguage = newkey;

            LocalizationComponent.TranslateAll(RootController.Instance.transform);

            RenvetecController.Instance.StageDirector.RerenderCurrent();

            if (_parent.IdentificationView.GetComponent<IdentificationViewMobileComponent>().ScrapLanguage.SelectedKey != newkey)
                RenvetecController.Instance.StartCoroutine(ChangeScrapLanguageConfirm(newkey));
        }

        public static void SubtitlePrimaryLanguageChanged(string newKey)
        {
            RenvetecBusiness.Instance.Settings.SubtitlePrimaryLanguage = newKey;
        }

        public static void SubtitleSecondaryLanguageChanged(string newKey)
        {
            RenvetecBusiness.Instance.Settings.SubtitleSecondaryLanguage = newKey;
        }

        public static Dictionary<string, object> GetAvailableBehaviorsForBlurayMenu()
        {
            var returns = new Dictionary<string, object>();
            returns.Add(BluRayLaunchMenuBehaviourEnum.Always.ToString(), LocalizationComponent.TranslateText("BluRayLaunchMenuBehaviourEnum.Always"));
            returns.Add(BluRayLaunchMenuBehaviourEnum.Ask.ToString(), LocalizationComponent.TranslateText("BluRayLaunchMenuBehaviourEnum.Ask"));
            returns.Add(BluRayLaunchMenuBehaviourEnum.Never.ToString(), LocalizationComponent.TranslateText("BluRayLaunchMenuBehaviourEnum.Never"));
            return returns;
        }

        internal static void SetBluRayMenuLaunchOption(string key)
        {
            RenvetecBusiness.Instance.Settings.BluRayMenuLaunchBehaviour = key;
        }

        private static IEnumerator ChangeScrapLanguageConfirm(string newkey)
        {
            SimpleConfirmPopup confirmPop = null;
            yield return RenvetecController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleConfirmPopup>("ContextualViews/PopupWindows/SimpleConfirmBox", RenvetecController.Instance.Canvas, popup => confirmPop = popup));

            if (confirmPop == null)
                yield break;

            confirmPop.Title.text = LocalizationComponent.TranslateText("SettingsTabOptions.ChangeScrapLanguageTitle");
            confirmPop.Disclaimer.text = LocalizationComponent.TranslateText("SettingsTabOptions.ChangeScrapLanguageDisclaimer");
            confirmPop.OnYes = () => _parent.IdentificationView.GetComponent<IdentificationViewMobileComponent>().ScrapLanguage.SetSelectedKey(newkey, true);
            confirmPop.Refresh();
        }

        public static Dictionary<string, object> GetAvailableThemes()
        {
            var dictionary = new Dictionary<string, object>();
            dictionary.Add("Default", LocalizationComponent.TranslateText("Theme.Default"));
            var themes = dictionary;

            try
            {
                foreach (var item in RenvetecBusiness.Instance.Settings.PurchaseList)
                {
                    string theme = null;
                    ListTheme.Themes.TryGetValue(item, out theme);

                    if (theme != null && !themes.ContainsKey(theme))
                        themes.Add(theme, LocalizationComponent.TranslateText("Theme." + theme));
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return themes;
        }

        public static Dictionary<string, object> GetAvailableLanguages()
        {
            Dictionary<string, object> languages = new Dictionary<string, object>();
            foreach (var lang in LanguageDictionary.GetLanguages())
                languages.Add(lang.Name, lang.NativeName);

            return languages;
        }

        public static Dictionary<string, object> GetAvailableLanguagesWithEmptyOption()
        {
            Dictionary<string, object> languages = new Dictionary<string, object>();
            languages.Add("None", "Language.None");

            foreach (var lang in LanguageDictionary.GetLanguages())
                languages.Add(lang.Name, lang.NativeName);

            return languages;
        }

        public static void OnClearCache()
        {
            RenvetecController.Instance.StartCoroutine(ShowConfirmCoroutine());
        }

        static IEnumerator ShowConfirmCoroutine()
        {
            SimpleConfirmPopup confirmPop = null;
            yield return RenvetecController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleConfirmPopup>("ContextualViews/PopupWindows/SimpleConfirmBox", RenvetecController.Instance.Canvas, popup => confirmPop = popup));

            if (confirmPop == null)
                yield break;

            confirmPop.Title.text = LocalizationComponent.TranslateText("SettingsTabOptions.ClearCacheTitle");
            confirmPop.Disclaimer.text = LocalizationComponent.TranslateText("SettingsTabOptions.ClearCacheDisclaimer");
            confirmPop.OnYes = () => RenvetecController.Instance.ClearCache();
            confirmPop.Refresh();
        }

        public static void DownloadTranslate()
        {
            RootController.Instance.StartCoroutine(StartDownloadTranslate());
        }

        public static void ShowTranslateChoices()
        {
            RootController.Instance.StartCoroutine(ShowTranslateChoicesCoroutine());
        }

        static IEnumerator ShowTranslateChoicesCoroutine()
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", RootController.Instance.CurrentApplication.Canvas, popup => confirmPop = popup));

            if (confirmPop == null)
                yield break;

            var answers = new List<SimpleFlexibleAnswerModel>();
            answers.Add(new SimpleFlexibleAnswerModel { OnSelected = () => DownloadTranslate(), AnswerValue = "SettingsTabOptions.DownloadTranslate" });
            answers.Add(new SimpleFlexibleAnswerModel { OnSelected = () => OnAccessTranslate(), AnswerValue = "SettingsTabOptions.AccessTranslate" });
            var traductionFileToDelete = BusinessPath.GetLanguageFile(RenvetecBusiness.Instance.Configuration.LastCultureUsed + ".xml");

            if (File.Exists(traductionFileToDelete))
                answers.Add(new SimpleFlexibleAnswerModel { OnSelected = () => RemoveTranslate(traductionFileToDelete), AnswerValue = "SettingsTabOptions.RemoveTranslate" });

            confirmPop.Init(answers.ToArray(), "SettingsTabOptions.InterfaceTranslate", "", confirmPop.DestroyThis);
        }

        public static void SetNextEpisodeFeatureActiveStatus(bool value)
        {
            RenvetecBusiness.Instance.Settings.NextEpisode = value;
        }

        public static bool GetNextEpisodeFeatureActiveStatus()
        {
            return RenvetecBusiness.Instance.Settings.NextEpisode;
        }

        public static void SetLaunchSoundtrackOnPosterStatus(bool value)
        {
            RenvetecBusiness.Instance.Settings.SoundOnPoster = value;
        }

        public static bool GetLaunchSoundtrackOnPosterStatus()
        {
            return RenvetecBusiness.Instance.Settings.SoundOnPoster;
        }

        public static void SetLaunchSoundtrackOnSynopsisStatus(bool value)
        {
            RenvetecBusiness.Instance.Settings.SoundOnSynopsis = value;
        }

        public static bool GetLaunchSoundtrackOnSynopsisStatus()
        {
            return RenvetecBusiness.Instance.Settings.SoundOnSynopsis;
        }

        public static void SetSoundtrackVolume(string key)
        {
            RenvetecBusiness.Instance.Settings.SoundVolume = key;
        }

        public static string GetSoundtrackVolume()
        {
            return RenvetecBusiness.Instance.Settings.SoundVolume;
        }

        public static void SetSoundtrackIconVisibilityStatus(bool active)
        {
            RenvetecBusiness.Instance.Settings.SountrackIconVisible = active;
        }

        public static bool GetSountrackIconVisibilityStatus()
        {
            return RenvetecBusiness.Instance.Settings.SountrackIconVisible;
        }

        public static void SetIsAnimatedBackgroundEnabledByDefault(bool value)
        {
            RenvetecBusiness.Instance.Settings.IsAnimatedBackgroundEnabledByDefault = value;
        }

        public static bool GetIsAnimatedBackgroundEnabledByDefault()
        {
            return RenvetecBusiness.Instance.Settings.IsAnimatedBackgroundEnabledByDefault;
        }

        public static void SetTimeBetweenEpisodes(string value)
        {
            RenvetecBusiness.Instance.Settings.TimeBetweenEpisodes = int.Parse(value);
        }

        public static int GetTimeBetweenEpisodes()
        {
            return RenvetecBusiness.Instance.Settings.TimeBetweenEpisodes;
        }

        public static Dictionary<string, object> GetTimeBetweenEpisodesVariations()
        {
            var returns = new Dictionary<string, object>();
            returns.Add("5", "5");
            returns.Add("10", "10");
            returns.Add("15", "15");
            returns.Add("20", "20");
            return returns;
        }

        public static void ShowRemoteCustomScreen()
        {
            RootController.Instance.StartCoroutine(ShowRemoteCustomScreenCoroutine());
        }

        static IEnumerator ShowRemoteCustomScreenCoroutine()
        {
            PopupNoScrollViewComponent popup = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<PopupNoScrollViewComponent>("ContextualViews/PopupWindows/PopupNoScroll", RenvetecController.Instance.Canvas, result => popup = result));

            if (popup == null)
                yield break;

            EditCustomRemoteCommandsComponent editCustoms = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<EditCustomRemoteCommandsComponent>("ContextualViews/PopupWindows/EditCustomRemoteCommands", popup.Content, result => editCustoms = result));

            if (editCustoms == null)
                yield break;

            popup.title.text = LocalizationComponent.TranslateText("CustomRemoteCommand.Title");
        }

        public static bool AdvancedTaskAvailable()
        {
            return !RenvetecBusiness.Instance.IsRenvetecCloud;
        }

        public static void SendCollectionCsv()
        {
            RenvetecController.Instance.SendCollectionCsv();
        }

        public static void OnAccessTranslate()
        {
            var url = string.Format("https://{0}/SignIn?email={2}&authkey={3}&returnUrl={4}", RenvetecBusiness.CloudServerUrl, 443, Uri.EscapeDataString(RenvetecBusiness.Instance.Configuration.Email), Uri.EscapeDataString(RenvetecBusiness.Instance.AuthKey.ToString()), Uri.EscapeDataString("/Traduction"));
            var process = new Process();
            process.StartInfo.FileName = url;
            process.Start();
        }

        static IEnumerator ShowActionPopupCoroutine()
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", RootController.Instance.CurrentApplication.Canvas, popup => confirmPop = popup));

            if (confirmPop == null)
                yield break;

            var answers = new List<SimpleFlexibleAnswerModel>();
            answers.Add(new SimpleFlexibleAnswerModel { DefaultSelected = true, AnswerValue = "Button.Ok", DestroyOnSelect = true });

            confirmPop.Init(answers.ToArray(), "Translate.UseStandaloneTitle", "Translate.UseStandalone", confirmPop.DestroyThis);
        }

        public static void SetShowGlassValue(bool value)
        {
            RenvetecBusiness.Instance.Settings.HasAReflection = value;
        }

        public static void SetNewAllModuleValue(bool value)
        {
            RenvetecBusiness.Instance.Settings.IsNewAllModuleActivated = value;
        }

        public static bool GetShowGlassValue()
        {
            return RenvetecBusiness.Instance.Settings.HasAReflection;
        }

        public static bool GetNewAllModuleValue()
        {
            return RenvetecBusiness.Instance.Settings.IsNewAllModuleActivated;
        }

        public static void SetShowHeaderValue(bool value)
        {
            RenvetecBusiness.Instance.Settings.HeaderOnMovie = value;
        }

        public static bool GetShowHeaderValue()
        {
            return RenvetecBusiness.Instance.Settings.HeaderOnMovie;
        }

        public static void ThemeChanged(string key)
        {
            if (!key.Equals(RenvetecBusiness.Instance.Settings.Theme))
            {
                RenvetecBusiness.Instance.Configuration.ThemeVariation = RenvetecBusiness.Instance.Configuration.ThemeVariation.Replace(RenvetecBusiness.Instance.Settings.Theme, key);
                RenvetecBusiness.Instance.Settings.Theme = key;
                SettingsComponent.ThemeChanged = true;
                _curr.ReInitElements();
            }
            else
                RenvetecBusiness.Instance.Settings.Theme = key;
        }

        public static void ShowAdvancedTasks() {
            var switchCollectionPopup = new ActionPopup();
            switchCollectionPopup.ActionElements = new List<global::Assets.Scripts.Components.Elements.UiElement>();

            foreach (var value in Enum.GetValues(typeof(TaskType)).Cast<TaskType>()) {
                var taskType = value;
                var element = new global::Assets.Scripts.Components.Elements.UiElement() {
                    Caption = "AdvancedTask." + taskType,
                    Type = global::Assets.Scripts.Components.Elements.UiElementTypes.Button,
                    OnClickAction = () => {
                        RenvetecController.Instance.StartTask(taskType);
                        switchCollectionPopup.Close();
                    }
                };

                switchCollectionPopup.ActionElements.Add(element);
            }

            foreach (var clientTask in GetClientTasks()) {
                var clientTaskType = clientTask;
                var element = new global::Assets.Scripts.Components.Elements.UiElement() {
                    Caption = "AdvancedTask." + clientTaskType.Name,
                    Type = global::Assets.Scripts.Components.Elements.UiElementTypes.Button,
                    OnClickAction = () => {
                        RenvetecController.Instance.StartTask(clientTaskType);
                        switchCollectionPopup.Close();
                    }
                };

                switchCollectionPopup.ActionElements.Add(element);
            }

            switchCollectionPopup.Fill(null, LocalizationComponent.TranslateText("SettingsTabOptions.AdvancedTasks"));
            switchCollectionPopup.SetSelectedKey(null, true);
            switchCollectionPopup.Show(null, true);
        }

        private static Type[] GetClientTasks() {
            return new Type[] {
                typeof(FullScanTask)
            };
        }

        public static void SetScrapOnStartValue(bool value)
        {
            RenvetecBusiness.Instance.Settings.ScanAtLauch = value;
        }

        public static bool GetScrapOnStartValue()
        {
            return RenvetecBusiness.Instance.Settings.ScanAtLauch;
        }

        public static void SetRenameOnAutoScrap(bool value)
        {
            RenvetecBusiness.Instance.Settings.RenameFileOnNasWhenScan = value;
        }

        public static bool GetRenameOnAutoScrap()
        {
            return RenvetecBusiness.Instance.Settings.RenameFileOnNasWhenScan;
        }

        public static void EditExcludedArticleInMovieTitle()
        {
            RootController.Instance.StartCoroutine(ShowEditExcludedArticleInMovieTitleCoroutine());
        }

        static IEnumerator ShowEditExcludedArticleInMovieTitleCoroutine()
        {
            PopupNoScrollNewViewComponent popup = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<PopupNoScrollNewViewComponent>("ContextualViews/PopupWindows/PopupNoScrollNew", RenvetecController.Instance.Canvas, result => popup = result));

            if (popup == null)
                yield break;

            popup.title.text = "SettingsTabScrapers.ExcludedArticleInMovieTitle";

            var input = GUIHelper.Instanciate(_curr.ExcludedArticleInMovieTitlePrefab, popup.Content).GetComponentInChildren<InputField>();

            var inputButton = popup.GetComponentInChildren<InputFieldWithButtonComponent>();
            yield return RootController.Instance.StartCoroutine(inputButton.InitButton(popup));
        }

        public static void AutoSeenState(bool value)
        {
            RenvetecBusiness.Instance.Settings.SeenStateAuto = value;
        }

        public static bool GetAutoSeenState()
        {
            return RenvetecBusiness.Instance.Settings.SeenStateAuto;
        }

        public static bool GetAutoGroupSagaElementsValue()
        {
            return RenvetecBusiness.Instance.Settings.AddToSagaOnScrap;
        }

        public static void SetAutoGroupSagaElementsValue(bool value)
        {
            RenvetecBusiness.Instance.Settings.AddToSagaOnScrap = value;
        }

        public static Dictionary<string, object> GetAvailableLayoutType()
        {
            var layoutType = new Dictionary<string,object>();
            try
            {
                layoutType.Add("Page", LocalizationComponent.TranslateText("LayoutType.Page"));
                layoutType.Add("Scroll", LocalizationComponent.TranslateText("LayoutType.Scroll"));
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return layoutType;

        }

        public static void LayoutTypeChanged(string key)
        {
            if (!key.Equals(NeoOptionsView.LayoutType))
            {
                SettingsComponent.ThemeChanged = true;
                NeoOptionsView.LayoutType = key;
                _curr.ReInitElements();
            }
        }

        public static Dictionary<string, object> GetAvailableVariations()
        {
            var variations = new Dictionary<string, object>();
            try
            {
                foreach (var var in RenvetecBusiness.Instance.GetAvailableThemeVariations())
                    if (var.ToLowerInvariant().Contains(RenvetecBusiness.Instance.Settings.Theme.ToLowerInvariant()) && !variations.ContainsKey(var))
                    {
                        string theme = LocalizationComponent.TranslateText("Theme." + var);
                        if (theme.Contains("Theme."))
                        {
                            if (theme.Contains("_custom"))
                                theme = LocalizationComponent.TranslateText("Theme.Custom");
                            else
                                theme = var;
                        }

                        variations.Add(var, theme);
                    }

                if (SettingsComponent.ThemeChanged && variations.Count > 0 && !variations.ContainsKey(RenvetecBusiness.Instance.Configuration.ThemeVariation))
                    VariationChanged(variations.First().Key);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return variations;
        }

        public static void VariationChanged(string key)
        {
            if (!key.Equals(RenvetecBusiness.Instance.Configuration.ThemeVariation))
                SettingsComponent.ThemeChanged = true;

            if (RenvetecBusiness.Instance.Configuration.ThemeVariation.Contains("2-35") && !key.Contains("2-35"))
                SettingsComponent.NeedToResetOverscan = true;

            RenvetecBusiness.Instance.Configuration.ThemeVariation = key;
        }

        public static void MenuChanged(string key)
        {
            if (!key.Equals(RenvetecBusiness.Instance.Settings.MainMenuVariation))
                SettingsComponent.ThemeChanged = true;

            RenvetecBusiness.Instance.Settings.MainMenuVariation = key;
        }

        public static Dictionary<string, object> GetAvailableMenus()
        {
            var returns = new Dictionary<string, object>();
            returns.Add(MainMenuVariation.Old.ToString(), LocalizationComponent.TranslateText("Menu.Old"));
            returns.Add(MainMenuVariation.New.ToString(), LocalizationComponent.TranslateText("Menu.New"));
            return returns;
        }

        public static Dictionary<string, object> GetPossibleSoundtrackVolume()
        {
            var returns = new Dictionary<string, object>();
            returns.Add(SoundtrackVolumeEnum.Minimum.ToString(), LocalizationComponent.TranslateText("SoundtrackVolume.Min"));
            returns.Add(SoundtrackVolumeEnum.Low.ToString(), LocalizationComponent.TranslateText("SoundtrackVolume.Low"));
            returns.Add(SoundtrackVolumeEnum.Medium.ToString(), LocalizationComponent.TranslateText("SoundtrackVolume.Medium"));
            returns.Add(SoundtrackVolumeEnum.High.ToString(), LocalizationComponent.TranslateText("SoundtrackVolume.High"));
            returns.Add(SoundtrackVolumeEnum.Maximum.ToString(), LocalizationComponent.TranslateText("SoundtrackVolume.Max"));
            return returns;
        }

        public static Dictionary<string, object> GetAvailableUpdatePreviousEpisodeChoices()
        {
            Dictionary<string, object> returns = new Dictionary<string, object>();
            returns.Add(UpdatePreviousEpisodeEnum.Ask.ToString(), LocalizationComponent.TranslateText("UpdatePreviousEpisode.Ask"));
            returns.Add(UpdatePreviousEpisodeEnum.Always.ToString(), LocalizationComponent.TranslateText("UpdatePreviousEpisode.Always"));
            returns.Add(UpdatePreviousEpisodeEnum.Never.ToString(), LocalizationComponent.TranslateText("UpdatePreviousEpisode.Never"));
            return returns;
        }

        public static Dictionary<string, object> GetAvailableUpdateChannels()
        {
            Dictionary<string, object> returns = new Dictionary<string, object>();
            returns.Add(VersionChannel.STABLE.ToString(), LocalizationComponent.TranslateText($"Update.{VersionChannel.STABLE}Channel"));
            returns.Add(VersionChannel.BETA.ToString(), LocalizationComponent.TranslateText($"Update.{VersionChannel.BETA}Channel"));
            if (RenvetecBusiness.Instance.IsAdminUser)
                returns.Add(VersionChannel.DEV.ToString(), LocalizationComponent.TranslateText($"Update.{VersionChannel.DEV}Channel"));
            return returns;
        }

        public static string GetUpdatePreviousEpisode()
        {
            var value = RenvetecBusiness.Instance.Settings.MarkPreviousEpisodes;
            return (string.IsNullOrEmpty(value)) ? UpdatePreviousEpisodeEnum.Ask.ToString() : value;
        }

        public static void UpdatePreviousEpisodeChanged(string key)
        {
            RenvetecBusiness.Instance.Settings.MarkPreviousEpisodes = key;
        }

        public static void UpdateChannelChanged(string key)
        {
            try
            {
                VersionChannel channel = (VersionChannel)Enum.Parse(typeof(VersionChannel), key);
                UpdateHelperFactory.Create().SetVersionChannel(channel);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        public static IEnumerator StartDownloadTranslate()
        {
            if (_alreadyUpdatingTranslation)
                yield break;

            _alreadyUpdatingTranslation = true;
            string onAction = null;
            yield return RootController.Instance.StartCoroutine(RenvetecCloudClient.DownloadTranslate(result => onAction = result));
            if (onAction != null)
            {
                var dict = new RessourceLanguageDictionnary(onAction);
                dict.Load();

                LanguageDictionary.ReplaceDictionary(System.Globalization.CultureInfo.GetCultureInfo(dict.CultureName), dict);

                LanguageLoader.SetCultureInfo(System.Globalization.CultureInfo.CreateSpecificCulture(RenvetecBusiness.Instance.Configuration.LastCultureUsed));

                File.WriteAllText(BusinessPath.GetLanguageFile(RenvetecBusiness.Instance.Configuration.LastCultureUsed + ".xml"), onAction);
                File.WriteAllText(BusinessPath.GetLanguageFileVersionPath(), UnityVersion.Version);

                NotifierHelper.Show(LocalizationComponent.TranslateText("Translate.Good"), NotificationType.Information);
            }
            else
                NotifierHelper.Show(LocalizationComponent.TranslateText("Translate.Bad"), NotificationType.Information);

            _alreadyUpdatingTranslation = false;
        }

        public static void RemoveTranslate(string traductionFileToDelete)
        {
            File.Delete(traductionFileToDelete);
            NotifierHelper.Show(LocalizationComponent.TranslateText("Translate.Good"), NotificationType.Information);
        }

        public static bool GetParentalControlValue()
        {
            return !string.IsNullOrEmpty(RenvetecBusiness.Instance.Settings.ParentalControlCode);
        }

        public static void SetParentalControlValue(bool active)
        {
            if (active)
                RootController.Instance.StartCoroutine(RegisterParentalCode());
            else
                RenvetecBusiness.Instance.Settings.ParentalControlCode = null;
        }

        public static IEnumerator RegisterParentalCode()
        {
            yield return RootController.Instance.StartCoroutine(RenvetecController.Instance.RegisterParentalCodeCoroutine());
            _curr.ReInitElements();
        }

        public static bool GetAutoTagAllowedForChildrenInGroupsValue()
        {
            return RenvetecBusiness.Instance.Settings.AutoTagAllowedForChildrenInGroups;
        }

        public static void SetAutoTagAllowedForChildrenInGroupsValue(bool value)
        {
            RenvetecBusiness.Instance.Settings.AutoTagAllowedForChildrenInGroups = value;
        }
    }
}
