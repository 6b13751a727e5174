/*
 * Runs the main browsing screen of a Unity application as a singleton: Start wires the canvases to
 * the root camera, prepares sprite buffering, filters and sort settings, and then opens a sign-in
 * view. Button presses go through ShowMediaCoroutine, which picks a loader for the button type and
 * hands it to DoShowMediaCoroutine. DoShowMediaCoroutine steps it manually through _pendingShow
 * while ControllerState reads LoadingMenu. Back, home and search-cleanup actions pop entries off
 * the Menus stack, fade the new top back in and reset ControllerState to Ready. Each transition to
 * Ready restarts the soundtrack lookup. A double-press exit relies on _firstCancel and lifetime,
 * which CheckExit sets and Update counts down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Backstage;
using Assets.Scripts.Components.Background;
using Assets.Scripts.Components.Auth;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.PutInCache;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Components.Garvera;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Components.VirtualRemote;
using Assets.Scripts.Components.MireVideo;
using Assets.Scripts.Components.Youtube;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.ImageHelpers;
using Assets.Scripts.Helpers.PlayerHelpers;
using Assets.Scripts.Helpers.Soundtrack;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Market;

namespace Assets.Scripts.Controllers.Applications
{
    public partial class ZappitiController : AbstractApplicationController
    {
        public UnityEngine.EventSystems.EventSystem EventSystem;

        public GameObject Loader;
        
        public bool IsTrailerStarting;
        
        /// <summary>
        /// Seconds left in which a second cancel press exits; CheckExit sets it to 4 and Update
        /// lowers it by the frame time.
        /// </summary>
        public float lifetime;
        public GetHashComponent getHash;

        public GameObject CanvasContextual;
        public GameObject CanvasScaler;
        public GameObject CanvasGrid;
        public GameObject MenusContainer;

        public Camera MainCamera;

        public GameObject SpriteBackgroundContainer;

        //Backstage
        public StageDirectorComponent StageDirector;
        public VirtualRemoteComponent VirtualRemote;
        public SearchMenuComponent SearchMenuComponent;
        public SearchBonusComponent SearchBonusComponent;
        public MireVideoComponent MireVideoComponent;
        public GarveraComponent GarveraComponent;
        public Canvas BackgroundCanvas;
        public ImagesSwapperComponent BackgroundManager;
        public ImagesSwapperComponent OverlayManager;
        public GroupController GroupController;

        public Dictionary<string, bool> Filters { get; set; }
        private StandaloneInputModule StandaloneInputModule { get; set; }
        /// <summary>
        /// Has no storage of its own: reads and writes go straight to the business configuration,
        /// so every user of that configuration sees the same per-menu sort choices.
        /// </summary>
        public Dictionary<string, string> SortMethodsByMenu 
        {
            get { return ZappitiBusiness.Instance.Configuration.SortMethodsByMenu; }
            set { ZappitiBusiness.Instance.Configuration.SortMethodsByMenu = value; }
        }
        public AuthSequence AuthSequence { get; set; }
        
        public int MediaScasErrorCount { get; set; }
        private static ZappitiController _instance;

        /// <summary>
        /// True between a first cancel press on a menu view and the expiry of lifetime; while set,
        /// the next CheckExit calls OnExit.
        /// </summary>
        private bool _firstCancel;
        private CleverSpriteBufferHelper _spriteBuffer;
        private StateResult _currentState;
        
        private LoadingOverlayComponent _overlay;
        private HashSet<Guid> _scannedGuid;
        private SortComponent _sortComponent;
        private SoundtrackHelperComponent _soundtrackHelper;
        private ActionPopup _switchCollectionPopup;
        private Dictionary<string, Collection> _userCollections;
        private bool _isLoadingView = false;

        public event Action<Renvetec.Api.Common.Notification> OnNotificationReceived;

        public void ShowNextSynopsisAndPlay(Renvetec.Api.Common.Button button, bool destroyAfter = true, string animationdirection = null)
        {
            StartCoroutine(ShowNextSynopsisAndPlayCoroutine(button, destroyAfter,animationdirection));
        }
        public void SendCollectionCsv()
        {
            NotifierHelper.Show("CollectionCsv.GeneratingAndSending", NotificationType.Information); 
            StartCoroutine(SendCollectionCsvCoroutine());
        }

        /// <summary>
        /// The result starts as Failed, so if the client callback never assigns one, the user still
        /// gets the failure notice and not a false success.
        /// </summary>
        private IEnumerator SendCollectionCsvCoroutine()
        {
            var result = new SendCsvCollectionResult() { ErrorCode = ErrorCode.Failed };

            yield return StartCoroutine(ZappitiClient.SendCollectionCsv(delegate(SendCsvCollectionResult k)
            {
                result = k;
            }));

            // A null result is handled like any non-success code and shows the error notification.
            if (result != null && result.ErrorCode == ErrorCode.Success)
            {
                NotifierHelper.Show("CollectionCsv.GenerationSuccess", NotificationType.Information);
            }
            else
            {
                NotifierHelper.Show("CollectionCsv.GenerationFailed", NotificationType.Error);
            }
        }

        #region Controller state
        private ControllerState _controllerState;
        public ControllerState ControllerState
        {
            get { return _controllerState; }
            // Every assignment of Ready, including Ready over Ready from CancelAnyPendingShow or
            // the finally block of DoShowMediaCoroutine, starts the soundtrack lookup again.
            set
            {
                _controllerState = value;
                if (_controllerState == ControllerState.Ready)
                {
                    SoundtrackHelper.FindIdAndLaunchSoundtrack();
                }
            }
        }
        #endregion

        private IEnumerator ShowNextSynopsisAndPlayCoroutine(Renvetec.Api.Common.Button button, bool destroyAfter = true, string animationdirection = null)
        {
            // Keeps the synopsis that is animating out, so the wait below watches that object and
            // not whatever CurrentSynopsis later points to.
            var lastSyno = CurrentSynopsis;

            CurrentSynopsis.AnimateOut(AnimationDirection.OnLeft, button, destroyAfter,animationdirection);
            
            // Yields until the old synopsis reference compares equal to null; LaunchOverAction is
            // then called on the synopsis that is current at that moment.
            yield return new WaitUntil(() => lastSyno == null);

            CurrentSynopsis.LaunchOverAction();
        }

        /// <summary>
        /// Assigned in Start, not Awake, so it reads null for any script that asks before this
        /// controller's Start has run.
        /// </summary>
        public static ZappitiController Instance
        {
            get { return _instance; }
        }

        public SortComponent SortComponent
        {
            get
            {
                // GetComponent is retried on each access while the field is null, so a
                // SortComponent added later is still picked up.
                if (_sortComponent == null)
                {
                    _sortComponent = GetComponent<SortComponent>();
                }

                return _sortComponent;
            }
        }

        public StateResult CurrentState
        {
            // With no state received yet, every read returns a new zeroed StateResult with null
            // Notifications; the default is not cached, so changes made to it are lost.
            get { return _currentState ?? new StateResult { Date = 0, Movie = 0, TvShow = 0, TvShowEpisode = 0, Notifications = null, TaskCount = 0}; }
        }

        public SoundtrackHelperComponent SoundtrackHelper
        {
            get
            {
                if (_soundtrackHelper == null)
                {
                    _soundtrackHelper = GetComponent<SoundtrackHelperComponent>();
                }

                return _soundtrackHelper;
            }
        }

        public ActionPopup SwitchCollectionPopup
        {
            get
            {
                // Created once on first access; the GoToCollection handler is subscribed only at
                // creation, so repeated reads never add it a second time.
                if (_switchCollectionPopup == null)
                {
                    _switchCollectionPopup = gameObject.AddComponent<ActionPopup>();
                    _switchCollectionPopup.LookforTextInChildren = false;
                    _switchCollectionPopup.SelectedValueChanged += GoToCollection;
                }
                return _switchCollectionPopup;
            }
        }

        #region Unity

        private void Awake()
        {
            Debug.IsDebugBuild = UnityEngine.Debug.isDebugBuild;
        }


        /// <summary>
        /// Start sets the singleton and builds the group controller and collection map before
        /// OnValidLicence runs, because that method and the sign-in view it opens depend on them.
        /// </summary>
        private void Start()
        {
            var zappiPluginFirmwareBridge = new ZappitiPluginFirmwareBridge();
            zappiPluginFirmwareBridge.SetFileProviderAuthority("com.elvenix.zappitivideo.provider");
            
            
            _instance = this;
            GroupController = new GroupController(this, Canvas, _overlay);
            _userCollections = new Dictionary<string, Collection>();
            
            LoadingSingleton.Instance.LoadingPrefab = Loader;
            OnValidLicence();
        }
        
        private void OnValidLicence()
        {
            // All three UI canvases and the background canvas render through the root controller's
            // main camera, so that camera must exist before this runs.
            CanvasContextual.GetComponent<Canvas>().worldCamera = RootController.Instance.MainCamera;
            CanvasScaler.GetComponent<Canvas>().worldCamera = RootController.Instance.MainCamera;
            Canvas.GetComponent<Canvas>().worldCamera = RootController.Instance.MainCamera;
            BackgroundCanvas.worldCamera = RootController.Instance.MainCamera;

            // The guard keeps an existing buffer and its cached sprites if this setup runs again.
            if (_spriteBuffer == null)
            {
                _spriteBuffer = new CleverSpriteBufferHelper(SpriteBufferRemoveStrategy.RandomRemove);
            }
            InitFilters();

            // The dictionary lives in the shared configuration; creating it here lets later sort
            // code add entries without null checks.
            if (SortMethodsByMenu == null)
            {
                SortMethodsByMenu = new Dictionary<string, string>();
            }
            // Raycasting on the canvases follows whether the mouse is enabled, so pointer input is
            // ignored when it is off.
            setCanvasRaycasterActive(RootController.Instance.IsMouseEnabled);

            ShowAuthView();
        }

        private void ShowAuthView()
        {
            StartCoroutine(ShowAuthViewCoroutine());
        }

        private IEnumerator ShowAuthViewCoroutine()
        {
            AuthSequence auth = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<AuthSequence>("ContextualViews/Auth/AuthView", CanvasGrid, result => 
            {
                auth = result;
            }));

            // If the view fails to instantiate, AuthSequence keeps its previous value.
            if (auth == null)
            {
                yield break;
            }

            AuthSequence = auth;
        }

        private void Update()
        {
            // Counts down the exit-confirmation window; only once it reaches zero or below does a
            // later frame clear _firstCancel. At 60 frames per second, 4 seconds drain in about
            // 240 frames.
            if (lifetime > 0)
            {
                lifetime -= Time.deltaTime;
            }
            else if (_firstCancel)
            {
                _firstCancel = false;
            }
            
            // Keeps the application running in the background for as long as at least one client
            // task is registered.
            RootController.Instance.SetRunInBackgroundActive(ClientTasksController.Instance.Count > 0);

        }

        public void SetActiveZappitiControllerChildren(bool value)
        {
            StageDirector.gameObject.SetActive(value);
            BackgroundCanvas.gameObject.SetActive(value);
            MenusContainer.gameObject.SetActive(value);
            CanvasScaler.gameObject.SetActive(value);
            CanvasContextual.gameObject.SetActive(value);

            // Re-enabling also reloads the current menu, so it shows fresh content; disabling only
            // hides the children.
            if (value)
            {
                StartCoroutine(ReloadCurrentMenu());
            }
        }

        public void LaunchNextEpisode(Guid mediaId)
        {
            StartCoroutine(LaunchNextEpisodeCoroutine(mediaId));
        }

        private IEnumerator LaunchNextEpisodeCoroutine(Guid mediaId)
        {
            Sprite spriteSource;

            // With a synopsis open, its background is used only after it has finished showing;
            // otherwise the last menu's background is borrowed for the next-episode view.
            if (CurrentSynopsis != null)
            {
                yield return new WaitUntil(() => CurrentSynopsis.IsShowBackgroundCompleted);

                spriteSource = CurrentSynopsis.BackgroundTexture;
            }
            else
            {
                spriteSource = LastMenuComponent.BackgroundTexture;
            }
            
            NextEpisodeResult nextEpisodeResult = null;

            yield return StartCoroutine(ZappitiClient.GetNextEpisode(delegate(NextEpisodeResult k) { nextEpisodeResult = k; }, mediaId));

            // A missing or failed lookup ends the coroutine silently, and no view is created.
            if (nextEpisodeResult == null || nextEpisodeResult.ErrorCode != ErrorCode.Success)
            {
                yield break;
            }

            NextEpisodeComponent nextEpisodeComponent = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<NextEpisodeComponent>("ContextualViews/NextEpisode/NextEpisodeView", CanvasScaler.gameObject, result => { nextEpisodeComponent = result; }));

            if (nextEpisodeComponent == null) yield break;

            // Init is started as a separate coroutine and not awaited, so this coroutine ends at
            // once.
            StartCoroutine(nextEpisodeComponent.Init(nextEpisodeResult, spriteSource));
        }

        public void GoToZappitiMarket()
        {
            StartCoroutine(GoToZappitiMarketCoroutine());
        }

        private IEnumerator GoToZappitiMarketCoroutine()
        {
            RenvetecMarketComponent zappitiMarketComponent = null;

            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<RenvetecMarketComponent>("ContextualViews/Market/ZappitiMarket", CanvasGrid.gameObject, result => { zappitiMarketComponent = result; }));

            if (zappitiMarketComponent == null)
            {
                yield break;
            }

            // Holds this coroutine open until the market view reports that it has closed.
            yield return zappitiMarketComponent.WaitForClose();
        }

        public void ShowNotificationsCenter()
        {
            StartCoroutine(ShowNotificationsCenterCoroutine());
        }

        private IEnumerator ShowNotificationsCenterCoroutine()
        {
            NotificationsCenterComponent notifCenter = null;

            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<NotificationsCenterComponent>("ContextualViews/Notifications/NotificationsCenterView", Canvas, result => { notifCenter = result; }));

            if (notifCenter == null)
            {
                yield break;
            }

            yield return StartCoroutine(notifCenter.WaitForClose());
        }

        public void ShowMedia(Renvetec.Api.Common.Button button)
        {
            StartCoroutine(ShowMediaCoroutine(button));
        }

        public void StartTask(TaskType taskType)
        {
            StartCoroutine(StartTaskCoroutine(taskType));
        }

        /// <summary>
        /// The start result is not inspected; the task list is shown whatever the outcome.
        /// </summary>
        private IEnumerator StartTaskCoroutine(TaskType taskType)
        {
            StartTaskResult result = null;
            yield return StartCoroutine(ZappitiClient.StartTask(taskType, delegate(StartTaskResult r)
            {
                result = r;
            }));
            
            ShowTaskList(ZappitiBusiness.Instance.Collection);
        }

        public void StartTask(Type taskType)
        {
            StartCoroutine(StartTaskCoroutine(taskType));
        }

        private IEnumerator StartTaskCoroutine(Type taskType)
        {
            // The task list is shown before the task is added, so it is visible while the task
            // runs.
            ShowTaskList(ZappitiBusiness.Instance.Collection);

            // The type is attached as a component on this object; a type that is not a ClientTask
            // makes the cast yield null, and the error branch below is taken.
            var task = gameObject.AddComponent(taskType) as ClientTask;
            if (task == null)
            {
                Debug.LogError(taskType.FullName + " is not a ClientTask");
                yield break;
            }

            yield return StartCoroutine(task.Run());
        }

        /// <summary>
        /// Runs one menu or media loader under a re-entrancy gate. While a load or a menu close is
        /// in progress, new requests are dropped, not queued. The loader is stepped by hand through
        /// _pendingShow, so that CancelAnyPendingShow can end it early by clearing that field.
        /// </summary>
        public IEnumerator DoShowMediaCoroutine(IEnumerator doSomething)
        {
            if (ControllerState == ControllerState.LoadingMenu)
            {
                yield break;
            }

            if (ControllerState == ControllerState.ClosingMenu)
            {
                yield break;
            }

            ControllerState = ControllerState.LoadingMenu;

            using (new LoadingItem())
            {
                try
                {
                    RootController.Instance.HideContextualPopup();
                    _pendingShow = doSomething;
                    // Clearing _pendingShow from outside makes this loop stop at its next check
                    // and fall into the finally block.
                    while (_pendingShow != null && _pendingShow.MoveNext())
                    {
                        yield return _pendingShow.Current;
                    }
                }
                finally
                {
                    // Runs however the loop ends, so the gate reopens (state returns to Ready)
                    // even when the loader throws.
                    _pendingShow = null;
                    ControllerState = ControllerState.Ready;
                }
            }
        }


        public IEnumerator ShowMediaCoroutine(Renvetec.Api.Common.Button button, string animationDirection = null)
        {
            IEnumerator doSomething = null;
            RootController.Instance.HideContextualPopup();

            // Each button type maps to one loader; for example, a TvSeason button loads its menu
            // by id as MenuType.Season, while Media, Movie and Episode buttons open the media
            // itself.
            switch (button.Type)
            {
                case ButtonType.MovieCollection:
                case ButtonType.TvShow:
                case ButtonType.MusicVideoCollection:
                case ButtonType.CompositeLocalMediaGroup:
                case ButtonType.MovieGroup:
                case ButtonType.Category:
                    doSomething = LoadMenuById(button.Id, MenuType.Collection);
                    break;

                case ButtonType.Folder:
                    doSomething = LoadMenuById(button.Id, MenuType.Folder);
                    break;

                case ButtonType.FilterByLetter:
                    doSomething = LoadMenuByLetter(button.Text, MenuType.FilterByLetter);
                    break;

                case ButtonType.TvSeason:
                    doSomething = LoadMenuById(button.Id, MenuType.Season);
                    break;

                case ButtonType.Media:
                case ButtonType.Movie:
                case ButtonType.Episode:
                    doSomething = LoadMedia(button.Id, button, animationDirection);
                    break;

                case ButtonType.MENU_CHILD:
                    doSomething = LoadCurrentSearchResults(button.Id, button.Type);
                    break;

                case ButtonType.PERSONS:
                    doSomething = LoadCurrentSearchResults(button.Id, button.Type);
                    break;

                case ButtonType.YoutubeVideo:
                    doSomething = PlayerHelperFactory.Create().PlayYoutubeVideo(button.YoutubeVideoId);
                    break;

                case ButtonType.YoutubeBonus:
                    // Without an active bonus component, doSomething stays null and the press does
                    // nothing.
                    if (SearchBonusComponent != null)
                    {
                        doSomething = SearchBonusComponent.GoToCategoryResults(button);
                    }
                    break;

                default:
                    // Unknown button types return without touching ControllerState or the popup
                    // state.
                    yield break;
            }

            // Only this path goes through the gate in DoShowMediaCoroutine; a null loader skips it
            // entirely.
            if (doSomething != null)
            {
                yield return StartCoroutine(DoShowMediaCoroutine(doSomething));
            }
        }
        #endregion
        public override void setCanvasRaycasterActive(bool enable)
        {
            Canvas.GetComponent<GraphicRaycaster>().enabled = enable;
            CanvasContextual.GetComponent<GraphicRaycaster>().enabled = enable;
            CanvasScaler.GetComponent<GraphicRaycaster>().enabled = enable;
            MenuCanvasComponent.SetRaycastersEnable(enable);
            ContextualCanvasComponent.SetRaycastersEnable(enable);
        }

        public void CheckExit()
        {
            // Integrator mode never exits from here, and neither does a controller with no OnExit
            // handler.
            if (ZappitiBusiness.Instance.CurrentBehaviour == RenvetecBehaviourModeEnum.Integrator)
            {
                return;
            }

            if (OnExit == null)
            {
                return;
            }

            var view = NavigationController.Instance.CurrentActiveView;

            // A second cancel inside the window exits. A first cancel arms the window only when
            // the active view carries a menu component; in other views cancel does nothing here.
            if (_firstCancel)
            {
                OnExit();
            }
            else if (view != null && view.GetComponent<AbstractMenuComponent>() != null)
            {
                _firstCancel = true;

                NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.ExitAppli"), NotificationType.Information);
                lifetime = 4;
            }
        }

        public void GoToPreviousMenu()
        {
            // Back presses are ignored unless the controller is Ready, so one close cannot overlap
            // a load or another close.
            if (ControllerState == ControllerState.Ready)
            {
                StartCoroutine(GoToPreviousMenuCoroutine());
            }
        }

        private IEnumerator GoToPreviousMenuCoroutine()
        {
            lock (Lock)
            {
                // If a show was pending, cancelling it is the whole back action: nothing is
                // popped, and the top menu is faded back in only if it reports ready.
                if (CancelAnyPendingShow())
                {
                    var menu = Menus[Menus.Count - 1];
                    if (menu != null && menu.IsReady)
                    {
                        FadeInLastMenu();
                    }
                    yield break;
                }

                // The root menu is never popped; with only one menu left, back becomes an exit
                // request through CheckExit.
                if (Menus.Count > 1)
                {
                    ControllerState = ControllerState.ClosingMenu;
                    RootController.Instance.HideContextualPopup();
                    var lastMenu = Menus[Menus.Count - 1];
                    FadeOutLastMenu();

                    lastMenu.OnFadeOut();
                    // Yields a frame at a time until lastMenu compares equal to null; only after
                    // that is the entry removed and the menu below reactivated.
                    while (lastMenu != null)
                    {
                        yield return null;
                    }

                    Menus.RemoveAt(Menus.Count - 1);
                    SetActiveMenus(Menus.Count - 1);

                    // After a pop, a bonus component whose category menu has focus gets that focus
                    // back; any other bonus component is destroyed.
                    var bonus = GetComponent<SearchBonusComponent>();
                    if (bonus != null)
                    {
                        if (bonus.IsCategoryMenuFocused())
                        {
                            bonus.CategoryMenuGotFocusBack();
                        }
                        else
                        {
                            Destroy(bonus);
                        }
                    }

                    if (Menus[Menus.Count - 1] != null)
                    {
                        FadeInLastMenu();
                    }
                    RootController.Instance.UnloadUnusedAssets();
                    ControllerState = ControllerState.Ready;
                }
                else
                {
                    CheckExit();
                }
            }

            // Runs after every path except the cancel branch above, including the exit path
            // through CheckExit.
            LastMenuComponent.GoBackIfEmpty();
        }

        /// <summary>
        /// Swaps the top of the stack without waiting for the old menu to finish fading. The new
        /// menu takes the old menu's index; for example, with 3 menus the one at index 2 is removed
        /// and newMenu gets MenuIndex 2.
        /// </summary>
        public void ReplaceCurrentMenu(MenuComponent newMenu)
        {
            RootController.Instance.HideContextualPopup();

            var menuToRemove = Menus[Menus.Count - 1];
            if (menuToRemove != null)
            {
                menuToRemove.FadeOut();
                menuToRemove.OnFadeOut();
            }

            Menus.RemoveAt(Menus.Count - 1);

            newMenu.MenuIndex = Menus.Count;

            Menus.Add(newMenu);

            InitSort(newMenu.gameObject.name, newMenu);

            RootController.Instance.UnloadUnusedAssets();
        }

        public void KillAnySearchMenu()
        {
            lock (Lock)
            {
                RootController.Instance.HideContextualPopup();

                int menuIndex = -1;

                // Finds the lowest menu in the stack whose code is one of the three search codes;
                // everything from there up is removed.
                for (int k = 0; k < Menus.Count; k++)
                {
                    RootController.Instance.HideContextualPopup();

                    var menu = Menus[k] as MenuComponent;

                    if (menu != null && menu.Menu != null)
                    {
                        if (menu.Menu.Code == MenuCode.SearchByName || menu.Menu.Code == MenuCode.PersonSearch || menu.Menu.Code == MenuCode.GoogleSearch)
                        {
                            menuIndex = k;
                            break;
                        }
                    }
                }

                if (menuIndex == -1)
                {
                    return;
                }

                // Pops from the top down to the found index inclusive. For example, with 5 menus
                // and a search at index 2, passes i = 4, 3 and 2 remove three menus and leave
                // indices 0 and 1.
                for (int i = Menus.Count - 1; i >= menuIndex; i--)
                {
                    var menuToRemove = Menus[Menus.Count - 1];

                    if (menuToRemove != null)
                    {
                        menuToRemove.FadeOut();
                        menuToRemove.OnFadeOut();
                    }

                    Menus.RemoveAt(Menus.Count - 1);
                }

                // The new top is activated and faded in directly, without changing
                // ControllerState.
                SetActiveMenus(Menus.Count - 1);

                var lastMenu = Menus[Menus.Count - 1] as MenuComponent;

                if (lastMenu != null)
                {
                    lastMenu.FadeIn();
                }
            }
        }

        public void InitBonusMenu(Renvetec.Api.Common.Button source)
        {
            // An existing bonus component is destroyed before a fresh one is added, so the new
            // source starts with clean state.
            if (gameObject.GetComponent<SearchBonusComponent>() != null)
            {
                Destroy(gameObject.GetComponent<SearchBonusComponent>());
            }

            SearchBonusComponent = gameObject.AddComponent<SearchBonusComponent>();
            SearchBonusComponent.Source = source;
        }

        /// <summary>
        /// Loads the bonus menu as a folder and then places the themed extra-bonus element under
        /// the newly loaded top menu.
        /// </summary>
        public IEnumerator ShowBonusMenu(Renvetec.Api.Common.Menu menu)
        {
            yield return StartCoroutine(LoadMenu(menu, MenuType.Folder));

            var contextualBonus = GUIHelper.Instanciate(GUIHelper.GetThemedPrefab("ExtraBonus"), LastMenuComponent.gameObject);
            GetComponent<SearchBonusComponent>().SetExtraBonus(contextualBonus);
        }

        /// <summary>
        /// Loader currently being stepped by DoShowMediaCoroutine; null when no show is in
        /// progress.
        /// </summary>
        private IEnumerator _pendingShow;

        public void GoToHomeMenu()
        {
            StartCoroutine(GoToHomeMenuCoroutine());
        }

        private IEnumerator GoToHomeMenuCoroutine()
        {
            // With only the root menu open, nothing happens and ControllerState is left as it was.
            if (Menus.Count > 1)
            {
                ControllerState = ControllerState.ClosingMenu;

                CancelAnyPendingShow();

                AbstractMenuComponent lastMenu = null;
                // Pops every menu above the root without waiting between them. For example, with 4
                // menus it removes indices 3, 2 and 1, and lastMenu ends up as the menu that was
                // at index 1.
                while(Menus.Count > 1)
                {
                    lastMenu = Menus[Menus.Count - 1];
                    if (lastMenu != null)
                    {
                        lastMenu.FadeOut();
                        lastMenu.OnFadeOut();
                    }
                    
                    Menus.RemoveAt(Menus.Count-1);
                }

                // Waits only on the last menu removed, the one that was just above the root,
                // before reactivating the root.
                while (lastMenu != null)
                {
                    yield return null;
                }
                
                SetActiveMenus(0);

                RootController.Instance.HideContextualPopup();
                var menu = Menus.FirstOrDefault();
                if (menu != null)
                {
                    menu.FadeIn();
                }
                ControllerState = ControllerState.Ready;

                RootController.Instance.UnloadUnusedAssets();
            }            
        }

        /// <summary>
        /// Returns true only when a show was actually pending, so callers can treat the
        /// cancellation itself as the handled action. Clearing the field also ends the loop in
        /// DoShowMediaCoroutine, and setting Ready restarts the soundtrack lookup.
        /// </summary>
        private bool CancelAnyPendingShow()
        {
            if (_pendingShow == null)
            {
                return false;
            }
            
            StopCoroutine(_pendingShow);
            _pendingShow = null;
            ControllerState = ControllerState.Ready;

            return true;
        }

        public void SetActiveMenus()
        {
            SetActiveMenus(Menus.Count-1);
        }

        /// <summary>
        /// Every menu at position index or above is set active and every menu below it inactive.
        /// With 4 menus and index 3, only the top is active; with index 0, all of them are. Each
        /// menu's canvas component is refreshed whatever its new state.
        /// </summary>
        public void SetActiveMenus(int index)
        {
            // When the poster wall is not in use, the login background is hidden whenever menus
            // are activated.
            if (!RootController.Instance.PosterWallUsed)
            {
                RootController.Instance.SetLoginBackgroundVisible(false);
            }

            int count = 0;

            foreach (var menu in Menus)
            {
                var component = menu as Component;
                var m = component as MenuComponent;

                if (m != null)
                {
                    m.SetActive(count >= index);
                }

                var contextualCanvasComponent = component.GetComponent<MenuCanvasComponent>();
                if (contextualCanvasComponent != null)
                {
                    contextualCanvasComponent.Refresh();
                }

                count++;
            }
        }

        public void FadeOutLastMenu()
        {
            var lastMenu = Menus.LastOrDefault();
            if (lastMenu != null)
            {
                lastMenu.FadeOut();
            }
        }

        public void FadeInLastMenu()
        {
            var lastMenu = Menus.LastOrDefault();
            if (lastMenu != null)
            {
                lastMenu.FadeIn();
            }
        }

        #region Menus

        public IEnumerator LoadMenuById(Guid id, MenuType menuType)
        {
            Renvetec.Api.Common.Results.MenuResult menu = null;
            // The parental-control flag is sent with each menu request. The result, which may be
            // null, is passed on to LoadMenuFromResult unchanged.
            yield return StartCoroutine(ZappitiClient.GetMenu(id, menuType, ZappitiBusiness.Instance.IsParentalControlActive, delegate (Renvetec.Api.Common.Results.MenuResult result) {  menu  = result; }));
            yield return StartCoroutine(LoadMenuFromResult(menu, menuType));
        }

        /// <summary>
        /// Does its work synchronously inside the LoadingItem scope and then ends at once; it is an
        /// iterator only so that it can run as a loader in DoShowMediaCoroutine.
        /// </summary>
        public IEnumerator LoadCurrentSearchResults(Guid key, ButtonType type)
        {
            using (new LoadingItem())
            {
                CurrentSearch.LoadSearchResultChild(key, type);
            }
            yield break;
        }
        
        #endregion
    }
}
