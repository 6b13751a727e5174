/*
 * Warms the client's menu, media and picture caches by walking the menu tree, polls the server
 * state for notifications and scan-error counts, and starts scans, settings saves and auxiliary
 * views. LoadNode descends from the collection and main slider menus and fetches each button's
 * menu or media. It repeats each fetch with the boolean argument set to true when parental control
 * is configured, and records ids in _scannedGuid so a button is descended into once.
 * NotificatorShow and the SCAS error loader share the _isLoadingView flag. The current menu,
 * synopsis and group state are all read from the end of Menus.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components;
using Assets.Scripts.Components.About;
using Assets.Scripts.Components.Backstage;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.ScasError;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Components.VirtualRemote;
using Assets.Scripts.Components.Youtube;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.ImageHelpers;
using Assets.Scripts.Helpers.Soundtrack;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Popups;
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Controllers.Applications
{
    public partial class ZappitiController : AbstractApplicationController
    {
        #region Generic methods

        /// <summary>
        /// Estimates how many buttons of a menu to preload from its theme. For a scroll menu,
        /// margins are percentages of the frame width, and integer division counts the extra
        /// buttons that fit after the first. Take a frame of 1920 by 1080, 5% margins, 200×300
        /// buttons and a 20 gap: (1920−96−96−200)/220 = 6, plus 1 gives 7 columns. Then 1080/300 =
        /// 3 rows, plus one more, so 7×4 = 28. A page menu returns columns times rows, for example
        /// 4×3 = 12.
        /// </summary>
        private int ComputeButtonNumberToPreload(MenuCode menuCode)
        {
            // SingleOrDefault throws if the theme holds more than one setting for this code; no
            // match gives null and the zero result below.
            MenuSettings menuSetting = ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == menuCode);
            
            if (menuSetting == null)
            {
                Debug.LogError(string.Format("Unable to get theme for {0} menu", menuCode));
                return 0;
            }

            if (menuSetting.ScrollMenuSettings != null)
            {
                int buttonWidthInFrame = (StageDirectorComponent.FRAME_SIZE_WIDTH - menuSetting.ScrollMenuSettings.LeftMargin * StageDirectorComponent.FRAME_SIZE_WIDTH / 100 -
                                      menuSetting.ScrollMenuSettings.RightMargin * StageDirectorComponent.FRAME_SIZE_WIDTH / 100 -
                                      menuSetting.ButtonWidth) / (menuSetting.ButtonWidth + menuSetting.ScrollMenuSettings.ButtonHorizontalMargin) +
                                     1;
                int buttonHeightInFrame = StageDirectorComponent.FRAME_SIZE_HEIGHT / menuSetting.ButtonHeight;

                // One row is added on top of the whole rows that fit, so a partly covered row is
                // counted too.
                return buttonWidthInFrame * (buttonHeightInFrame + 1);
            }
            
            if (menuSetting.PageMenuSettings != null)
            {
                return menuSetting.PageMenuSettings.ColCount * menuSetting.PageMenuSettings.RowCount;
            }

            // A theme entry with neither scroll nor page settings preloads nothing.
            return 0;
        }

        /// <summary>
        /// Recursive coroutine that fetches the data behind a button so later navigation finds it
        /// cached, then descends into each enabled child not yet in _scannedGuid. A null button
        /// means the root: the collection menu, the showcase and module menus, and each main slider
        /// menu entry. Menu results recurse and media results fetch synopsis pictures. A failed
        /// result logs and ends this branch without touching its children.
        /// </summary>
        public IEnumerator LoadNode(Renvetec.Api.Common.Button button)
        {
            MenuResult menuResult = null;
            MediaResult media = null;

            if (button == null)
            {
                // Root node
                yield return StartCoroutine(ZappitiClient.GetMenu(MenuName.Collection, MenuType.Default, false, (result) => { menuResult = result; }, false));
                // The repeated call passes true as the third argument and no callback, so its
                // result only fills the cache; the same pairing recurs in each case below.
                if (ZappitiBusiness.Instance.IsParentalControlConfigured)
                {
                    yield return StartCoroutine(ZappitiClient.GetMenu(MenuName.Collection, MenuType.Default, true, null, false));
                }

                yield return StartCoroutine(PutInCacheShowCaseMenu());

                // The slider main menu's entries, which open their menus by id.
                MenuResult mainMenu = null;
                yield return StartCoroutine(ZappitiClient.GetMenu(MenuName.MainMenu, MenuType.Slide, false, (result) => { mainMenu = result; }, false));
                // A null main menu or null button array yields an empty loop. Add returns false
                // for an id already recorded, so an entry reached earlier is not descended into
                // again.
                foreach (Button b in mainMenu?.Menu?.Buttons ?? new Button[0])
                {
                    if (_scannedGuid.Add(b.Id))
                    {
                        yield return StartCoroutine(LoadNode(b));
                    }
                }
            }
            else
            {
                switch (button.Type)
                {
                    // Buttons that only trigger client-side actions have nothing to fetch. Both
                    // results stay null, so control falls through to the collection stats request
                    // at the end.
                    case ButtonType.ModuleMenu:
                    case ButtonType.CollectionsMenu:
                    case ButtonType.TriggerInitialActionOnFocus:
                    case ButtonType.GoBackInCollection:
                    case ButtonType.InitializeCollectionsWithDefaultState:
                    case ButtonType.SetScreenVisibleZoneOffsetToFullScreen:
                    case ButtonType.RestoreScreenVisibleZoneOffsetFromSetting:
                        break;
                    case ButtonType.Menu:
                        yield return StartCoroutine(ZappitiClient.GetMenu(button.Id, MenuType.Default, false, (result) => { menuResult = result; }));
                        if (ZappitiBusiness.Instance.IsParentalControlConfigured)
                        {
                            yield return StartCoroutine(ZappitiClient.GetMenu(button.Id, MenuType.Default, true));
                        }
                        break;
                    // Group content is requested by the button's text rather than its id.
                    case ButtonType.GroupContent:
                        yield return StartCoroutine(ZappitiClient.GetMenu(button.Text, MenuType.GroupContent, false, (result) => { menuResult = result; }, false));
                        if (ZappitiBusiness.Instance.IsParentalControlConfigured)
                        {
                            yield return StartCoroutine(ZappitiClient.GetMenu(button.Text, MenuType.GroupContent, true, null, false));
                        }
                        break;
                    case ButtonType.MovieCollection:
                    case ButtonType.TvShow:
                    case ButtonType.MusicVideoCollection:
                    case ButtonType.CompositeLocalMediaGroup:
                    case ButtonType.MovieGroup:
                    case ButtonType.Category:
                    case ButtonType.TvSeason:
                        // The menus that ShowMediaCoroutine opens by id, asked with the same menu type.
                        MenuType menuType = ButtonType.TvSeason.Equals(button.Type) ? MenuType.Season : MenuType.Collection;
                        yield return StartCoroutine(ZappitiClient.GetMenu(button.Id, menuType, false, (result) => { menuResult = result; }));
                        if (ZappitiBusiness.Instance.IsParentalControlConfigured)
                        {
                            yield return StartCoroutine(ZappitiClient.GetMenu(button.Id, menuType, true));
                        }
                        break;
                    case ButtonType.SearchMenu:
                        yield return StartCoroutine(ZappitiClient.GetMenu(button.Id, MenuType.SearchMenu, false, (result) => { menuResult = result; }));
                        if (ZappitiBusiness.Instance.IsParentalControlConfigured)
                        {
                            yield return StartCoroutine(ZappitiClient.GetMenu(button.Id, MenuType.SearchMenu, true)); 
                        }
                        break;
                    case ButtonType.Synopsis:
                    case ButtonType.Folder:
                    case ButtonType.Play:
                        yield return StartCoroutine(ZappitiClient.GetMenu(button.Id, MenuType.FromSynopsis, false, (result) => { menuResult = result; }));
                        // The button's soundtrack is refreshed alongside its synopsis menu, as it
                        // is for media buttons below.
                        yield return StartCoroutine(SoundtrackHelper.UpdateAndLoadSoundtrackForButton(button));

                        if (ZappitiBusiness.Instance.IsParentalControlConfigured)
                        {
                            yield return StartCoroutine(ZappitiClient.GetMenu(button.Id, MenuType.FromSynopsis, true));
                        }
                        break;
                    case ButtonType.HiddenMedia:
                    case ButtonType.HiddenMediaFromPlayBack:
                    case ButtonType.Media:
                    case ButtonType.Movie:
                    case ButtonType.Episode:
                    case ButtonType.Folderview:
                        yield return StartCoroutine(ZappitiClient.GetMedia(button.Id, (result) => { media = result; }));
                        yield return StartCoroutine(SoundtrackHelper.UpdateAndLoadSoundtrackForButton(button));
                        break;
                    default:
                        break;
                }
            }

            // The error checks run before any recursion. A failed media or menu result ends this
            // node, and the parent's loop carries on with the next sibling.
            if (media != null)
            {
                if (!ErrorCode.Success.Equals(media.ErrorCode))
                {
                    Debug.LogError("Media result ErrorCode : " + media.ErrorCode);
                    yield break;
                }
            }

            if (menuResult != null)
            {
                if (!ErrorCode.Success.Equals(menuResult.ErrorCode))
                {
                    Debug.LogError("Menu result ErrorCode : " + menuResult.ErrorCode);
                    yield break;
                }
            }

            if (menuResult != null && menuResult.Menu != null)
            {
                // The overlay line is cleared, then set to each child's text while that child's
                // poster loads.
                _overlay.Message.text = string.Empty;

                MenuSettings themeSettings = null;
                if (ZappitiBusiness.Instance.ThemeSettings != null)
                {
                    // Theme settings are looked up by the menu's code. Without them no child
                    // pictures are fetched, but children are still recursed into.
                    themeSettings = ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == menuResult.Menu.Code);
                }

                if (menuResult.Menu.Buttons != null)
                {
                    foreach (Button b in menuResult.Menu.Buttons)
                    {
                        // Disabled buttons are skipped and not recorded, so a disabled copy does
                        // not block an enabled button with the same id reached elsewhere.
                        if (!_scannedGuid.Contains(b.Id) && !b.IsDisabled)
                        {
                            _scannedGuid.Add(b.Id);
                            // Icons whose path starts with component/Themes/ are not requested.
                            // The posters that are requested use the menu theme's texture size.
                            if (themeSettings != null && b.Icon != null && !b.Icon.StartsWith("component/Themes/"))
                            {
                                _overlay.Message.text = b.Text;
                                yield return StartCoroutine(ZappitiClient.GetPicture(b.Icon, PictureTypeEnum.Poster, themeSettings.TextureWidth, themeSettings.TextureHeight, false, false));
                            }

                            yield return StartCoroutine(LoadNode(b));
                        }
                    }
                }

                // Menu nodes end here, so the collection stats request below runs only for nodes
                // that produced no menu, such as media leaves and action buttons.
                yield break;
            }

            if (media != null)
            {
                _overlay.Message.text = media.MediaInfo.Title;
                SynopsisSettings synoSettings = null;
                // Episodes use the episode synopsis sizes, and movies and unknown types use the
                // movie sizes. Any other media type fetches no pictures and only updates the
                // overlay title.
                if(MediaType.TVEpisode.Equals(media.MediaInfo.Type))
                {
                    synoSettings = ZappitiBusiness.Instance.ThemeSettings.TVEpisodeSynopsisSettings;
                }
                else if (MediaType.Movie.Equals(media.MediaInfo.Type) || MediaType.Unknow.Equals(media.MediaInfo.Type))
                {
                    synoSettings = ZappitiBusiness.Instance.ThemeSettings.MovieSynopsisSettings;
                }
                

                if (synoSettings != null)
                {
                    if (media.MediaInfo.Background != null)
                    {
                        // Background and poster are fetched at the synopsis screen's sizes, each
                        // only when the media has that image.
                        yield return StartCoroutine(ZappitiClient.GetPicture(media.MediaInfo.Background, PictureTypeEnum.Background, synoSettings.BackgroundWidth, synoSettings.BackgroundHeight, false, false));
                    }

                    if (media.MediaInfo.Poster != null)
                    {
                        yield return StartCoroutine(ZappitiClient.GetPicture(media.MediaInfo.Poster, PictureTypeEnum.Poster, synoSettings.PosterWidth, synoSettings.PosterHeight, false, false));
                    }
                }
            }

            // Collection stats
            yield return ZappitiClient.GetCollectionStats(null);
        }

        /// <summary>
        /// Warms the cache for the showcase module and for each main-menu module whose action is
        /// Menu; other actions are skipped. Each menu is requested once normally, and again with
        /// the third argument true when parental control is configured.
        /// </summary>
        private IEnumerator PutInCacheShowCaseMenu()
        {
            ModuleShowcaseResult moduleShowcaseResult = null;
            yield return StartCoroutine(ZappitiClient.GetShowcaseModule((result) => { moduleShowcaseResult = result; }));

            MenuResult menu = null;
            if (ModuleActionType.Menu.Equals(moduleShowcaseResult.ModuleShowcase.Action))
            {
                // The menu variable is overwritten and never read. These calls only warm the
                // cache, with the menu type that ShowcaseModuleComponent asks a Menu module with.
                yield return StartCoroutine(ZappitiClient.GetMenu(moduleShowcaseResult.ModuleShowcase.Id, MenuType.Menu, false, result => menu = result));
                if (ZappitiBusiness.Instance.IsParentalControlConfigured)
                {
                    yield return StartCoroutine(ZappitiClient.GetMenu(moduleShowcaseResult.ModuleShowcase.Id, MenuType.Menu, true, result => menu = result));
                }
            }

            ModulesResult modulesResult = null;
            // Modules are requested for the MainMenu subset only, so modules outside it are not
            // warmed here.
            yield return StartCoroutine(ZappitiClient.GetModules(ModuleRequestSubSet.MainMenu, result => modulesResult = result));
            foreach (ModuleButton module in modulesResult.Modules)
            {
                if (ModuleActionType.Menu.Equals(module.Action))
                {
                    // The menu type that a module's tile (ScrollListElementModules) asks with.
                    yield return StartCoroutine(ZappitiClient.GetMenu(module.Id, MenuType.Public, false, result => menu = result));
                    if (ZappitiBusiness.Instance.IsParentalControlConfigured)
                    {
                        yield return StartCoroutine(ZappitiClient.GetMenu(module.Id, MenuType.Public, true, result => menu = result));
                    }
                }
            }
        }

        /// <summary>
        /// Builds a fresh list of the Menus entries carrying a MenuComponent on each access and
        /// returns the last one, or null when there is none. Entries without that component are
        /// passed over, so the result can be an earlier entry than the last of Menus.
        /// </summary>
        public MenuComponent LastMenuComponent
        {
            get
            {
                // Gather all menu components
                List<MenuComponent> menuList = new List<MenuComponent>();
                foreach (AbstractMenuComponent menu in Menus)
                {
                    // Unity's null check also treats destroyed objects as null, so destroyed menus
                    // are skipped.
                    if (menu != null)
                    {
                        if (menu.GetComponent<MenuComponent>() != null)
                        {
                            menuList.Add(menu.GetComponent<MenuComponent>());
                        }
                    }
                }

                if (menuList != null && menuList.Any())
                {
                    MenuComponent lastMenuComponent = menuList.LastOrDefault();
                    if (lastMenuComponent != null)
                    {
                        return lastMenuComponent.GetComponent<MenuComponent>();
                    }
                }

                return null;
            }
        }

        public SynopsisComponent CurrentSynopsis
        {
            get
            {
                // Only the very last Menus entry is checked. If it has no SynopsisComponent, the
                // result is null even when an earlier entry has one.
                AbstractMenuComponent menuComponent = Menus.LastOrDefault();
                if (menuComponent != null)
                {
                    return menuComponent.GetComponent<SynopsisComponent>();
                }

                return null;
            }
        }

        public SearchMenuComponent CurrentSearch
        {
            get
            {
                // The component is added to the controller's game object on first access. Unity's
                // equality treats a destroyed component as null, so a new one is added after
                // destruction.
                if (SearchMenuComponent == null)
                {
                    SearchMenuComponent = gameObject.AddComponent<SearchMenuComponent>();
                }

                return SearchMenuComponent;
            }
        }

        public SearchBonusComponent CurrentBonusSearch
        {
            get
            {
                // Uses the same lazy creation as CurrentSearch, for the bonus search component.
                if (SearchBonusComponent == null)
                {
                    SearchBonusComponent = gameObject.AddComponent<SearchBonusComponent>();
                }

                return SearchBonusComponent;
            }
        }

        public bool InGroup
        {
            get
            {
                // True only when the last menu component's menu has the InGroup code. Each
                // LastMenuComponent read rebuilds its list, so this scans Menus up to three times.
                return LastMenuComponent != null && LastMenuComponent.Menu != null && LastMenuComponent.Menu.Code == MenuCode.InGroup;
            }
        }

        #endregion
 
        public IEnumerator InstanciateVirtualRemote()
        {
            // The remote is created once under the root controller's object; later calls return at
            // once while VirtualRemote is set.
            if(VirtualRemote != null)
            {
                yield break;
            }

            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<VirtualRemoteComponent>("ContextualViews/VirtualRemote/VirtualRemote", RootController.Instance.gameObject, (result) => { VirtualRemote = result; }));
        }

        public IEnumerator ReloadCurrentMenu()
        {
            // Requires a menu component to exist, since LastMenuComponent returns null otherwise.
            yield return StartCoroutine(LastMenuComponent.UpdateMenu());
        }
        
        public void SaveSettings(bool reloadScene)
        {
            // The sprite buffer is cleaned synchronously before the save request is sent, and only
            // when a reload was asked for.
            if(reloadScene)
            {
                _spriteBuffer.Clean();
            }

            StartCoroutine(SaveSettingsCoroutine(reloadScene));
        }

        private IEnumerator SaveSettingsCoroutine(bool reloadScene)
        {
            SettingsResult result = null;
            yield return StartCoroutine(ZappitiClient.SaveSettings((k) => result = k));
            // The controller is re-created only when the save succeeded and a reload was asked.
            // The LoadingItem lives just for that synchronous call, and the soundtrack volume is
            // applied afterwards whatever the save outcome.
            if (result.ErrorCode == ErrorCode.Success)
            {
                if (reloadScene)
                {
                    using (new LoadingItem())
                    {
                        RootController.Instance.InstanciateRenvetecMediaCenterController();
                    }
                }
            }

            // Set Volume Soundtrack
            StartCoroutine(SoundtrackHelper.SetVolumeSoundtrack());
        }

        public void NotificatorShow()
        {
            // The flag stops a second view load from starting while one holds it. Here it is set
            // and cleared around a synchronous call, so it also blocks re-entry from within
            // ShowTaskList.
            if (!_isLoadingView)
            {
                _isLoadingView = true;
                ShowTaskList(null);
                _isLoadingView = false;
            }
        }

        public void ScasErorLoaderShow()
        {
            StartCoroutine(ScasErrorLoaderShowCoroutine());
        }

        /// <summary>
        /// Opens the SCAS error loader view unless another view load holds _isLoadingView. The task
        /// list is checked first: a missing or failed answer, or a running task with id Rescrap or
        /// SCAS, shows an information message instead. The finally block releases the flag on each
        /// exit path, including the early yield breaks.
        /// </summary>
        private IEnumerator ScasErrorLoaderShowCoroutine()
        {
            if (!_isLoadingView)
            {
                _isLoadingView = true;
                try
                {
                    TaskListResult taskListResult = null;
                    yield return StartCoroutine(ZappitiClient.GetTaskList(result => taskListResult = result));
                    if (taskListResult == null || !ErrorCode.Success.Equals(taskListResult.ErrorCode) ||
                        taskListResult.TaskArrays.Any(info => info.Id == "Rescrap" || info.Id == "SCAS"))
                    {
                        // No notification to receive as a task is already running
                        NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.AnotherIdentificationRunning"), NotificationType.Information);
                        yield break;
                    }

                    // Instanciate the notif component
                    ScasErrorLoaderComponent scasErrorElementComponent = null;
                    // The loader is parented to Canvas, and its component reference is only
                    // checked for null here.
                    yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<ScasErrorLoaderComponent>("ContextualViews/ScasError/ScasMediaErrorLoader", Canvas, (result) => { scasErrorElementComponent = result; }));
                    if (scasErrorElementComponent == null)
                    {
                        yield break;
                    }
                }
                finally
                {
                    _isLoadingView = false;
                }
            }
        }
        
        /// <summary>
        /// Set while a state poll runs; GetApplicationStateCoroutine is its only reader and writer
        /// here.
        /// </summary>
        private bool _isGettingApplicationState;

        /// <summary>
        /// Polls the server for state changes since the last known state. On success it stores the
        /// state, raises and shows each notification, and starts a non-silent partial scan when a
        /// rescrape identification is pending. It also refreshes the SCAS error count when the
        /// server reports a newer error update. Polling is skipped while the root controller sleeps
        /// or the configuration is offline.
        /// </summary>
        private IEnumerator GetApplicationStateCoroutine()
        {
            if (RootController.Instance.IsSleeping)
            {
                yield break;
            }

            // If a previous poll is still running, this one is dropped rather than queued.
            // The finally block clears the flag when the coroutine finishes.
            if (_isGettingApplicationState)
            {
                yield break;
            }

            _isGettingApplicationState = true;

            try
            {
                StateResult result = null;
                if (!ZappitiBusiness.Instance.Configuration.IsOffline)
                {
                    // With no state yet, DateTime.MinValue.Ticks, which is zero, is sent as the
                    // starting point; afterwards CurrentState's date is passed.
                    long lastDate = CurrentState == null ? DateTime.MinValue.Ticks : CurrentState.Date;
                    yield return StartCoroutine(ZappitiClient.GetState(lastDate, (r) => result = r));
                    if (result != null && result.ErrorCode == ErrorCode.Success)
                    {
                        // _currentState changes only on success, so a failed poll leaves the
                        // previous value in place.
                        _currentState = result;

                        if (result.Notifications != null)
                        {
                            foreach (Renvetec.Api.Common.Notification notif in result.Notifications)
                            {
                                NotificationType type = NotificationType.Information;
                                if (!string.IsNullOrEmpty(notif.Color))
                                {
                                    // Only the color red, in any letter case, maps to Error. An
                                    // empty color or any other value keeps Information.
                                    switch (notif.Color.ToLowerInvariant())
                                    {
                                        case "red":
                                            type = NotificationType.Error;
                                            break;
                                    }
                                }

                                // Fire event
                                if (OnNotificationReceived != null)
                                {
                                    // Subscribers receive every notification, including those
                                    // without a translation that are not shown below.
                                    OnNotificationReceived(notif);
                                }

                                object[] notificationParams = new object[] { };
                                if (notif.Params != null)
                                {
                                    // Params holds a JSON array of strings, boxed to object[] for
                                    // string.Format; for example ["Movies","3"] fills {0} and {1}.
                                    // Without Params an empty array is passed, and string.Format
                                    // throws if the translated text has placeholders.
                                    notificationParams = JsonReader.Deserialize<string[]>(notif.Params).Cast<object>().ToArray();
                                }

                                // The key is the Vid with the Notifications. prefix. A returned
                                // text equal to the key counts as a missing translation.
                                string notificationText = LocalizationComponent.TranslateText("Notifications." + notif.Vid);
                                // If the translation is found, show it.
                                if (notificationText != "Notifications." + notif.Vid)
                                {
                                    NotifierHelper.Show(string.Format(notificationText, notificationParams), type);
                                }
                            }
                        }

                        if (ZappitiBusiness.Instance.IdentifyAfterRescrapState.IdentifyNeeded())
                        {
                            // The state is reset before scanning so the next poll does not start
                            // the scan again. Scan(false, false) asks the user and does not force
                            // a full scan, and the task list is then shown.
                            ZappitiBusiness.Instance.IdentifyAfterRescrapState.ResetState();
                            Scan(false, false);
                            NotificatorShow();
                        }

                        // Dates are kept per collection in the configuration, so each collection
                        // tracks its own last error update.
                        CollectionDate collectionDate = ZappitiBusiness.Instance.Configuration.GetCollectionDate(ZappitiBusiness.Instance.Collection);

                        // SCAS ERROR
                        if (result.LastMediasScasErrorUpdate > collectionDate.DateLastUpdateMediaScasErrorCount)
                        {
                            // Update media Error count
                            CountMediaScasErrorResult count = null;
                            yield return StartCoroutine(ZappitiClient.CountScasMediaError((r) => count = r));
                            if (count != null && count.ErrorCode == ErrorCode.Success)
                            {
                                MediaScasErrorCount = count.CountMedias;
                            }

                            // The stored date advances even if the count request failed, and the
                            // configuration is saved with it.
                            collectionDate.DateLastUpdateMediaScasErrorCount = result.LastMediasScasErrorUpdate;

                            ZappitiBusiness.Instance.SaveConfiguration();
                        }
                    }
                }
            }
            finally
            {
                _isGettingApplicationState = false;
            }
        }

        public void ShowAbout()
        {
            // Each of these three methods starts loading its view under CanvasGrid and keeps no
            // reference to the created component.
            StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<AboutComponent>("ContextualViews/About/AboutZappiti", CanvasGrid));
        }

        public void ShowCollectionStat()
        {
            StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<CollectionStatsComponent>("ContextualViews/PopupWindows/CollectionStats", CanvasGrid));
        }

        public void ShowCacheManager()
        {
            StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<CacheManagerComponent>("ContextualViews/Settings/CacheManagerView", CanvasGrid));
        }
        
        /// <summary>
        /// Returns the button at an index of the last menu's container, with the index clamped to
        /// the child range: with 5 children, −2 selects 0 and 7 selects 4. The result is null when
        /// there is no menu component, container or child, or when the chosen child has no Button
        /// component.
        /// </summary>
        public UnityEngine.UI.Selectable Select(int selected)
        {
            MenuComponent component = LastMenuComponent;
            if (component == null)
            {
                return null;
            }

            if ((component._container == null) || (component._container.transform.childCount == 0))
            {
                return null;
            }

            if (selected < 0)
            {
                selected = 0;
            }

            if (selected >= component._container.transform.childCount)
            {
                selected = component._container.transform.childCount - 1;
            }

            return component._container.transform.GetChild(selected).GetComponent<UnityEngine.UI.Button>();
        }

        /// <summary>
        /// Scan the library with a delay
        /// </summary>
        /// <param name="isSilent">If true, the user is not asked if he wants to start the action</param>
        /// <param name="isFullScan">If true, force the research to every movie</param>
        public void StartScanWithDelay(int seconds, bool isSilent, bool isFullScan)
        {
            StartCoroutine(DelayScanAtStart(seconds, isSilent, isFullScan));
        }

        private IEnumerator DelayScanAtStart(int seconds, bool isSilent, bool isFullScan)
        {
            // WaitForSeconds counts scaled time, so a reduced time scale delays the scan further.
            yield return new WaitForSeconds(seconds);
            Scan(isSilent, isFullScan);
        }

        /// <summary>
        /// Refuses to scan when the configured folders conflict with each other, showing an error
        /// notification. Otherwise it starts ScanCoroutine with the three flags; the last flag
        /// defaults to false.
        /// </summary>
        public void Scan(bool isSilentScan, bool isFullScan, bool isWantingToScanMediaScasError = false)
        {
            if (ZappitiBusiness.CheckIfFoldersConflictWithThemselves(ZappitiBusiness.Instance.Settings.Folders))
            {
                NotifierHelper.Show("Scrap.CantStartConflictFolders", NotificationType.Error);
                return;
            }

            StartCoroutine(ScanCoroutine(isSilentScan, isFullScan, isWantingToScanMediaScasError));
        }

        #region Methods for the Zappiti NAS
        
        /// <summary>
        /// You tried to use a feature that requires a ZappitiNAS
        /// </summary>
        private void ShowFeatureAvailableOnZappitiNasOnly()
        {
            StartCoroutine(ShowFeatureAvailableOnZappitiNasOnlyCoroutine());
        }

        /// <summary>
        /// Shows a two-answer popup under Canvas. One answer opens an information page and the
        /// other, selected by default, only closes. The question and disclaimer are localization
        /// keys, and DestroyThis is passed as the popup's final callback.
        /// </summary>
        private IEnumerator ShowFeatureAvailableOnZappitiNasOnlyCoroutine()
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", Canvas, (result) => { confirmPop = result; }));
            if (confirmPop == null)
            {
                yield break;
            }

            confirmPop.Init(new[]
            {
                // More information button
                new SimpleFlexibleAnswerModel
                {
                    OnSelected = () =>
                    {
                        // The comparison is exact and case-sensitive, so any language other than
                        // fr-FR, such as fr-CA, opens the default page.
                        if (ZappitiBusiness.Instance.Settings.Language == "fr-FR")
                        {
                            Application.OpenURL("http://vendor.example/FR/nas_rip.html");
                        }
                        else
                        {
                            Application.OpenURL("http://vendor.example/nas_rip.html");
                        }
                    },
                    AnswerValue = "Button.TellMeMore"
                },
                // Close button
                new SimpleFlexibleAnswerModel
                {
                    DefaultSelected = true,
                    AnswerValue = "Button.Close"
                }
            }, "ZappitiNAS.FeatureZappitiNASOnly", "ZappitiNAS.FeatureZappitiNASOnlyDisclaimer", confirmPop.DestroyThis);
        }

        #endregion

        #region Server scan

        private void GetApplicationState()
        {
            // Fire-and-forget. A call made while a poll is running is dropped by the flag check
            // inside the coroutine.
            StartCoroutine(GetApplicationStateCoroutine());
        }

        /// <summary>
        /// Requests a streaming scan through the client and opens the task list only on success; a
        /// null or failed result shows nothing.
        /// </summary>
        private IEnumerator ServerScanCoroutine()
        {
            ErrorCodeResult result = null;
            yield return StartCoroutine(ZappitiClient.ScanStreaming((code) => result = code));
            if (result != null)
            {
                if (result.ErrorCode.Equals(ErrorCode.Success))
                {
                    NotificatorShow();
                }
            }
        }

        #endregion
    }
}
