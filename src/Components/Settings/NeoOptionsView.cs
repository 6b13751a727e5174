/*
 * Builds and drives the options page of the settings screen. Init captures the parent settings
 * component and the current instance in static fields, then builds rows from the option content
 * list. Most of the class is static getters, setters and change handlers that the rows call to
 * read and write the business singleton's Settings and Configuration. Several handlers open popups
 * through coroutines, and theme, layout and parental changes re-initialise the existing rows in
 * place. Save reloads the menu only when the movie header setting changed since Init, then
 * persists the configuration.
 */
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
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components.Settings
{
    public class NeoOptionsView : SettingsAutoUiView
    {
        /// <summary>
        /// Shared by every instance and read by the static handlers; Init resets it from the theme
        /// variation, and LayoutTypeChanged overwrites it.
        /// </summary>
        public static string LayoutType = "Page";
        /// <summary>
        /// Set by Init and used by the static language handlers to reach the identification view,
        /// so those handlers depend on Init having run first.
        /// </summary>
        private static SettingsComponent _parent;
        public GameObject ExcludedArticleInMovieTitlePrefab;
        public Selectable OptionTab;
        public Button SaveButton;

        /// <summary>
        /// Last instance passed through Init; static handlers that must touch rows or prefabs
        /// (ReInitElements, the excluded-article popup) go through it.
        /// </summary>
        public static NeoOptionsView _curr;
        /// <summary>
        /// Value of HeaderOnMovie when Init ran, kept so Save can tell whether the user toggled it
        /// during this visit.
        /// </summary>
        private bool _headersDefaultValue;
        /// <summary>
        /// Guard that keeps a second translation download from starting while one is still in
        /// progress.
        /// </summary>
        private static bool _alreadyUpdatingTranslation;

        /// <summary>
        /// Must run before any static handler that uses _parent or _curr, since only this method
        /// assigns them.
        /// </summary>
        public override void Init(SettingsComponent parent)
        {
            _curr = this;
            gameObject.SetActive(true);

            _parent = parent;
            Target = gameObject;

            // The layout follows the saved variation name: for example a variation containing
            // "Scroll" selects the scroll layout, and any other name falls back to "Page".
            if (ZappitiBusiness.Instance.Configuration.ThemeVariation.Contains("Scroll"))
                LayoutType = "Scroll";
            else
                LayoutType = "Page";
            // Replaces the element list with a fresh copy of the option content before the rows
            // are instantiated.
            _uiElements = OptionViewContent.GetOptionViewContent();

            // Snapshot taken before the rows exist, so later edits through SetShowHeaderValue show
            // up as a difference in IsGraphicalModification.
            _headersDefaultValue = ZappitiBusiness.Instance.Settings.HeaderOnMovie;
            InstanciateElements();
        }

        /// <summary>
        /// Refreshes the existing rows in place rather than destroying and rebuilding them, so row
        /// objects and their navigation links stay as they were.
        /// </summary>
        private void ReInitElements()
        {
            // Hidden elements have no row, as in InstanciateElements, so each row gets its own.
            _uiElements = OptionViewContent.GetOptionViewContent().Where(element => element.IsVisible() && (
                element.Type == UiElementTypes.Button ||
                element.Type == UiElementTypes.Dropdown ||
                element.Type == UiElementTypes.Toggle ||
                element.Type == UiElementTypes.Slider)).ToList();

            // Rows and filtered elements are paired by index, so the filtered list must have at
            // least as many entries as there are rows.
            int i = 0;
            foreach (var com in _selectableElemList)
            {
                com.UiElement = _uiElements[i];
                // Init on the row re-reads the newly assigned element, which is what lets a
                // changed theme, layout or parental state show up without recreating the row.
                com.Init();
                LocalizationComponent.TranslateAll(transform);
                i++;
            }
        }

        /// <summary>
        /// Order matters: the menu reload request is queued first, then the configuration is
        /// written, so both reflect the same settings.
        /// </summary>
        public override void Save()
        {
            if (IsGraphicalModification())
            {
                // Only a header change counts as graphical here; other option changes are saved
                // without asking the menu to reload.
                var menuComponent = ZappitiController.Instance.LastMenuComponent.GetComponent<MenuComponent>();
                if (menuComponent != null)
                    menuComponent.AskToReloadMenu();
            }

            ZappitiBusiness.Instance.SaveConfiguration();
        }

        /// <summary>
        /// True only when HeaderOnMovie now differs from its value at Init; toggling it twice
        /// counts as no change.
        /// </summary>
        private bool IsGraphicalModification() {
            return _headersDefaultValue != ZappitiBusiness.Instance.Settings.HeaderOnMovie;
        }

        /// <summary>
        /// Chains the rows vertically with explicit navigation and links both ends to the Save
        /// button so the cursor wraps around. With rows A, B, C: A goes up to Save and down to B, B
        /// goes up to A and down to C, C goes down to Save, and Save goes up to C and down to A.
        /// </summary>
        public override void InitNavigation()
        {
            Selectable lastSelectable = null;
            // An inactive or unassigned Save button is treated as absent, so the first row gets no
            // up target and the last row no down target.
            var save = SaveButton != null && SaveButton.IsActive() ? SaveButton : null;

            foreach (var com in _selectableElemList)
            {
                Selectable mycurrSelectabl = com.MainSelectable;
                // Navigation is a struct, so each change is made on a new value and assigned back
                // whole; editing the property's copy would have no effect.
                Navigation navigationCurr = new Navigation();
                navigationCurr.mode = Navigation.Mode.Explicit;
                navigationCurr.selectOnUp = lastSelectable != null ? (Selectable)lastSelectable : save;
                // Down and right are copied from the row's current navigation; down is a
                // placeholder that the next iteration overwrites with the following row.
                navigationCurr.selectOnDown = com.MainSelectable.navigation.selectOnDown;
                // Left always returns to the options tab, whichever row has focus.
                navigationCurr.selectOnLeft = OptionTab;
                navigationCurr.selectOnRight = com.MainSelectable.navigation.selectOnRight;
                mycurrSelectabl.navigation = navigationCurr;

                // Once the current row is known, the previous row's down link is rewritten to
                // point at it, keeping that row's up link unchanged.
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

            // Runs only when there was at least one row, which also keeps FirstOrDefault below
            // from returning null.
            if (lastSelectable != null)
            {
                Selectable tmp = lastSelectable;
                Navigation nav = new Navigation();
                nav.mode = Navigation.Mode.Explicit;
                nav.selectOnUp = lastSelectable.navigation.selectOnUp;
                // Closes the chain: the last row goes down to Save, or to nothing when Save is
                // inactive.
                nav.selectOnDown = save;
                nav.selectOnLeft = OptionTab;
                nav.selectOnRight = lastSelectable.navigation.selectOnRight;
                tmp.navigation = nav;

                Button saveButton = SaveButton;
                Navigation savenav = new Navigation();
                savenav.mode = Navigation.Mode.Explicit;
                savenav.selectOnUp = lastSelectable;
                // Going down from Save wraps to the first row.
                savenav.selectOnDown = _selectableElemList.FirstOrDefault().MainSelectable;
                savenav.selectOnLeft = OptionTab;
                savenav.selectOnRight = lastSelectable.navigation.selectOnRight;
                if (saveButton != null)
                    ((Selectable)saveButton).navigation = savenav;
            }
        }

        /// <summary>
        /// Applies the new interface language everywhere it is stored: the current culture, the
        /// interface setting, the last used culture and the subtitle language of the current
        /// collection's date entry.
        /// </summary>
        public static void SelectedLanguageChanged(string newkey)
        {
            LanguageLoader.SetCultureInfo(System.Globalization.CultureInfo.CreateSpecificCulture(newkey));
            ZappitiBusiness.Instance.Settings.InterfaceLanguage = newkey;
            ZappitiBusiness.Instance.Configuration.LastCultureUsed = newkey;
            ZappitiBusiness.Instance.Configuration.GetCollectionDate(ZappitiBusiness.Instance.Collection).SubtitleLanguage = newkey;

            // Retranslates the whole UI tree from the root, then rerenders the current stage so
            // views built from text pick up the new language.
            LocalizationComponent.TranslateAll(RootController.Instance.transform);

            ZappitiController.Instance.StageDirector.RerenderCurrent();

            // Offers to align the scraping language only when it differs from the new interface
            // language; the popup runs on the main controller because this method is static.
            if (_parent.IdentificationView.GetComponent<IdentificationViewMobileComponent>().ScrapLanguage.SelectedKey != newkey)
                ZappitiController.Instance.StartCoroutine(ChangeScrapLanguageConfirm(newkey));
        }

        public static void SubtitlePrimaryLanguageChanged(string newKey)
        {
            ZappitiBusiness.Instance.Settings.SubtitlePrimaryLanguage = newKey;
        }

        public static void SubtitleSecondaryLanguageChanged(string newKey)
        {
            ZappitiBusiness.Instance.Settings.SubtitleSecondaryLanguage = newKey;
        }

        /// <summary>
        /// Keys are enum names so the stored setting can be matched back to an enum value; values
        /// are the translated labels shown in the dropdown.
        /// </summary>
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
            ZappitiBusiness.Instance.Settings.BluRayMenuLaunchBehaviour = key;
        }

        /// <summary>
        /// Waits for the confirmation popup to load from the asset bundle; if loading yields
        /// nothing, the coroutine ends without changing the scraping language.
        /// </summary>
        private static IEnumerator ChangeScrapLanguageConfirm(string newkey)
        {
            SimpleConfirmPopup confirmPop = null;
            yield return ZappitiController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleConfirmPopup>("ContextualViews/PopupWindows/SimpleConfirmBox", ZappitiController.Instance.Canvas, popup => confirmPop = popup));

            if (confirmPop == null)
                yield break;

            confirmPop.Title.text = LocalizationComponent.TranslateText("SettingsTabOptions.ChangeScrapLanguageTitle");
            confirmPop.Disclaimer.text = LocalizationComponent.TranslateText("SettingsTabOptions.ChangeScrapLanguageDisclaimer");
            // The scraping language is changed only if the user confirms; otherwise it keeps its
            // old value.
            confirmPop.OnYes = () => _parent.IdentificationView.GetComponent<IdentificationViewMobileComponent>().ScrapLanguage.SetSelectedKey(newkey, true);
            confirmPop.Refresh();
        }

        /// <summary>
        /// "Default" is always offered first; each purchased item adds the theme it maps to in
        /// ListTheme.Themes.
        /// </summary>
        public static Dictionary<string, object> GetAvailableThemes()
        {
            var dictionary = new Dictionary<string, object>();
            dictionary.Add("Default", LocalizationComponent.TranslateText("Theme.Default"));
            var themes = dictionary;

            try
            {
                foreach (var item in ZappitiBusiness.Instance.Settings.PurchaseList)
                {
                    string theme = null;
                    // Items with no mapping leave theme null and are skipped, and two purchases
                    // mapping to the same theme add it once.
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

        /// <summary>
        /// Keys are culture names and values their native names; a repeated culture name would make
        /// Add throw.
        /// </summary>
        public static Dictionary<string, object> GetAvailableLanguages()
        {
            Dictionary<string, object> languages = new Dictionary<string, object>();
            foreach (var lang in LanguageDictionary.GetLanguages())
                languages.Add(lang.Name, lang.NativeName);

            return languages;
        }

        /// <summary>
        /// Same list with a "None" key in front; its label is stored as the key "Language.None" and
        /// is not passed through TranslateText here.
        /// </summary>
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
            ZappitiController.Instance.StartCoroutine(ShowConfirmCoroutine());
        }

        /// <summary>
        /// Loads the confirmation popup, gives up quietly if it did not load, and clears the cache
        /// only when the user answers yes.
        /// </summary>
        static IEnumerator ShowConfirmCoroutine()
        {
            SimpleConfirmPopup confirmPop = null;
            yield return ZappitiController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleConfirmPopup>("ContextualViews/PopupWindows/SimpleConfirmBox", ZappitiController.Instance.Canvas, popup => confirmPop = popup));

            if (confirmPop == null)
                yield break;

            confirmPop.Title.text = LocalizationComponent.TranslateText("SettingsTabOptions.ClearCacheTitle");
            confirmPop.Disclaimer.text = LocalizationComponent.TranslateText("SettingsTabOptions.ClearCacheDisclaimer");
            confirmPop.OnYes = () => ZappitiController.Instance.ClearCache();
            confirmPop.Refresh();
        }

        /// <summary>
        /// Runs on the root controller because the download coroutine must outlive this view.
        /// </summary>
        public static void DownloadTranslate()
        {
            RootController.Instance.StartCoroutine(StartDownloadTranslate());
        }

        public static void ShowTranslateChoices()
        {
            RootController.Instance.StartCoroutine(ShowTranslateChoicesCoroutine());
        }

        /// <summary>
        /// Always offers download and web access; removal is offered only when a local translation
        /// file exists for the last used culture.
        /// </summary>
        static IEnumerator ShowTranslateChoicesCoroutine()
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", RootController.Instance.CurrentApplication.Canvas, popup => confirmPop = popup));

            if (confirmPop == null)
                yield break;

            var answers = new List<SimpleFlexibleAnswerModel>();
            answers.Add(new SimpleFlexibleAnswerModel { OnSelected = () => DownloadTranslate(), AnswerValue = "SettingsTabOptions.DownloadTranslate" });
            answers.Add(new SimpleFlexibleAnswerModel { OnSelected = () => OnAccessTranslate(), AnswerValue = "SettingsTabOptions.AccessTranslate" });
            // Path is computed once and captured by the removal answer, so the file removed is the
            // one checked here even if the culture changes while the popup is open.
            var traductionFileToDelete = BusinessPath.GetLanguageFile(ZappitiBusiness.Instance.Configuration.LastCultureUsed + ".xml");

            if (File.Exists(traductionFileToDelete))
                answers.Add(new SimpleFlexibleAnswerModel { OnSelected = () => RemoveTranslate(traductionFileToDelete), AnswerValue = "SettingsTabOptions.RemoveTranslate" });

            // The last argument is the popup's own DestroyThis, passed as its closing action.
            confirmPop.Init(answers.ToArray(), "SettingsTabOptions.InterfaceTranslate", "", confirmPop.DestroyThis);
        }

        public static void SetNextEpisodeFeatureActiveStatus(bool value)
        {
            ZappitiBusiness.Instance.Settings.NextEpisode = value;
        }

        public static bool GetNextEpisodeFeatureActiveStatus()
        {
            return ZappitiBusiness.Instance.Settings.NextEpisode;
        }

        public static void SetLaunchSoundtrackOnPosterStatus(bool value)
        {
            ZappitiBusiness.Instance.Settings.SoundOnPoster = value;
        }

        public static bool GetLaunchSoundtrackOnPosterStatus()
        {
            return ZappitiBusiness.Instance.Settings.SoundOnPoster;
        }

        public static void SetLaunchSoundtrackOnSynopsisStatus(bool value)
        {
            ZappitiBusiness.Instance.Settings.SoundOnSynopsis = value;
        }

        public static bool GetLaunchSoundtrackOnSynopsisStatus()
        {
            return ZappitiBusiness.Instance.Settings.SoundOnSynopsis;
        }

        public static void SetSoundtrackVolume(string key)
        {
            ZappitiBusiness.Instance.Settings.SoundVolume = key;
        }

        public static string GetSoundtrackVolume()
        {
            return ZappitiBusiness.Instance.Settings.SoundVolume;
        }

        public static void SetSoundtrackIconVisibilityStatus(bool active)
        {
            ZappitiBusiness.Instance.Settings.SountrackIconVisible = active;
        }

        public static bool GetSountrackIconVisibilityStatus()
        {
            return ZappitiBusiness.Instance.Settings.SountrackIconVisible;
        }

        public static void SetIsAnimatedBackgroundEnabledByDefault(bool value)
        {
            ZappitiBusiness.Instance.Settings.IsAnimatedBackgroundEnabledByDefault = value;
        }

        public static bool GetIsAnimatedBackgroundEnabledByDefault()
        {
            return ZappitiBusiness.Instance.Settings.IsAnimatedBackgroundEnabledByDefault;
        }

        /// <summary>
        /// int.Parse throws on non-numeric text; the dropdown keys from
        /// GetTimeBetweenEpisodesVariations ("5" to "20") all parse, for example "15" stores 15.
        /// </summary>
        public static void SetTimeBetweenEpisodes(string value)
        {
            ZappitiBusiness.Instance.Settings.TimeBetweenEpisodes = int.Parse(value);
        }

        public static int GetTimeBetweenEpisodes()
        {
            return ZappitiBusiness.Instance.Settings.TimeBetweenEpisodes;
        }

        /// <summary>
        /// Key and label are the same number string, and the key is what SetTimeBetweenEpisodes
        /// parses.
        /// </summary>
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

        /// <summary>
        /// Two-stage load: the popup shell first, then the command editor inside its content area;
        /// if either load fails the coroutine stops, and the title is set only after both have
        /// loaded.
        /// </summary>
        static IEnumerator ShowRemoteCustomScreenCoroutine()
        {
            PopupNoScrollViewComponent popup = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<PopupNoScrollViewComponent>("ContextualViews/PopupWindows/PopupNoScroll", ZappitiController.Instance.Canvas, result => popup = result));

            if (popup == null)
                yield break;

            EditCustomRemoteCommandsComponent editCustoms = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<EditCustomRemoteCommandsComponent>("ContextualViews/PopupWindows/EditCustomRemoteCommands", popup.Content, result => editCustoms = result));

            if (editCustoms == null)
                yield break;

            popup.title.text = LocalizationComponent.TranslateText("CustomRemoteCommand.Title");
        }

        /// <summary>
        /// Advanced tasks are offered only when the business singleton is not in cloud mode.
        /// </summary>
        public static bool AdvancedTaskAvailable()
        {
            return !ZappitiBusiness.Instance.IsZappitiCloud;
        }

        public static void SendCollectionCsv()
        {
            ZappitiController.Instance.SendCollectionCsv();
        }

        /// <summary>
        /// Builds a sign-in address on the cloud server with the configured email and auth key,
        /// each URI-escaped, and a return path to the translation page, then opens it through the
        /// shell so the system's default handler for web addresses opens it.
        /// </summary>
        public static void OnAccessTranslate()
        {
            var url = string.Format("https://{0}/SignIn?email={2}&authkey={3}&returnUrl={4}", ZappitiBusiness.CloudServerUrl, 443, Uri.EscapeDataString(ZappitiBusiness.Instance.Configuration.Email), Uri.EscapeDataString(ZappitiBusiness.Instance.AuthKey.ToString()), Uri.EscapeDataString("/Traduction"));
            var process = new Process();
            process.StartInfo.FileName = url;
            process.StartInfo.UseShellExecute = true;
            process.Start();
        }

        /// <summary>
        /// Shows a one-button popup whose OK answer is selected by default and destroys the popup
        /// when chosen.
        /// </summary>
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
            ZappitiBusiness.Instance.Settings.HasAReflection = value;
        }

        public static void SetNewAllModuleValue(bool value)
        {
            ZappitiBusiness.Instance.Settings.IsNewAllModuleActivated = value;
        }

        public static bool GetShowGlassValue()
        {
            return ZappitiBusiness.Instance.Settings.HasAReflection;
        }

        public static bool GetNewAllModuleValue()
        {
            return ZappitiBusiness.Instance.Settings.IsNewAllModuleActivated;
        }

        public static void SetShowHeaderValue(bool value)
        {
            ZappitiBusiness.Instance.Settings.HeaderOnMovie = value;
        }

        public static bool GetShowHeaderValue()
        {
            return ZappitiBusiness.Instance.Settings.HeaderOnMovie;
        }

        /// <summary>
        /// Only a real change rewrites the variation: the old theme name inside the variation
        /// string is replaced by the new one, for example "Default-Page" becomes "Dark-Page" when
        /// switching from Default to Dark.
        /// </summary>
        public static void ThemeChanged(string key)
        {
            if (!key.Equals(ZappitiBusiness.Instance.Settings.Theme))
            {
                ZappitiBusiness.Instance.Configuration.ThemeVariation = ZappitiBusiness.Instance.Configuration.ThemeVariation.Replace(ZappitiBusiness.Instance.Settings.Theme, key);
                ZappitiBusiness.Instance.Settings.Theme = key;
                // The flag lets GetAvailableVariations pick a valid variation for the new theme
                // when the rows are re-initialised just after.
                SettingsComponent.ThemeChanged = true;
                _curr.ReInitElements();
            }
            else
                ZappitiBusiness.Instance.Settings.Theme = key;
        }

        /// <summary>
        /// Builds a popup with one button per TaskType value followed by one per client task type;
        /// pressing a button starts that task and closes the popup.
        /// </summary>
        public static void ShowAdvancedTasks() {
            var switchCollectionPopup = new ActionPopup();
            switchCollectionPopup.ActionElements = new List<global::Assets.Scripts.Components.Elements.UiElement>();

            foreach (var value in Enum.GetValues(typeof(TaskType)).Cast<TaskType>()) {
                // Local copy so each button's lambda starts its own task type.
                var taskType = value;
                var element = new global::Assets.Scripts.Components.Elements.UiElement() {
                    // Captions are localisation keys built from the enum name, for example
                    // "AdvancedTask." followed by the value's name.
                    Caption = "AdvancedTask." + taskType,
                    Type = global::Assets.Scripts.Components.Elements.UiElementTypes.Button,
                    OnClickAction = () => {
                        ZappitiController.Instance.StartTask(taskType);
                        switchCollectionPopup.Close();
                    }
                };

                switchCollectionPopup.ActionElements.Add(element);
            }

            foreach (var clientTask in GetClientTasks()) {
                // Client tasks are passed to StartTask as Type objects rather than enum values.
                var clientTaskType = clientTask;
                var element = new global::Assets.Scripts.Components.Elements.UiElement() {
                    Caption = "AdvancedTask." + clientTaskType.Name,
                    Type = global::Assets.Scripts.Components.Elements.UiElementTypes.Button,
                    OnClickAction = () => {
                        ZappitiController.Instance.StartTask(clientTaskType);
                        switchCollectionPopup.Close();
                    }
                };

                switchCollectionPopup.ActionElements.Add(element);
            }

            switchCollectionPopup.Fill(null, LocalizationComponent.TranslateText("SettingsTabOptions.AdvancedTasks"));
            switchCollectionPopup.SetSelectedKey(null, true);
            switchCollectionPopup.Show(null, true);
        }

        /// <summary>
        /// Client-side task types listed in the advanced tasks popup after the enum-based tasks.
        /// </summary>
        private static Type[] GetClientTasks() {
            return new Type[] {
                typeof(FullScanTask)
            };
        }

        public static void SetScrapOnStartValue(bool value)
        {
            ZappitiBusiness.Instance.Settings.ScanAtLauch = value;
        }

        public static bool GetScrapOnStartValue()
        {
            return ZappitiBusiness.Instance.Settings.ScanAtLauch;
        }

        public static void SetRenameOnAutoScrap(bool value)
        {
            ZappitiBusiness.Instance.Settings.RenameFileOnNasWhenScan = value;
        }

        public static bool GetRenameOnAutoScrap()
        {
            return ZappitiBusiness.Instance.Settings.RenameFileOnNasWhenScan;
        }

        public static void EditExcludedArticleInMovieTitle()
        {
            RootController.Instance.StartCoroutine(ShowEditExcludedArticleInMovieTitleCoroutine());
        }

        /// <summary>
        /// Loads the popup, puts an instance of this view's excluded-article prefab in its content,
        /// then waits for the popup's input-with-button component to set up its button; it depends
        /// on _curr having been set by Init.
        /// </summary>
        static IEnumerator ShowEditExcludedArticleInMovieTitleCoroutine()
        {
            PopupNoScrollNewViewComponent popup = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<PopupNoScrollNewViewComponent>("ContextualViews/PopupWindows/PopupNoScrollNew", ZappitiController.Instance.Canvas, result => popup = result));

            if (popup == null)
                yield break;

            // The title is assigned the localisation key itself, not translated text.
            popup.title.text = "SettingsTabScrapers.ExcludedArticleInMovieTitle";

            var input = GUIHelper.Instanciate(_curr.ExcludedArticleInMovieTitlePrefab, popup.Content).GetComponentInChildren<InputField>();

            var inputButton = popup.GetComponentInChildren<InputFieldWithButtonComponent>();
            yield return RootController.Instance.StartCoroutine(inputButton.InitButton(popup));
        }

        public static void AutoSeenState(bool value)
        {
            ZappitiBusiness.Instance.Settings.SeenStateAuto = value;
        }

        public static bool GetAutoSeenState()
        {
            return ZappitiBusiness.Instance.Settings.SeenStateAuto;
        }

        public static bool GetAutoGroupSagaElementsValue()
        {
            return ZappitiBusiness.Instance.Settings.AddToSagaOnScrap;
        }

        public static void SetAutoGroupSagaElementsValue(bool value)
        {
            ZappitiBusiness.Instance.Settings.AddToSagaOnScrap = value;
        }

        /// <summary>
        /// Fixed pair of layout choices whose keys match the values LayoutTypeChanged compares
        /// against the static LayoutType.
        /// </summary>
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

        /// <summary>
        /// Ignores re-selecting the current layout; a real change marks the theme as changed,
        /// updates the shared layout and refreshes the rows.
        /// </summary>
        public static void LayoutTypeChanged(string key)
        {
            if (!key.Equals(NeoOptionsView.LayoutType))
            {
                SettingsComponent.ThemeChanged = true;
                NeoOptionsView.LayoutType = key;
                _curr.ReInitElements();
            }
        }

        /// <summary>
        /// Lists the variations whose names contain the current theme name, ignoring case, labelled
        /// by their translation.
        /// </summary>
        public static Dictionary<string, object> GetAvailableVariations()
        {
            var variations = new Dictionary<string, object>();
            try
            {
                foreach (var var in ZappitiBusiness.Instance.GetAvailableThemeVariations())
                    if (var.ToLowerInvariant().Contains(ZappitiBusiness.Instance.Settings.Theme.ToLowerInvariant()) && !variations.ContainsKey(var))
                    {
                        // When the returned text still contains "Theme.", the label falls back to
                        // the Custom label if it also contains "_custom", otherwise to the raw
                        // variation name.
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

                // Besides listing, this getter can change state: after a theme change, if the
                // saved variation is not among the listed ones, the first listed variation is
                // applied.
                if (SettingsComponent.ThemeChanged && variations.Count > 0 && !variations.ContainsKey(ZappitiBusiness.Instance.Configuration.ThemeVariation))
                    VariationChanged(variations.First().Key);
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return variations;
        }

        /// <summary>
        /// The change flag is raised only for a different variation, but the variation is written
        /// in every case.
        /// </summary>
        public static void VariationChanged(string key)
        {
            if (!key.Equals(ZappitiBusiness.Instance.Configuration.ThemeVariation))
                SettingsComponent.ThemeChanged = true;

            // Leaving a variation whose name contains "2-35" for one that lacks it requests an
            // overscan reset.
            if (ZappitiBusiness.Instance.Configuration.ThemeVariation.Contains("2-35") && !key.Contains("2-35"))
                SettingsComponent.NeedToResetOverscan = true;

            ZappitiBusiness.Instance.Configuration.ThemeVariation = key;
        }

        /// <summary>
        /// Flags a theme change only when the menu variation differs; the value is stored either
        /// way.
        /// </summary>
        public static void MenuChanged(string key)
        {
            if (!key.Equals(ZappitiBusiness.Instance.Settings.MainMenuVariation))
                SettingsComponent.ThemeChanged = true;

            ZappitiBusiness.Instance.Settings.MainMenuVariation = key;
        }

        public static Dictionary<string, object> GetAvailableMenus()
        {
            var returns = new Dictionary<string, object>();
            returns.Add(MainMenuVariation.Showcase.ToString(), LocalizationComponent.TranslateText("Menu.Old"));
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

        /// <summary>
        /// Stable and Beta are always listed; Nightly is added only for admin users. Labels use
        /// keys such as "Update.StableChannel".
        /// </summary>
        public static Dictionary<string, object> GetAvailableUpdateChannels()
        {
            Dictionary<string, object> returns = new Dictionary<string, object>();
            returns.Add(VersionChannel.Stable.ToString(), LocalizationComponent.TranslateText($"Update.{VersionChannel.Stable}Channel"));
            returns.Add(VersionChannel.Beta.ToString(), LocalizationComponent.TranslateText($"Update.{VersionChannel.Beta}Channel"));
            if (ZappitiBusiness.Instance.IsAdminUser)
                returns.Add(VersionChannel.Nightly.ToString(), LocalizationComponent.TranslateText($"Update.{VersionChannel.Nightly}Channel"));
            return returns;
        }

        /// <summary>
        /// A missing or empty stored value is reported as "Ask", so the dropdown always has a valid
        /// selection.
        /// </summary>
        public static string GetUpdatePreviousEpisode()
        {
            var value = ZappitiBusiness.Instance.Settings.MarkPreviousEpisodes;
            return (string.IsNullOrEmpty(value)) ? UpdatePreviousEpisodeEnum.Ask.ToString() : value;
        }

        public static void UpdatePreviousEpisodeChanged(string key)
        {
            ZappitiBusiness.Instance.Settings.MarkPreviousEpisodes = key;
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and throws on an unknown name; the error is logged and the
        /// channel is left as it was.
        /// </summary>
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

        /// <summary>
        /// Downloads the interface translation, installs it as the dictionary for its culture,
        /// reapplies the last used culture, and writes both the translation file and the version
        /// file. A null download result counts as failure and only shows the failure notice.
        /// </summary>
        public static IEnumerator StartDownloadTranslate()
        {
            // A second call while a download is running returns at once, so two downloads cannot
            // overlap.
            if (_alreadyUpdatingTranslation)
                yield break;

            _alreadyUpdatingTranslation = true;
            string onAction = null;
            // The result arrives through the callback; the yield waits until the cloud client's
            // coroutine has finished.
            yield return RootController.Instance.StartCoroutine(RenvetecCloudClient.DownloadTranslate(result => onAction = result));
            if (onAction != null)
            {
                var dict = new RessourceLanguageDictionnary(onAction);
                dict.Load();

                LanguageDictionary.ReplaceDictionary(System.Globalization.CultureInfo.GetCultureInfo(dict.CultureName), dict);

                // Reapplying the culture makes the replaced dictionary take effect for the current
                // interface language.
                LanguageLoader.SetCultureInfo(System.Globalization.CultureInfo.CreateSpecificCulture(ZappitiBusiness.Instance.Configuration.LastCultureUsed));

                File.WriteAllText(BusinessPath.GetLanguageFile(ZappitiBusiness.Instance.Configuration.LastCultureUsed + ".xml"), onAction);
                File.WriteAllText(BusinessPath.GetLanguageFileVersionPath(), UnityVersion.Version);

                NotifierHelper.Show(LocalizationComponent.TranslateText("Translate.Good"), NotificationType.Information);
            }
            else
                NotifierHelper.Show(LocalizationComponent.TranslateText("Translate.Bad"), NotificationType.Information);

            // Cleared on both the success and the failure path so a later download can run.
            _alreadyUpdatingTranslation = false;
        }

        /// <summary>
        /// Deletes the given translation file and shows the same success notice as a download.
        /// </summary>
        public static void RemoveTranslate(string traductionFileToDelete)
        {
            File.Delete(traductionFileToDelete);
            NotifierHelper.Show(LocalizationComponent.TranslateText("Translate.Good"), NotificationType.Information);
        }

        /// <summary>
        /// Parental control counts as enabled whenever a code is stored; an empty string counts as
        /// disabled.
        /// </summary>
        public static bool GetParentalControlValue()
        {
            return !string.IsNullOrEmpty(ZappitiBusiness.Instance.Settings.ParentalControlCode);
        }

        /// <summary>
        /// Turning it off clears the code at once; turning it on only starts registration, so the
        /// code is set only if registration stores one.
        /// </summary>
        public static void SetParentalControlValue(bool active)
        {
            if (active)
                RootController.Instance.StartCoroutine(RegisterParentalCode());
            else
                ZappitiBusiness.Instance.Settings.ParentalControlCode = null;
        }

        /// <summary>
        /// Waits for registration to finish, whatever its outcome, then re-initialises the rows so
        /// the toggle re-reads GetParentalControlValue.
        /// </summary>
        public static IEnumerator RegisterParentalCode()
        {
            yield return RootController.Instance.StartCoroutine(ZappitiController.Instance.RegisterParentalCodeCoroutine());
            _curr.ReInitElements();
        }

        public static bool GetAutoTagAllowedForChildrenInGroupsValue()
        {
            return ZappitiBusiness.Instance.Settings.AutoTagAllowedForChildrenInGroups;
        }

        public static void SetAutoTagAllowedForChildrenInGroupsValue(bool value)
        {
            ZappitiBusiness.Instance.Settings.AutoTagAllowedForChildrenInGroups = value;
        }
    }
}
