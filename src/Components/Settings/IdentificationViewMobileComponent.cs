/*
 * Backs the mobile settings page for metadata scraping. It fills dropdown popups with language and
 * scraper choices taken from the shared settings, lets the user edit an excluded-words string in a
 * separate popup, and writes the choices back in Save. Init must run before Save, because it
 * stores the parent and loads ExcludedText and the toggle state. Save only assigns values on
 * ZappitiBusiness.Instance.Settings and makes no client call itself. When the scraping language
 * differs from the interface language shown in the parent's interface view, a confirmation popup
 * can also switch the interface language and retranslate the UI.
 */
using Assets.Scripts.Business;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Assets.Scripts.Components.AutoUI;
using Assets.Scripts.Business.Settings;
using Assets.Scripts.UI;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components.Settings
{
    public class IdentificationViewMobileComponent : SettingsAutoUiView
    {

        public Popup ScrapLanguage;

        public Popup MovieInfoScraper;

        public Popup MoviePictureScraper;

        public Popup TvShowInfoScraper;

        public Popup TvShowPictureScraper;

        public Popup BonusAndTrailerScraper;

        /// <summary>
        /// Working copy of the excluded words: loaded in Init, replaced when the edit popup is
        /// destroyed, and copied back to the settings in Save.
        /// </summary>
        public string ExcludedText;

        public Toggle ExcludeAFT;

        public Button ExcludedWordsButton;

        public GameObject ExcludedTextEditPrefab;

        /// <summary>
        /// Set in Init; GetLanguageComponent reads it to reach the interface view, so before Init
        /// the language sync does nothing.
        /// </summary>
        private SettingsComponent _parent;

        public Button SaveButton;

        private void Start()
        {
        }

        public override void Init(SettingsComponent parent)
        {
            _parent = parent;
            // Popups are filled before anything else, so each SetSelectedKey call has keys to
            // match against.
            this.InitPopupsValues();
            this.ExcludedText = ZappitiBusiness.Instance.Settings.ExcludedWords;
            this.ExcludeAFT.isOn = ZappitiBusiness.Instance.Settings.IsExcludeAtFirstFind;
        }

        private void InitPopupsValues()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            // Keys are culture names such as "fr-FR" and the labels are native names such as
            // "français", so SelectedKey later yields the culture name stored in
            // Settings.Language.
            foreach (System.Globalization.CultureInfo cultureInfo in LanguageDictionary.GetLanguages())
            {
                dictionary.Add(cultureInfo.Name, cultureInfo.NativeName);
            }
            Dictionary<string, object> ocInfo = new Dictionary<string, object>();
            ocInfo.Add("TMDB", "TMDb");
            ocInfo.Add("IMDB", "IMDb");
            Dictionary<string, object> ocPic = new Dictionary<string, object>();
            ocPic.Add("TMDB", "TMDb");
            // The same dictionary feeds both TV show popups, so they offer identical choices.
            Dictionary<string, object> tsInfo = new Dictionary<string, object>();
            tsInfo.Add("TMDB", "TMDb");
            Dictionary<string, object> bonus = new Dictionary<string, object>();
            bonus.Add("YOUTUBE", "Youtube");
            ScrapLanguage.Fill(dictionary, "SettingsTabInterface.Language");
            ScrapLanguage.SetSelectedKey(ZappitiBusiness.Instance.Settings.Language, true);
            // Handlers are cleared before subscribing, so a second Init call does not add another
            // ScrapLanguageChange subscription.
            this.ScrapLanguage.ClearSelectedValueChangedEvent();
            this.ScrapLanguage.SelectedValueChanged += (Action<string>)delegate (string newkey)
            {
                ScrapLanguageChange(newkey);
            };

            MovieInfoScraper.Fill(ocInfo, "SettingsTabScrapers.MovieInfoScraper");
            MovieInfoScraper.SetSelectedKey(ZappitiBusiness.Instance.Settings.MovieInfoScraper, true);
            MoviePictureScraper.Fill(ocPic, "SettingsTabScrapers.MoviePictureScraper");
            MoviePictureScraper.SetSelectedKey(ZappitiBusiness.Instance.Settings.MoviePictureScraper, true);
            TvShowInfoScraper.Fill(tsInfo, "SettingsTabScrapers.TVShowInfoScraper");
            TvShowInfoScraper.SetSelectedKey(ZappitiBusiness.Instance.Settings.TvShowInfoScraper, true);
            TvShowPictureScraper.Fill(tsInfo, "SettingsTabScrapers.TVShowPictureScraper");
            TvShowPictureScraper.SetSelectedKey(ZappitiBusiness.Instance.Settings.TvShowPictureScraper, true);
            BonusAndTrailerScraper.Fill(bonus, "SettingsTabScrapers.BonusAndTrailerScraper");
            // The bonus scraper is fixed to YOUTUBE instead of read from the settings, and Save
            // never stores it.
            BonusAndTrailerScraper.SetSelectedKey("YOUTUBE", true);
        }

        public override void Save()
        {
            ZappitiBusiness.Instance.Settings.Language = ScrapLanguage.SelectedKey;
            ZappitiBusiness.Instance.Settings.MovieInfoScraper = MovieInfoScraper.SelectedKey;
            ZappitiBusiness.Instance.Settings.MoviePictureScraper = MoviePictureScraper.SelectedKey;
            ZappitiBusiness.Instance.Settings.TvShowInfoScraper = TvShowInfoScraper.SelectedKey;
            ZappitiBusiness.Instance.Settings.TvShowPictureScraper = TvShowPictureScraper.SelectedKey;
            ZappitiBusiness.Instance.Settings.ExcludedWords = this.ExcludedText;
            ZappitiBusiness.Instance.Settings.IsExcludeAtFirstFind = this.ExcludeAFT.isOn;
        }
        public override void InitNavigation()
        {
                // The whole navigation setup is skipped when SaveButton is unassigned. Up from
                // Save goes to the last element (ExcludeAFT) and down goes to the first (the
                // language button), so focus wraps around the page; left and right are kept.
                if (SaveButton != null) {
                    SaveButton.navigation = new Navigation()
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnUp = GetLastElement(),
                        selectOnDown = GetFirstElement(),
                        selectOnLeft = SaveButton.navigation.selectOnLeft,
                        selectOnRight = SaveButton.navigation.selectOnRight
                };
                 // Up from the language popup reaches SaveButton only while it is active;
                 // otherwise upward navigation stops there.
                 Selectable firstselectable = ScrapLanguage.GetComponent<Selectable>();
                    firstselectable.navigation = new Navigation() {
                        mode = Navigation.Mode.Explicit,
                        selectOnUp = SaveButton.IsActive() ? SaveButton : null,
                        selectOnDown = firstselectable.navigation.selectOnDown,
                        selectOnLeft = firstselectable.navigation.selectOnLeft,
                        selectOnRight = firstselectable.navigation.selectOnRight
                    };
                }
        }

        public override Selectable GetFirstElement()
        {
            return ScrapLanguage.GetComponent<Button>();
        }
        public override Selectable GetLastElement()
        {
            return ExcludeAFT;
        }
        public void EditExcludedText()
        {
            // Started on this component, so Unity stops the coroutine if this object is disabled
            // or destroyed before the popup loads.
            StartCoroutine(
                    this.ShowEditExcludedTextCoroutine());
        }

        private IEnumerator ShowEditExcludedTextCoroutine()
        {
            PopupNoScrollViewComponent popup = null;
            // The loader hands back the view only through the callback; a null result means
            // nothing was created, so the coroutine ends.
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView(
                "ContextualViews/PopupWindows/PopupNoScroll",
                ZappitiController.Instance.Canvas,
                delegate (PopupNoScrollViewComponent result)
                {
                    popup = result;
                }));

            if (popup == null)
                yield break;

            // The raw localization key is assigned here; unlike the confirm popup below, no
            // TranslateText call is made.
            popup.title.text = "SettingsTabScrapers.ExcludedWords";

            GameObject editObj = GUIHelper.Instanciate(this.ExcludedTextEditPrefab, popup.Content);
            InputField edit = editObj.GetComponentInChildren<InputField>();

            // The first Button under the popup closes it, and destruction always copies the field
            // into ExcludedText, so closing commits the edit and there is no separate cancel path.
            popup.GetComponentInChildren<Button>().onClick.AddListener(popup.Destroy);
            popup.onDestroy.AddListener(() => this.setExcludeText(edit.text));

            // The validator keeps typed newlines out, and setExcludeText still strips any trailing
            // ones from the final value.
            edit.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            edit.text = this.ExcludedText;
        }

        public void setExcludeText(string value)
        {
            // Only trailing newlines are removed: "the a\n\n" becomes "the a", while inner
            // newlines and trailing spaces stay.
            this.ExcludedText = value.TrimEnd('\n');
        }
        private void ScrapLanguageChange(string newkey)
        {
            DropdownElementComponent langComp = this.GetLanguageComponent();
            // Compares against ScrapLanguage.SelectedKey rather than newkey; e.g. interface
            // "en-US" and scraping now "fr-FR" asks for confirmation, while equal keys do nothing.
            if (langComp == null || langComp.popup.SelectedKey == ScrapLanguage.SelectedKey)
                return;
            // Runs on ZappitiController so the confirmation keeps going even if this view is
            // deactivated.
            ZappitiController.Instance.StartCoroutine(
                    this.ChangeInterfaceLanguageConfirm(newkey));
        }

        private IEnumerator ChangeInterfaceLanguageConfirm(string newkey)
        {
            SimpleConfirmPopup confirmPop = null;
            yield return ZappitiController.Instance.StartCoroutine(
                Prefabs.Instance.InstanciateAssetBundleView(
                    "ContextualViews/PopupWindows/SimpleConfirmBox",
                    ZappitiController.Instance.Canvas,
                    delegate (SimpleConfirmPopup result)
                    {
                        confirmPop = result;
                    }));

            if (confirmPop == null)
                yield break;

            confirmPop.Title.text = LocalizationComponent.TranslateText("SettingsTabOptions.ChangeInterfaceLanguageTitle");
            confirmPop.Disclaimer.text = LocalizationComponent.TranslateText("SettingsTabOptions.ChangeInterfaceLanguageDisclaimer");
            // Only the Yes action changes anything: it sets the interface dropdown to newkey and
            // retranslates every text under the root controller. Declining leaves the interface
            // language as it was.
            confirmPop.OnYes = new UnityEngine.Events.UnityAction(
                delegate ()
                {
                    this.GetLanguageComponent().popup.SetSelectedKey(newkey, true);
                    LocalizationComponent.TranslateAll(RootController.Instance.transform);
                });
            confirmPop.Refresh();
        }

        private DropdownElementComponent GetLanguageComponent()
        {
            if (this._parent == null || this._parent.InterfaceView == null)
                return null;
            Component autoView = this._parent.InterfaceView.GetComponent<SettingsAutoUiView>();
            if (autoView == null)
                return null;
            // Looks up the interface view's element by the name of the Language enum value and
            // casts it to a dropdown.
            return (DropdownElementComponent)(object)((SettingsAutoUiView)autoView).GetElementComponentFromID(OptionViewContent.IdUiElement.Language.ToString());
        }
    }
}
