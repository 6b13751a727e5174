/*
 * Builds the ordered list of UiElement descriptions for the options view: headers, dropdowns,
 * toggles and buttons grouped under interface, theme, parental control, video, animated
 * backgrounds, soundtrack, identification, previous-episode update, update source, cache and
 * advanced tasks sections. Each entry reads its starting value from NeoOptionsView or
 * ZappitiBusiness.Instance when the list is built, and it forwards changes or clicks back to a
 * NeoOptionsView method, so the list itself holds no setting state. A few entries decide
 * visibility through delegates the elements can call later, instead of through a value fixed at
 * build time.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.Settings;

namespace Assets.Scripts.Business.Settings
{
    /// <summary>
    /// Has no fields, so nothing is kept between calls and every call to GetOptionViewContent
    /// returns a fresh list.
    /// </summary>
    public static class OptionViewContent
    {
        /// <summary>
        /// Only the interface language dropdown sets an ID, taken from the enum name through
        /// ToString, so renaming Language changes that ID string.
        /// </summary>
        public enum IdUiElement
        {
            Language
        }

        /// <summary>
        /// Every starting value is read at call time: DefaultSelectedKey and Value come from
        /// ZappitiBusiness.Instance.Settings, its Configuration and NeoOptionsView getters, so
        /// ZappitiBusiness.Instance must exist before calling, and a list built earlier keeps the
        /// values read then. Some defaults are converted to strings to serve as dropdown keys,
        /// namely GetTimeBetweenEpisodes().ToString() and Configuration.VersionChannel.ToString();
        /// these conversions must yield the same form as the keys of the matching values
        /// dictionary.
        /// </summary>
        public static List<UiElement> GetOptionViewContent()
        {
            // Entries come in list order, each Header placed before the controls it titles, so
            // moving an entry moves it into another section. Dropdowns pair a
            // DropdownValuesDictionary with a DefaultSelectedKey and an OnValueChangedAction
            // receiving the chosen key; toggles pair Value with OnValueChanged receiving the new
            // bool; buttons carry only a Caption and an OnClickAction. Only the
            // time-between-episodes dropdown sets IsLabelBeforeButtonEnabled.
            var settingsUiElements = new List<UiElement>
            {
                new UiElement
                {
                    // Captions and popup titles are key strings such as
                    // "SettingsTabInterface.InterfaceLanguage" rather than display text, in the
                    // same dotted form that IpInfoResult passes to
                    // LocalizationComponent.TranslateText. Headers set only Type and Caption,
                    // except the animated backgrounds header, which also sets IsVisible and uses
                    // the same check as the toggle below it.
                    Type = UiElementTypes.Header,
                    Caption = "SettingsTabInterface.InterfaceLanguage"
                },

                new DropdownUiElement
                {
                    ID = IdUiElement.Language.ToString(),
                    Type = UiElementTypes.Dropdown,
                    DropdownValuesDictionary = NeoOptionsView.GetAvailableLanguages(),
                    DefaultSelectedKey = ZappitiBusiness.Instance.Settings.InterfaceLanguage,
                    PopupTitle = "SettingsTabInterface.InterfaceLanguage",
                    OnValueChangedAction = delegate(string key) { NeoOptionsView.SelectedLanguageChanged(key); }
                },

                new UiElement
                {
                    Type = UiElementTypes.Button,
                    Caption = "SettingsTabOptions.ShowTranslate",
                    OnClickAction = delegate { NeoOptionsView.ShowTranslateChoices(); }
                },

                new UiElement
                {
                    Type = UiElementTypes.Header,
                    Caption = "SettingsTabInterface.Theme"
                },

                new DropdownUiElement
                {
                    Type = UiElementTypes.Dropdown,
                    DropdownValuesDictionary = NeoOptionsView.GetAvailableThemes(),
                    DefaultSelectedKey = ZappitiBusiness.Instance.Settings.Theme,
                    PopupTitle = "SettingsTabInterface.Theme",
                    OnValueChangedAction = delegate(string key) { NeoOptionsView.ThemeChanged(key); }
                },

                new DropdownUiElement
                {
                    Type = UiElementTypes.Dropdown,
                    DropdownValuesDictionary = NeoOptionsView.GetAvailableLayoutType(),
                    DefaultSelectedKey = NeoOptionsView.LayoutType,
                    PopupTitle = "SettingsTabInterface.LayoutType",
                    OnValueChangedAction = delegate(string key) { NeoOptionsView.LayoutTypeChanged(key); }
                },

                new DropdownUiElement
                {
                    Type = UiElementTypes.Dropdown,
                    DropdownValuesDictionary = NeoOptionsView.GetAvailableVariations(),
                    DefaultSelectedKey = ZappitiBusiness.Instance.Configuration.ThemeVariation,
                    PopupTitle = "SettingsTabInterface.ThemeVariation",
                    OnValueChangedAction = delegate(string key) { NeoOptionsView.VariationChanged(key); }
                },
                new DropdownUiElement
                {
                    Type = UiElementTypes.Dropdown,
                    DropdownValuesDictionary = NeoOptionsView.GetAvailableMenus(),
                    DefaultSelectedKey = ZappitiBusiness.Instance.Settings.MainMenuVariation,
                    PopupTitle = "SettingsTabInterface.MenuVariation",
                    OnValueChangedAction = delegate(string key) { NeoOptionsView.MenuChanged(key); }
                },

                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetShowGlassValue(),
                    Caption = "SettingsTabInterface.GlassShow",
                    OnValueChanged = delegate(bool value) { NeoOptionsView.SetShowGlassValue(value); }
                },

                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetNewAllModuleValue(),
                    Caption = "SettingsTabInterface.ActiveNewAllModule",
                    OnValueChanged = delegate(bool value) { NeoOptionsView.SetNewAllModuleValue(value); }
                },

                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetShowHeaderValue(),
                    Caption = "SettingsTabInterface.ShowHeader",
                    OnValueChanged = delegate(bool value) { NeoOptionsView.SetShowHeaderValue(value); }
                },

                new UiElement
                {
                    Type = UiElementTypes.Header,
                    Caption = "SettingsTabInterface.ParentalControl"
                },

                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetParentalControlValue(),
                    Caption = "SettingsTabOptions.ActiveParentalControl",
                    OnValueChanged = delegate(bool value) { NeoOptionsView.SetParentalControlValue(value); }
                },

                new UiElement
                {
                    Type = UiElementTypes.Header,
                    Caption = "SettingsTabOptions.VideoOption",
                },

                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetAutoSeenState(),
                    Caption = "SettingsTabOptions.AutoSeenState",
                    OnValueChanged = delegate(bool value) { NeoOptionsView.AutoSeenState(value); }
                },

                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetNextEpisodeFeatureActiveStatus(),
                    Caption = "SettingsTabOptions.NextEpisodeActive",
                    OnValueChanged = delegate(bool value) { NeoOptionsView.SetNextEpisodeFeatureActiveStatus(value); }
                },

                new DropdownUiElement
                {
                    Type = UiElementTypes.Dropdown,
                    DropdownValuesDictionary = NeoOptionsView.GetTimeBetweenEpisodesVariations(),
                    DefaultSelectedKey = NeoOptionsView.GetTimeBetweenEpisodes().ToString(),
                    PopupTitle = "SettingsTabOptions.NextEpisodeTime",
                    OnValueChangedAction = delegate(string key) { NeoOptionsView.SetTimeBetweenEpisodes(key); },
                    IsLabelBeforeButtonEnabled = true
                },

                new UiElement
                {
                    Type = UiElementTypes.Header,
                    Caption = "SettingsTabOptions.AnimatedBackgrounds",
                    IsVisible = IsPlayerAnimatedBackgroundsAvailable
                },

                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetIsAnimatedBackgroundEnabledByDefault(),
                    Caption = "SettingsTabOptions.AnimatedBackgroundsCaption",
                    OnValueChanged = delegate(bool value) { NeoOptionsView.SetIsAnimatedBackgroundEnabledByDefault(value); },
                    IsVisible = IsPlayerAnimatedBackgroundsAvailable
                },

                new UiElement
                {
                    Type = UiElementTypes.Header,
                    Caption = "SettingsTabOptions.SoundtrackOption"
                },

                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetLaunchSoundtrackOnPosterStatus(),
                    Caption = "SettingsTabOptions.SoundtrackOnPoster",
                    OnValueChanged = delegate(bool value) { NeoOptionsView.SetLaunchSoundtrackOnPosterStatus(value); }
                },

                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetLaunchSoundtrackOnSynopsisStatus(),
                    Caption = "SettingsTabOptions.SoundtrackOnSynopsis",
                    OnValueChanged = delegate(bool value) { NeoOptionsView.SetLaunchSoundtrackOnSynopsisStatus(value); }
                },

                new DropdownUiElement
                {
                    Type = UiElementTypes.Dropdown,
                    DropdownValuesDictionary = NeoOptionsView.GetPossibleSoundtrackVolume(),
                    DefaultSelectedKey = ZappitiBusiness.Instance.Settings.SoundVolume,
                    PopupTitle = "SettingsTabOptions.SoundtrackVolume",
                    OnValueChangedAction = delegate(string key) { NeoOptionsView.SetSoundtrackVolume(key); }
                },

                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetSountrackIconVisibilityStatus(),
                    Caption = "SettingsTabOptions.SoundtrackIconVisibility",
                    OnValueChanged = delegate(bool value) { NeoOptionsView.SetSoundtrackIconVisibilityStatus(value); }
                },

                new UiElement
                {
                    Type = UiElementTypes.Header,
                    Caption = "SettingsTabOptions.IdentificationOptions"
                },

                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetScrapOnStartValue(),
                    Caption = "SettingsTabFolders.ScrapOnStarWindows",
                    OnValueChanged = delegate(bool value) { NeoOptionsView.SetScrapOnStartValue(value); }
                },

                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    IsVisible = delegate { return ZappitiBusiness.Instance.IsZappitiNas; },
                    Value = NeoOptionsView.GetRenameOnAutoScrap(),
                    Caption = "SettingsTabFolders.RenameOnAutoScrap",
                    OnValueChanged = delegate(bool value) { NeoOptionsView.SetRenameOnAutoScrap(value); }
                },

                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetAutoGroupSagaElementsValue(),
                    Caption = "SettingsTabOptions.AutoGroupSagaElements",
                    OnValueChanged = delegate(bool value) { NeoOptionsView.SetAutoGroupSagaElementsValue(value); }
                },

                new ToggleUiElement
                {
                    Type = UiElementTypes.Toggle,
                    Value = NeoOptionsView.GetAutoTagAllowedForChildrenInGroupsValue(),
                    Caption = "SettingsTabOptions.AutoTagAllowedForChildrenInGroups",
                    OnValueChanged = delegate(bool value)
                    {
                        // Toggle handlers pass the new bool unchanged to the matching
                        // NeoOptionsView setter. In this identification section only the
                        // rename-on-auto-scrap toggle sets IsVisible, through an inline delegate
                        // that reads ZappitiBusiness.Instance.IsZappitiNas each time the element
                        // invokes it.
                        NeoOptionsView.SetAutoTagAllowedForChildrenInGroupsValue(value);
                    }
                },

                new UiElement
                {
                    Type = UiElementTypes.Header,
                    Caption = "SettingsTabOptions.UpdatePreviousEpisodeSection"
                },

                new DropdownUiElement
                {
                    Type = UiElementTypes.Dropdown,
                    DropdownValuesDictionary = NeoOptionsView.GetAvailableUpdatePreviousEpisodeChoices(),
                    DefaultSelectedKey = NeoOptionsView.GetUpdatePreviousEpisode(),
                    PopupTitle = "SettingsTabOptions.UpdatePreviousEpisode",
                    OnValueChangedAction = delegate(string key) { NeoOptionsView.UpdatePreviousEpisodeChanged(key); }
                },

                new UiElement
                {
                    Type = UiElementTypes.Header,
                    Caption = "SettingsTabOptions.UpdateSource"
                },

                new DropdownUiElement
                {
                    Type = UiElementTypes.Dropdown,
                    DropdownValuesDictionary = NeoOptionsView.GetAvailableUpdateChannels(),
                    DefaultSelectedKey = ZappitiBusiness.Instance.Configuration.VersionChannel.ToString(),
                    PopupTitle = "Update.UpdateChannel",
                    OnValueChangedAction = delegate(string key) { NeoOptionsView.UpdateChannelChanged(key); }
                },

                new UiElement
                {
                    Type = UiElementTypes.Header,
                    Caption = "SettingsTabOptions.Cache"
                },

                new UiElement
                {
                    Type = UiElementTypes.Button,
                    Caption = "SettingsTabOptions.ClearCache",
                    OnClickAction = delegate { NeoOptionsView.OnClearCache(); }
                },

                new UiElement
                {
                    Type = UiElementTypes.Header,
                    Caption = "SettingsTabOptions.AdvancedTasks"
                },

                new UiElement
                {
                    Type = UiElementTypes.Button,
                    Caption = "SettingsTabOptions.ArticleFilterButton",
                    OnClickAction = delegate { NeoOptionsView.EditExcludedArticleInMovieTitle(); }
                },

                new UiElement
                {
                    Type = UiElementTypes.Button,
                    Caption = "SettingsTabOptions.AdvancedTasks",
                    IsVisible = NeoOptionsView.AdvancedTaskAvailable,
                    OnClickAction = delegate { NeoOptionsView.ShowAdvancedTasks(); }
                },

                new UiElement
                {
                    Type = UiElementTypes.Button,
                    Caption = "SettingsTabOptions.CollectionCsv",
                    OnClickAction = delegate { NeoOptionsView.SendCollectionCsv(); }
                }

            };
            // The advanced tasks button takes its IsVisible from
            // NeoOptionsView.AdvancedTaskAvailable; the cache, article filter and CSV buttons only
            // forward their clicks.
            return settingsUiElements;
        }

        private static bool IsPlayerBlurayMenuAvailable()
        {
            // Always reports false.
            return false;
        }

        /// <summary>
        /// Assigned as a method group to two IsVisible fields, so it does not run while the list is
        /// built but whenever each element invokes it; each call builds a new
        /// AnimatedBackgroundHelper and returns its answer, with nothing cached between calls.
        /// </summary>
        private static bool IsPlayerAnimatedBackgroundsAvailable()
        {
            var animatedBackgroundHelper = new AnimatedBackgroundHelper();
            return animatedBackgroundHelper.IsAnimatedBackgroundsAvailable();
        }
    }
}
