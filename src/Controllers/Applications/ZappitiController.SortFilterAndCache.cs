/*
 * Runs user actions on the application controller as Unity coroutines: resetting categories,
 * applying or resetting the overscan ratio, attaching the mire video and Garvera components, the
 * soundtrack terms and helper windows, menu sorting, seen-state filters, search, a full cache scan
 * for offline use, and preloading first-page pictures into a sprite buffer. Most flows load a view
 * with Prefabs.Instance.InstanciateAssetBundleView, receive it through a callback, and stop
 * quietly if it came back null before configuring it. Server calls use the same callback pattern
 * and treat a null result or any non-Success error code as failure, reported through
 * NotifierHelper. State is shared through controller fields: SortMethodsByMenu keyed by menu
 * GameObject name, Filters, _scannedGuid and _overlay during the cache scan, and _spriteBuffer.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.MireVideo;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.PutInCache;
using Assets.Scripts.Components.Garvera;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.Soundtrack;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Popups;
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Helpers.ImageHelpers;
using Pictures = Assets.Scripts.Business.Pictures;

namespace Assets.Scripts.Controllers.Applications
{
    public partial class ZappitiController : AbstractApplicationController
    {
        #region Population sequence

        /// <summary>
        /// Coroutine qui permet de reset toutes les catégorie d'un utilisateur. 
        /// </summary>
        private IEnumerator ResetCategoriesCoroutine()
        {
            // load the simple confirm popup
            SimpleConfirmPopup resetCategoriesPopup = null;
            // The popup arrives through the callback, so after this yield the local is either the
            // loaded popup or still null if loading failed.
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleConfirmPopup>("ContextualViews/PopupWindows/SimpleConfirmBox", Canvas, (result) =>
            {
                resetCategoriesPopup = result;
            }));

            if (resetCategoriesPopup == null)
                yield break;

            // Init navigation parameters
            resetCategoriesPopup.Title.text = "Category.ResetTitle";
            resetCategoriesPopup.Disclaimer.text = "Category.ResetDisclaimer";
            // Nothing is reset when the popup opens; the server call only starts when the user
            // confirms with OnYes.
            resetCategoriesPopup.OnYes = () => StartCoroutine(ResetCategoriesProcess());
        }

        /// <summary>
        /// Coroutine qui permet de reset toutes les catégorie d'un utilisateur. 
        /// </summary>
        private IEnumerator ResetCategoriesProcess()
        {
            // Reset categories result
            global::Renvetec.Api.Common.Results.ResetCategoryResult resetCategoriesResult = null;

            // Launch the process which reset the categories
            yield return StartCoroutine(ZappitiClient.ResetCategories(result => resetCategoriesResult = result));

            // Check the result; a failed call gives none
            if (resetCategoriesResult != null && resetCategoriesResult.ErrorCode == Renvetec.Api.Common.ErrorCode.Success)
            {
                // The menu reload runs as its own coroutine and is not awaited. The showcase is
                // reloaded only when it is currently active.
                NotifierHelper.Show(LocalizationComponent.TranslateText("Category.ResetDone"), NotificationType.Information);

                // Relauch the current menu
                StartCoroutine(ReloadCurrentMenu());

                // Clear the showcase and reload it if active
                if (ShowcaseMenuComponent.IsShowcaseActive())
                    ShowcaseMenuComponent.Instance.Reload();
            }
            else
                NotifierHelper.Show(LocalizationComponent.TranslateText("Category.FailedToReset"), NotificationType.Error);
        }

        /// <summary>
        /// Starts the coroutine so callers without a coroutine context can open the configurator
        /// view.
        /// </summary>
        public void ShowOversvanConfigurator()
        {
            StartCoroutine(ShowOversvanConfiguratorCoroutine());
        }

        private IEnumerator ShowOversvanConfiguratorCoroutine()
        {
            OverscanConfigurationComponent overscanConfigurator = null;
            // The configuration view goes on CanvasScaler; after loading, this coroutine does
            // nothing more with it.
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<OverscanConfigurationComponent>("ContextualViews/Overscan/OverscanConfigurationView", CanvasScaler, (result) =>
            {
                overscanConfigurator = result;
            }));

            if (overscanConfigurator == null)
                yield break;
        }

        /// <summary>
        /// Applies a ratio without user interaction by loading the same configuration view, setting
        /// and saving the ratio, then dismissing the view.
        /// </summary>
        public void ApplyOverscanRatio(float ratio)
        {
            StartCoroutine(ApplyOverscanRatioCoroutine(ratio));
        }

        private IEnumerator ApplyOverscanRatioCoroutine(float ratio)
        {
            OverscanConfigurationComponent overscanConfigurator = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<OverscanConfigurationComponent>("ContextualViews/Overscan/OverscanConfigurationView", CanvasScaler, (result) =>
            {
                overscanConfigurator = result;
            }));

            if (overscanConfigurator == null)
                yield break;

            // SetRatio must run before SaveOverscanConfiguration so the saved configuration holds
            // the new ratio; FocusOut is called only after the save.
            overscanConfigurator.SetRatio(ratio);
            overscanConfigurator.SaveOverscanConfiguration();

            // Destroy overscan configuration view
            overscanConfigurator.gameObject.GetComponent<ViewComponent>().FocusOut();
        }

        public void ResetOverscanRatio()
        {
            StartCoroutine(ResetOverscanRatioCoroutine());
        }

        /// <summary>
        /// Same load, change, save and dismiss sequence as ApplyOverscanRatioCoroutine, but the
        /// change is made by ResetRatio.
        /// </summary>
        private IEnumerator ResetOverscanRatioCoroutine()
        {
            OverscanConfigurationComponent overscanConfigurator = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<OverscanConfigurationComponent>("ContextualViews/Overscan/OverscanConfigurationView", CanvasScaler, (result) =>
            {
                overscanConfigurator = result;
            }));
            if (overscanConfigurator == null)
                yield break;

            overscanConfigurator.ResetRatio();
            overscanConfigurator.SaveOverscanConfiguration();

            // Destroy overscan configuration view
            overscanConfigurator.gameObject.GetComponent<ViewComponent>().FocusOut();
        }

        public void LaunchMireVideo()
        {
            // The last menu is faded out before the mire video component is attached.
            FadeOutLastMenu();

            // Unity's Destroy takes effect at the end of the frame, so the old and new components
            // coexist for that frame; the MireVideoComponent field always refers to the new one.
            if (GetComponent<MireVideoComponent>() != null)
                Destroy(GetComponent<MireVideoComponent>());

            MireVideoComponent = gameObject.AddComponent<MireVideoComponent>();
        }

        /// <summary>
        /// Opens a folder menu with the Default menu type; ShowGarveraFolderMenu below does the
        /// same.
        /// </summary>
        public void ShowMireVideoFolderMenu(Renvetec.Api.Common.Menu menu)
        {
            StartCoroutine(ShowMireVideoMenuCoroutine(menu));
        }

        private IEnumerator ShowMireVideoMenuCoroutine(Renvetec.Api.Common.Menu menu)
        {
            yield return StartCoroutine(LoadMenu(menu, Renvetec.Api.Common.MenuType.Default));
        }
        /// <summary>
        /// Same replace-and-attach pattern as LaunchMireVideo, applied to GarveraComponent.
        /// </summary>
        public void LaunchGarvera()
        {
            FadeOutLastMenu();

            if (GetComponent<GarveraComponent>() != null)
                Destroy(GetComponent<GarveraComponent>());

            GarveraComponent = gameObject.AddComponent<GarveraComponent>();
        }

        public void ShowGarveraFolderMenu(Renvetec.Api.Common.Menu menu)
        {
            StartCoroutine(ShowGarveraMenuCoroutine(menu));
        }

        private IEnumerator ShowGarveraMenuCoroutine(Renvetec.Api.Common.Menu menu)
        {
            yield return StartCoroutine(LoadMenu(menu, Renvetec.Api.Common.MenuType.Default));
        }

        public void ShowSoundtrackHelperWindow(Renvetec.Api.Common.Button source)
        {
            // The helper window opens directly only after the soundtrack terms were accepted and
            // stored in settings. Otherwise the terms popup is shown first, and its accept answer
            // opens the helper.
            if (ZappitiBusiness.Instance.Settings.SoundtrackTos)
                StartCoroutine(ShowSoundtrackHelperWindowCoroutine(source));
            else
                StartCoroutine(ShowTosSoundtrackWindowCoroutine(source));
        }

        private IEnumerator ShowTosSoundtrackWindowCoroutine(Renvetec.Api.Common.Button source)
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            // This popup is parented to the canvas of RootController's current application, not to
            // this controller's Canvas.
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", RootController.Instance.CurrentApplication.Canvas, (result) =>
            {
                confirmPop = result;
            }));

            if (confirmPop == null)
                yield break;

            List<SimpleFlexibleAnswerModel> availableAnswers = new List<SimpleFlexibleAnswerModel>();
            availableAnswers.Add(new SimpleFlexibleAnswerModel()
            {
                OnSelected = () =>
                {
                    // Acceptance is set and saved before the helper opens, so later calls to
                    // ShowSoundtrackHelperWindow skip the terms popup.
                    ZappitiBusiness.Instance.Settings.SoundtrackTos = true;
                    SaveSettings(false);
                     StartCoroutine(ShowSoundtrackHelperWindowCoroutine(source));
                },
                AnswerValue = "Button.Accept"
            });

            // Decline is preselected and destroys the popup when chosen. SoundtrackTos stays
            // false, so the terms popup appears again next time.
            availableAnswers.Add(new SimpleFlexibleAnswerModel()
            {
                DefaultSelected = true,
                DestroyOnSelect = true,
                AnswerValue = "Button.Decline"
            });

            // The popup's own DestroyThis is passed as the last argument, next to the answers and
            // the title and disclaimer keys.
            confirmPop.Init(
            availableAnswers.ToArray(),
            "SoundtrackTos.Title",
            "SoundtrackTos.Disclaimer",
            confirmPop.DestroyThis
            );
        }

        private IEnumerator ShowSoundtrackHelperWindowCoroutine(Renvetec.Api.Common.Button source)
        {
            SoundtrackComponent soundtrackWindow = null;
            // The helper window goes on CanvasGrid and is given the button that triggered it.
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SoundtrackComponent>("ContextualViews/PopupWindows/SoundtrackView", CanvasGrid, (result) =>
            {
                soundtrackWindow = result;
            }));

            if (soundtrackWindow == null)
                yield break;

            soundtrackWindow.AddButtonSource(source);
        }

        public void DeletePersonalSoundtrack(Renvetec.Api.Common.Button source)
        {
            StartCoroutine(DeletePersonalSoundtrackCoroutine(source));
        }

        private IEnumerator DeletePersonalSoundtrackCoroutine(Renvetec.Api.Common.Button source)
        {
            global::Renvetec.Api.Common.Results.DeletePersonalSoundtrackResult result = null;

            // The server deletion uses both the button Id and its PersonalSoundtrackId. The local
            // file is touched only after the server reports Success.
            yield return StartCoroutine(ZappitiClient.DeletePersonalSoundtrack(source.Id, source.PersonalSoundtrackId, (res) => result = res));

            if (result != null && result.ErrorCode == Renvetec.Api.Common.ErrorCode.Success)
            {
                // The local file is named after PersonalSoundtrackId inside SoundtrackPath;
                // File.Delete does not throw when the file is already missing.
                File.Delete(Path.Combine(BusinessPath.SoundtrackPath, source.PersonalSoundtrackId));
                NotifierHelper.Show(LocalizationComponent.TranslateText("Soundtrack.DeleteDone"), NotificationType.Information);

                // Only the buttons the server lists in ButtonsToRefresh are refreshed. The
                // showcase is asked to reload if active, and soundtrack selection is run again
                // after the deletion.
                ApplyButtonRefresh(result.ButtonsToRefresh);

                if (ShowcaseMenuComponent.IsShowcaseActive())
                    ShowcaseMenuComponent.Instance.AskToReloadShowcase();

                SoundtrackHelper.FindIdAndLaunchSoundtrack();
            }
            else
                NotifierHelper.Show(LocalizationComponent.TranslateText("Soundtrack.FailedToDelete"), NotificationType.Error);
        }

        /// <summary>
        /// Builds the popup options from the menu's code, shows the sort component, then picks the
        /// sort method. A value remembered in SortMethodsByMenu for instanceName wins; otherwise
        /// the code's default is used. Example: a History menu with no stored entry gets
        /// ByAddDateDESC, and the popup preselects that key.
        /// </summary>
        public void InitSort(string instanceName, MenuComponent menuComponent)
        {
            Dictionary<string, object> dico = InitSortAvailableForThisMenuCode(menuComponent.Menu.Code);

            SortComponent.Popup.Fill(dico, "Sort.SortTitle");
            SortComponent.gameObject.SetActive(true);

            string menuSortMethod;
            // On a miss, TryGetValue leaves menuSortMethod null, which sends control to the
            // default branch.
            SortMethodsByMenu.TryGetValue(instanceName, out menuSortMethod);
            if (!string.IsNullOrEmpty(menuSortMethod))
                menuComponent.SortMethod = menuSortMethod;
            else
                menuComponent.SortMethod = GetDefaultSortMethodFromMenuCode(menuComponent.Menu.Code);

            ZappitiBusiness.Instance.SaveConfiguration();

            // The selection is set after SortMethod is decided, so the popup highlights the key
            // the menu will actually use.
            SortComponent.Popup.SetSelectedKey(menuComponent.SortMethod, true);
        }

        /// <summary>
        /// Permet d'instancié certain champs paramétrable en fonction du menu. 
        /// </summary>
        private Dictionary<string, object> InitSortAvailableForThisMenuCode(Renvetec.Api.Common.MenuCode code)
        {
            // Keys are SortMethods enum names and values are localization keys for the popup.
            // Dictionary.Add throws on a duplicate key, so each case lists a method only once.
            Dictionary<string, object> availableSortMethods = new Dictionary<string, object>();

            switch (code)
            {
                case Renvetec.Api.Common.MenuCode.Folder:
                case Renvetec.Api.Common.MenuCode.TvShowSeason:
                    // Folder and season menus can sort by position, aired date, duration and
                    // rating, but not by name or add date.
                    availableSortMethods.Add(SortMethods.ByPosition.ToString(), "Sort.ByPosition");
                    availableSortMethods.Add(SortMethods.ByAiredASC.ToString(), "Sort.ByAiredASC");
                    availableSortMethods.Add(SortMethods.ByAiredDESC.ToString(), "Sort.ByAiredDESC");
                    availableSortMethods.Add(SortMethods.ByDurationASC.ToString(), "Sort.ByDurationASC");
                    availableSortMethods.Add(SortMethods.ByDurationDESC.ToString(), "Sort.ByDurationDESC");
                    availableSortMethods.Add(SortMethods.ByRatingASC.ToString(), "Sort.ByRatingASC");
                    availableSortMethods.Add(SortMethods.ByRatingDESC.ToString(), "Sort.ByRatingDESC");
                    break;
                case Renvetec.Api.Common.MenuCode.Video:
                case Renvetec.Api.Common.MenuCode.VideoUnclassified:
                case Renvetec.Api.Common.MenuCode.PersonVideo:
                case Renvetec.Api.Common.MenuCode.File:
                    // Video, unclassified video, person video and file menus add name and add-date
                    // sorts but offer no position sort.
                    availableSortMethods.Add(SortMethods.ByNameASC.ToString(), "Sort.ByNameASC");
                    availableSortMethods.Add(SortMethods.ByNameDESC.ToString(), "Sort.ByNameDESC");
                    availableSortMethods.Add(SortMethods.ByAiredASC.ToString(), "Sort.ByAiredASC");
                    availableSortMethods.Add(SortMethods.ByAiredDESC.ToString(), "Sort.ByAiredDESC");
                    availableSortMethods.Add(SortMethods.ByDurationASC.ToString(), "Sort.ByDurationASC");
                    availableSortMethods.Add(SortMethods.ByDurationDESC.ToString(), "Sort.ByDurationDESC");
                    availableSortMethods.Add(SortMethods.ByRatingASC.ToString(), "Sort.ByRatingASC");
                    availableSortMethods.Add(SortMethods.ByRatingDESC.ToString(), "Sort.ByRatingDESC");
                    availableSortMethods.Add(SortMethods.ByAddDateASC.ToString(), "Sort.ByAddDateASC");
                    availableSortMethods.Add(SortMethods.ByAddDateDESC.ToString(), "Sort.ByAddDateDESC");
                    break;
                case Renvetec.Api.Common.MenuCode.History:
                    // History menus only offer sorting by the date items were added.
                    availableSortMethods.Add(SortMethods.ByAddDateASC.ToString(), "Sort.ByAddDateASC");
                    availableSortMethods.Add(SortMethods.ByAddDateDESC.ToString(), "Sort.ByAddDateDESC");
                    break;
                case Renvetec.Api.Common.MenuCode.ContextualMain:
                case Renvetec.Api.Common.MenuCode.TvShowList:
                case Renvetec.Api.Common.MenuCode.TvShowSeasonUnclassified:
                case Renvetec.Api.Common.MenuCode.TVShowUnclassified:
                    // These contextual and show-list menus offer position and name sorts only.
                    availableSortMethods.Add(SortMethods.ByPosition.ToString(), "Sort.ByPosition");
                    availableSortMethods.Add(SortMethods.ByNameASC.ToString(), "Sort.ByNameASC");
                    availableSortMethods.Add(SortMethods.ByNameDESC.ToString(), "Sort.ByNameDESC");
                    break;
                case Renvetec.Api.Common.MenuCode.ContextualXBMC:
                    // This contextual code offers name sorts only, matching its ByNameASC default
                    // below.
                    availableSortMethods.Add(SortMethods.ByNameASC.ToString(), "Sort.ByNameASC");
                    availableSortMethods.Add(SortMethods.ByNameDESC.ToString(), "Sort.ByNameDESC");
                    break;
                default:
                    // Any code not listed offers only ByPosition.
                    availableSortMethods.Add(SortMethods.ByPosition.ToString(), "Sort.ByPosition");
                    break;
            }

            return availableSortMethods;
        }

        /// <summary>
        /// Gives the sort used when no choice is stored for a menu instance. Example: File returns
        /// ByAiredASC, History returns ByAddDateDESC, and unlisted codes such as Folder return
        /// ByPosition.
        /// </summary>
        private string GetDefaultSortMethodFromMenuCode(Renvetec.Api.Common.MenuCode code)
        {
            switch (code)
            {
                case Renvetec.Api.Common.MenuCode.Video:
                case Renvetec.Api.Common.MenuCode.VideoUnclassified:
                case Renvetec.Api.Common.MenuCode.PersonVideo:
                case Renvetec.Api.Common.MenuCode.ContextualXBMC:
                    return SortMethods.ByNameASC.ToString();
                case Renvetec.Api.Common.MenuCode.File:
                    return SortMethods.ByAiredASC.ToString();
                case Renvetec.Api.Common.MenuCode.History:
                    return SortMethods.ByAddDateDESC.ToString();
                case Renvetec.Api.Common.MenuCode.ContextualPrevisionnalRecordings:
                    return SortMethods.ByRatingDESC.ToString();
                default:
                    return SortMethods.ByPosition.ToString();
            }
        }

        public void SetSortVisible(bool visible)
        {
            // Passing true includes inactive children, so a hidden button can be found and shown
            // again. First throws if no TopBarSortButtonComponent exists under CanvasContextual.
            CanvasContextual.GetComponentsInChildren<TopBarSortButtonComponent>(true).First().gameObject.SetActive(visible);
        }

        /// <summary>
        /// Stores the choice under the current menu's GameObject name, the key InitSort reads as
        /// instanceName. The menu reloads only when the method actually changed, but the
        /// configuration is saved either way.
        /// </summary>
        public void OnSortMethodChanged(string sortMethod)
        {
            // Empty input, a missing dictionary or no current menu all return early without saving
            // anything.
            if (string.IsNullOrEmpty(sortMethod)) return;

            if (SortMethodsByMenu == null) return;

            if (LastMenuComponent == null) return;

            MenuComponent currentMenu = LastMenuComponent;

            // Updates the entry for an existing menu name, or adds one for a menu not seen before.
            if (SortMethodsByMenu.ContainsKey(currentMenu.gameObject.name))
                SortMethodsByMenu[currentMenu.gameObject.name] = sortMethod;
            else
                SortMethodsByMenu.Add(currentMenu.gameObject.name, sortMethod);

            if (currentMenu.SortMethod != sortMethod)
            {
                currentMenu.SortMethod = sortMethod;
                currentMenu.Reload();
            }

            ZappitiBusiness.Instance.SaveConfiguration();
        }

        private void InitFilters()
        {
            // All three seen states start as true, so nothing is filtered until one is switched
            // off.
            Filters = new Dictionary<string, bool> { { Renvetec.Api.Common.SeenState.Unseen.ToString(), true },
                                                      { Renvetec.Api.Common.SeenState.Ongoing.ToString(), true },
                                                      { Renvetec.Api.Common.SeenState.Seen.ToString(), true } };
        }

        /// <summary>
        /// Filters are created on first use. The indexer stores any filter string, adding a new key
        /// if it is not one of the three SeenState names.
        /// </summary>
        public void OnFilterChanged(string filter, bool value)
        {
            if (Filters == null) InitFilters();

            // The last menu is re-instantiated after the change so its content reflects the
            // updated filters.
            Filters[filter] = value;

            //Menu
            LastMenuComponent.ReInstanciate();
        }


        /// <summary>
        /// Rejects values shorter than two characters with an error notification and returns false.
        /// Example: "a" returns false, while "ab" is stored on CurrentSearch, triggers a reload and
        /// returns true. Unlike the keyboard path, the value is not lowercased.
        /// </summary>
        public bool SearchCoroutine(string value = "")
        {
            if (value.Length < 2)
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("Search.TooSmall"), NotificationType.Error);
                return false;
            }

            // Save current search
            CurrentSearch.searchValue = value;

            // Launch Refresh
            CurrentSearch.Reload();

            return true;
        }


        IEnumerator AndroidKeyboardSearch()
        {
            // Waits half a second before opening the on-screen keyboard.
            yield return new WaitForSeconds(0.5f);

            TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open("");

            if (keyboard == null)
                yield break;

            // The coroutine resumes only once the keyboard status becomes Done; WaitUntil checks
            // this every frame.
            yield return new WaitUntil(() => keyboard.status == TouchScreenKeyboard.Status.Done);

            // Same two-character minimum as SearchCoroutine. The text is lowercased with the
            // invariant culture, and the menu bar closes only on a valid search.
            if (!string.IsNullOrEmpty(keyboard.text) && keyboard.text.Length >= 2)
            {
                CurrentSearch.searchValue = keyboard.text.ToLowerInvariant();
                CurrentSearch.Reload();
                RootController.Instance.MenuBar.Close();
            }
            else
                NotifierHelper.Show(LocalizationComponent.TranslateText("Search.TooSmall"), NotificationType.Error);
        }

        #endregion


        #region PutInCache


        /// <summary>
        /// Starts the full cache scan as a coroutine so it can be triggered from a plain method
        /// call.
        /// </summary>
        public void PutEverythingInCache()
        {
            StartCoroutine(PutEverythingInCacheCoroutine());
        }

        /// <summary>
        /// Raises PutInCacheAll, clears the request cache, and walks the whole tree from
        /// LoadNode(null) while _scannedGuid records visited ids. Remote activity is simulated
        /// during the walk. After the walk it checks the settings, records when and for which
        /// collection and auth key the cache was built, and offers to switch to offline mode.
        /// </summary>
        public IEnumerator PutEverythingInCacheCoroutine()
        {
            // Init scan parameter
            ZappitiBusiness.Instance.PutInCacheAll = true;

            // Delete all request cache before scaning everything to avoid requests that failed
            BusinessPath.DeleteAllFilesInsideFolder(BusinessPath.RequestCachePath);

            // Init already scan guid
            _scannedGuid = new HashSet<Guid>();

            // Create and display overlay
            LoadingOverlayComponent overlay = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<LoadingOverlayComponent>("ContextualViews/PopupWindows/LoadingOverlay", Canvas, (result) =>
            {
                overlay = result;
            }));

            // If the overlay cannot be loaded, the scan does not start.
            if (overlay == null)
                yield break;

            // The overlay is kept in a field so the cleanup steps below can destroy it.
            _overlay = overlay;
            _overlay.Disclaimer.text = LocalizationComponent.TranslateText("OfflineMode.WaitingMessage");

            // The finally block stops the endless loop in SimulateActivityEvery30Sec when the scan
            // ends; C# allows yield inside a try that has only a finally.
            Coroutine simulateButton = null;
            try
            {
                // Simulate remote action
                simulateButton = StartCoroutine(SimulateActivityEvery30Sec());

                // Scan all medias
                yield return StartCoroutine(LoadNode(null));
            }
            finally
            {
                // Stop simulating remote activity
                if (simulateButton != null)
                    StopCoroutine(simulateButton);

            }

            // Get settings to check if they have been modified after user cache (if yes, cache will be invalid)
            Renvetec.Api.Common.Results.SettingsResult settingsResult = null;
            // The settings are fetched only after the scan. The result decides whether the cache
            // is recorded at all.
            yield return StartCoroutine(ZappitiClient.GetSettings((returnResult) => settingsResult = returnResult));

            // Destroy array cause we don't need it anymore
            _scannedGuid = null;

            // On failure the flag is reset and the overlay destroyed. No timestamp, collection or
            // key is written, so the scan is not recorded as a usable cache.
            if (settingsResult == null || !settingsResult.ErrorCode.Equals(Renvetec.Api.Common.ErrorCode.Success))
            {
                // Reset scan parameter
                ZappitiBusiness.Instance.PutInCacheAll = false;
                Destroy(_overlay.gameObject);
                yield break;
            }

            // The invariant culture makes the stored timestamp format independent of the device
            // locale. The collection and auth key are saved next to it, tying the cache to them.
            ZappitiBusiness.Instance.Configuration.PutInCache = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            ZappitiBusiness.Instance.Configuration.CacheCollection = ZappitiBusiness.Instance.Collection;
            ZappitiBusiness.Instance.Configuration.CacheAuthKey = ZappitiBusiness.Instance.AuthKey.ToString();
            ZappitiBusiness.Instance.SaveConfiguration();

            // Reset scan parameter
            ZappitiBusiness.Instance.PutInCacheAll = false;
            Destroy(_overlay.gameObject);

            SimpleConfirmPopup confirmPop = null;
            // The offline prompt is shown only after the overlay is gone and the configuration is
            // saved.
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleConfirmPopup>("ContextualViews/PopupWindows/SimpleConfirmBox", Canvas, (r) =>
            {
                confirmPop = r;
            }));

            if (confirmPop == null)
                yield break;

            confirmPop.Title.text = LocalizationComponent.TranslateText("OfflineMode.SwitchToOffline");
            confirmPop.Disclaimer.text = LocalizationComponent.TranslateText("OfflineMode.SwitchToOfflineDisclaimer");
            // Confirming calls GoToOffline. Refresh runs after the texts and handler are set so
            // the popup shows them.
            confirmPop.OnYes = GoToOffline;
            confirmPop.Refresh();
        }

        /// <summary>
        /// Sets the virtual remote model from the firmware bridge, then loops forever. Each pass
        /// simulates user activity immediately and then waits 30 seconds, so it ends only when the
        /// caller stops it.
        /// </summary>
        public IEnumerator SimulateActivityEvery30Sec()
        {
            ZappitiPluginFirmwareBridge bridge = new ZappitiPluginFirmwareBridge();
            ZappitiRemoteControlClient.VirtualRemoteModel = bridge.GetRemoteModel();

            while (true)
            {
                // Every 30 seconds I simulate user activity on player to have the very last state
                yield return StartCoroutine(RootController.Instance.SimulateUserActivityOnPlayer());
                yield return new WaitForSeconds(30f);
            }
        }

        #endregion

        #region Proxy images

        /// <summary>
        /// Starts the buffer bake as a coroutine.
        /// </summary>
        public void BakeCleverSpriteBuffer()
        {
            StartCoroutine(BakeCleverSpriteBufferCoroutine());
        }

        private IEnumerator BakeCleverSpriteBufferCoroutine()
        {
            // The buffer is created once with the RandomRemove strategy; later calls reuse it and
            // only run the preload again.
            if (_spriteBuffer == null)
                _spriteBuffer = new CleverSpriteBufferHelper(SpriteBufferRemoveStrategy.RandomRemove);

            yield return StartCoroutine(PreloadAllFirstPagesCoroutine());
        }

        /// <summary>
        /// First page pictures to load: contents, shows and persons.
        /// Nothing is preloaded when the main menu is displayed as a list.
        /// </summary>
        private IEnumerator PreloadAllFirstPagesCoroutine()
        {
            // The setting is stored as a string, so it is compared against the List enum name.
            if (ZappitiBusiness.Instance.Settings.MainMenuVariation == Renvetec.Api.Common.MainMenuVariation.List.ToString())
                yield break;

            Renvetec.Api.Common.Results.FirstPagesPicturesResult buttonsResult = null;

            // Each entry pairs a menu name with a count that ComputeButtonNumberToPreload derives
            // from the code given here: Content uses VideoUnclassified, ShowList uses PersonVideo
            // and PersonList uses History.
            Renvetec.Api.Common.Containers.MenuToPreloadPicturesFrom[] menuForFirstPicturesToGet = new Renvetec.Api.Common.Containers.MenuToPreloadPicturesFrom[] {
                new Renvetec.Api.Common.Containers.MenuToPreloadPicturesFrom()
                {
                    MenuName = Renvetec.Api.Common.MenuName.Content,
                    PictureToPreloadCount = ComputeButtonNumberToPreload(Renvetec.Api.Common.MenuCode.VideoUnclassified)
                },
                new Renvetec.Api.Common.Containers.MenuToPreloadPicturesFrom()
                {
                    MenuName = Renvetec.Api.Common.MenuName.ShowList,
                    PictureToPreloadCount = ComputeButtonNumberToPreload(Renvetec.Api.Common.MenuCode.PersonVideo)
                },
                new Renvetec.Api.Common.Containers.MenuToPreloadPicturesFrom()
                {
                    MenuName = Renvetec.Api.Common.MenuName.PersonList,
                    PictureToPreloadCount = ComputeButtonNumberToPreload(Renvetec.Api.Common.MenuCode.History)
                }
            };

            // Get back some buttons picture to cache
            yield return StartCoroutine(ZappitiClient.GetFirstPagesPictures(menuForFirstPicturesToGet, result => buttonsResult = result));

            // A null result, a non-Success code or an empty list ends the preload after logging an
            // error.
            if (buttonsResult == null || buttonsResult.ErrorCode != Renvetec.Api.Common.ErrorCode.Success || !buttonsResult.PicturesToPreloadInMenus.Any())
            {
                Debug.LogError("Unable to get images to preload");
                yield break;
            }

            foreach (var picturesToPreload in buttonsResult.PicturesToPreloadInMenus)
            {
                // A menu with no theme entry is logged and skipped. SingleOrDefault throws if two
                // theme entries share the same code.
                MenuSettings menuSettings = ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == picturesToPreload.MenuCode);

                if (menuSettings == null)
                {
                    Debug.LogError(string.Format("Unable to get theme for {0} menu", picturesToPreload.MenuCode));
                    continue;
                }

                foreach (string hash in picturesToPreload.PictureHashToLoad)
                {
                    Sprite picture = null;
                    // Sprites are fetched one at a time as posters sized to the menu's texture
                    // width and height. A null picture is skipped without logging.
                    yield return StartCoroutine(ZappitiBusiness.Instance.GetSprite(hash, Pictures.PictureTypeEnum.Poster, menuSettings.TextureWidth, menuSettings.TextureHeight, result => picture = result, false));

                    if (picture != null)
                        AddSpriteToBuffer(hash, picture, menuSettings.TextureWidth, menuSettings.TextureHeight);
                }
            }
        }

        #endregion
    }
}
