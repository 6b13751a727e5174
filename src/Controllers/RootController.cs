/*
 * Acts as the scene-wide root singleton of a Unity app: its Start coroutine starts internet
 * polling, loads language choice and a one-time global alert, then starts the target application
 * controller and sets _isReady. Update does nothing until then; afterwards it runs the per-frame
 * work each frame, in a fixed order: arrow-key repeat rate, queued coroutines, inactivity
 * tracking, the loading bar, the sleep screen, the animated background, the context menu and
 * fullscreen tracking. CheckActivity and the two sleeping-screen methods share _sleepState and
 * move it through a cycle, hiding and restoring the application's canvases around a screen saver.
 * Loading progress from several sources funnels through SetLoadingBarValue into one bar owned by
 * the source with the largest total.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.ScreenSaver;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Components.Update;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Controllers.ToolTips;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.DeviceHelpers;
using Assets.Scripts.Helpers.MacHelpers;
using Assets.Scripts.Helpers.ScreenHelpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Models.Popups;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Controllers
{
  /// <summary>
  /// Start expects an ApplicationContext somewhere under transform.root and throws if none is
  /// found. It also expects the EventSystem's object to carry a StandaloneInputModule.
  /// </summary>
  public class RootController : MonoBehaviour
  {
    /// <summary>
    /// Inactivity limit in seconds when the tradeshow screen saver is on. It is compared with
    /// _inactivityTime, which accumulates Time.deltaTime.
    /// </summary>
    private const int TradeShowSleepTrigger = 60;
    public EventSystem EventSystem;

    [SerializeField]
    private KeyListenerComponent _keyListener;

    public Camera MainCamera;

    public GameObject SpriteBackgroundContainer;
    public Canvas Canvas;

    public Canvas CanvasGrid;

    public NoInternetWarnerComponent NoInternetWarnerComponent;

    public Image LoadingBar;

    public Text FpsText;

    public GameObject NotifierContainer;

    private bool _wasNotFullscreen;

    private bool _isReady;

    private UnityEvent _onSwitchFullScreenMode;

    private Resolution? _currentResolution;
    private ScreenSaverComponent _screenSaver;

    /// <summary>
    /// Canvas groups that were fully opaque when sleep began and were set to alpha 0. The wake-up
    /// branches set them back to 1. The list is created in Start.
    /// </summary>
    private List<CanvasGroup> _canvasToShowAfterSleep;

    private static RootController _instance;

    /// <summary>
    /// Created lazily by AddCoroutine and emptied on every Update once _isReady is true.
    /// </summary>
    private Queue<IEnumerator> _coroutineQueue;

    /// <summary>
    /// Seconds since the last key press or mouse movement. CheckActivity resets it to 0.
    /// </summary>
    private float _inactivityTime;

    /// <summary>
    /// Time.time when the current arrow-key hold, or its current rate step, began. It is null while
    /// no arrow key is held.
    /// </summary>
    private float? _pressed;

    /// <summary>
    /// Successive inputActionsPerSecond steps used while an arrow key is held. Every controller
    /// instantiation resets it to { 10 }.
    /// </summary>
    public int[] FastRates;

    private NorveTixlication _targetApplication;

    private int _fastRateIndex;

    /// <summary>
    /// Default inactivity limit in seconds, that is 10 minutes, used when the tradeshow screen
    /// saver is off.
    /// </summary>
    private int _sleeptrigger = 600;

    /// <summary>
    /// Name of the source that currently owns the loading bar. An empty string means no owner.
    /// </summary>
    private string _whom = "";

    private DateTime _lastCheckInternet;
    private GameObject _popupContextual;

    /// <summary>
    /// Fraction from 0 to 1 computed in SetLoadingBarValue and copied to LoadingBar each frame.
    /// </summary>
    private float _loadingFillValue;

    /// <summary>
    /// Total reported by the current loading-bar owner. It decides whether another source may take
    /// the bar over.
    /// </summary>
    private long _whomtot = 0;
    private TradeshowScreenSaverComponent _tradeshowPage;
    public ExternalScreenSaverManagerComponent ExternalScreenSaverManagerComponent;

    public bool ExplorerDebugMode;

    /// <summary>
    /// Time.time of the last SetLoginBackgroundVisible call. It is cleared to null once
    /// UpdateAnimatedBackgroundVisibility acts on the request.
    /// </summary>
    private double? _lastAnimatedBackgroundRequest;

    /// <summary>
    /// Set after the first internet check finishes and never cleared afterwards.
    /// </summary>
    private bool _firstPing;

    private bool _showAnimatedBackground;

    /// <summary>
    /// Normal cycle: Awake, then FallingAsleep (set by CheckActivity), NearlySleeping, Sleeping
    /// (set by the sleeping-screen methods), Awaking (CheckActivity), NearlyAwake, and back to
    /// Awake.
    /// </summary>
    private SleepState _sleepState = SleepState.Awake;

    #region Properties

    public StandaloneInputModule StandaloneInputModule { get; set; }

    public KeyListenerComponent KeyListener
    {
      get { return this._keyListener; }
    }

    /// <summary>
    /// In seconds. With the tradeshow screen saver the limit is always 60, whatever _sleeptrigger
    /// holds.
    /// </summary>
    public int SleepTrigger
    {
      get
      {
        if (ZappitiBusiness.Instance.Configuration.UseTradeshowScreenSaver)
          return RootController.TradeShowSleepTrigger;
        else
          return this._sleeptrigger;
      }
    }

    /// <summary>
    /// The getter recreates the event whenever the field is null, so it never returns null, even
    /// after the setter assigns null.
    /// </summary>
    public UnityEvent OnSwitchFullScreenMode
    {
      get { return _onSwitchFullScreenMode ?? (_onSwitchFullScreenMode = new UnityEvent()); }
      set { _onSwitchFullScreenMode = value; }
    }

    public AbstractContextualBarComponent MenuBar { get; set; }

    public AbstractApplicationController CurrentApplication { get; set; }

    public RipAudioCodecNasHelper RipAudioCodecHelper { get; private set; }

    public bool IsMouseEnabled { get; set; }

    public bool IsFastRate { get; set; }

    public bool FirstPing
    {
      get { return _firstPing; }
    }

    /// <summary>
    /// While this is true, CheckActivity returns at once, so inactivity neither grows nor resets
    /// and no wake-up is detected.
    /// </summary>
    public bool ForbidScreenSaver
    {
      get
      {
        if (NavigationController.Instance.IsCurrentViewForbidsScreenSaver())
        {
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Assigned at the top of Start, so it is null during other objects' Awake and before this
    /// Start runs.
    /// </summary>
    public static RootController Instance
    {
      get { return _instance; }
    }

    #endregion

    /// <summary>
    /// Releases ownership but leaves _loadingFillValue alone. UpdateLoadingFillValue then skips the
    /// bar, which keeps its last fillAmount until a new source takes it.
    /// </summary>
    public void ResetLoadingBar()
    {
      _whom = "";
      _whomtot = 0;
    }

    /// <summary>
    /// A source takes the bar when no one owns it or when its total is at least the owner's, and
    /// only if total &gt; 0. Example: A reports 25/100 and owns the bar at 0.25; B reports 10/50
    /// and is ignored; B then reports 10/200 and takes over at 0.05. Only the owner's calls change
    /// the fill value.
    /// </summary>
    public void SetLoadingBarValue(long curr, long total, string whom)
    {
      if ((_whom == "") || (total >= _whomtot))
      {
        if (total > 0)
        {
          _whom = whom;
          _whomtot = total;
        }
      }
      if (whom == _whom)
      {
          _loadingFillValue = (float)curr / (float)total;
      }
    }

    /// <summary>
    /// Once the fill reaches 1 it is reset to 0 and ownership is released before the assignment
    /// below. A finished load therefore shows an empty bar, not a full one.
    /// </summary>
    public void UpdateLoadingFillValue()
    {
      if (_whom == "") return;
      if (_loadingFillValue >= 1f)
      {
        _loadingFillValue = 0f;
        _whom = "";
        _whomtot = 0;
      }
      LoadingBar.fillAmount = _loadingFillValue;
    }


    /// <summary>
    /// Unity runs this as a coroutine. Each yield return StartCoroutine pauses the setup until that
    /// step ends, so later steps see the results of earlier ones.
    /// </summary>
    private IEnumerator Start()
    {
      ScreenHelper.ScreenDpi = UnityEngine.Screen.dpi;
      ExplorerDebugMode = false;

      OSXSystemCallsHelper.UnmountAll();
      this._isReady = false;

      // Current Instance for Global access
      _instance = this;

      // Polls forever on this component. StopAllCoroutines in InstanciateUpdateController stops
      // this loop too.
      StartCoroutine(CheckIfWeHaveInternet());

      this.InstanciateManagers();

      StartLocalServer();

      this.ClearDownloadCache();

      // When the user wakes the app from the screen saver, updates are checked again.
      OnEndSleepEvent = () =>
      {
        var updateHelper = UpdateHelperFactory.Create();

        StartCoroutine(updateHelper.CheckUpdateCoroutine(Canvas.gameObject, true));
      };

      RipAudioCodecHelper = new RipAudioCodecNasHelper();

      // Init event system and stand alone input module
      InitControls();

      // For app selection check
      var appContext = transform.root.gameObject.GetComponentInChildren<ApplicationContext>();

      // Case the prefab was badly used
      if (appContext == null)
      {
        throw new Exception("Please set an Application Context next to root controller");
      }

      // wait for the app context initialization
      yield return StartCoroutine(appContext.IsStarted());

      this._targetApplication = appContext.Target;

      // With a single step equal to the base rate of 10, holding an arrow key does not raise the
      // input rate. It only sets IsFastRate after 0.5 seconds.
      this.FastRates = new[] { 10 };

      // Update and CheckActivity use NavigationController.Instance, and both run only after
      // _isReady, which is set well after this component is added.
      this.gameObject.AddComponent<NavigationController>();

      this.gameObject.AddComponent<TooltipController>();

      _canvasToShowAfterSleep = new List<CanvasGroup>();

      ExternalScreenSaverManagerComponent = this.gameObject.GetComponent<ExternalScreenSaverManagerComponent>();

      var deviceHelper = DeviceHelperFactory.Create();
      deviceHelper.SetScreenAutoRotate();

      Debug.IsDebugBuild = UnityEngine.Debug.isDebugBuild;
     
      // Without a saved culture the UI starts in en-US until CheckFirstStart asks the user.
      if (String.IsNullOrEmpty(ZappitiBusiness.Instance.Configuration.LastCultureUsed))
      {
        LanguageContext.Instance.Culture = CultureInfo.CreateSpecificCulture("en-US");
      }
      else
      {
        LanguageContext.Instance.Culture = CultureInfo.CreateSpecificCulture(ZappitiBusiness.Instance.Configuration.LastCultureUsed);
      }

      // Only records the request. Update acts on it once _isReady is true.
      this.SetLoginBackgroundVisible(true);
      if (TestDevice())
      {
        EventSystem.gameObject.AddComponent<TouchInputModule>().forceModuleActive = true;
        SetMouseEnabled(true);
        this.InstanciateBadDeviceController();
        yield break;
      }

      this.SetLoginBackgroundVisible(true);
      // On a first start this waits until the user has picked and confirmed a language.
      yield return StartCoroutine(CheckFirstStart());

      NotifierContainer.AddComponent<OverscanApplicatorComponent>();

      // The global alert is only fetched when the business layer reports internet access at this
      // moment.
      if (ZappitiBusiness.Instance.IsInternetActive)
      {
        // Waits until the user closes the alert popup, if one is shown.
        yield return CheckGlobalAlertMessage();
        yield return TestRenvetecService();
      }

      // Instanciate worflow controller after the services are tested and available

      this.StartApplication();
      // StartApplication only starts its coroutine, so Update begins running while the update
      // check and the controller creation are still in progress, and CurrentApplication may still
      // be null.
      this._isReady = true;

      // init no Internet message content
      this.NoInternetWarnerComponent.Init();
    }

    /// <summary>
    /// Expects the first line of the response to be "#GlobalAlert" followed by an integer index.
    /// The popup shows only if that index is greater than Configuration.LastGlobalAlertIndex.
    /// Example: "#GlobalAlert7" with a stored index of 5 shows the popup, while a stored index of 7
    /// skips it. Any failure, such as a download error, bad format or unparsable number, ends the
    /// check silently.
    /// </summary>
    private IEnumerator CheckGlobalAlertMessage()
    {
      yield return null;

      byte[] data = null;
      string url = "http://alerts.mediacenter.example/GlobalAlert"; // We absolutely need this url, no override
      string raw = null;
      try
      {
        // GetData returns the bytes directly, so the download completes within this frame.
        data = new WebRequestHelper().GetData(url);
        raw = Encoding.GetEncoding("UTF-8").GetString(data);
      }
      catch (Exception ex)
      {
        Debug.LogError("Failed to retrieve CloudStatus from " + url + ". Exception : " + ex.Message);
      }

      // data stays null when the request threw.
      if ((data == null) || String.IsNullOrWhiteSpace(raw)) yield break;

      // The text is split on '\n' only, so a "\r" may remain at the end of the first line.
      // Int32.TryParse with default styles allows trailing whitespace, so "#GlobalAlert7\r" still
      // parses as 7.
      string[] lines = raw.Split('\n');
      if (!lines.First().StartsWith("#GlobalAlert")) yield break;

      string alertRaw = lines.First().Substring("#GlobalAlert".Length);
      if (string.IsNullOrWhiteSpace(alertRaw)) yield break;

      int alert;
      if (!Int32.TryParse(alertRaw, out alert)) yield break;
      if (alert <= ZappitiBusiness.Instance.Configuration.LastGlobalAlertIndex) yield break;

      GlobalAlertComponent warninComp = null;
      yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<GlobalAlertComponent>("ContextualViews/PopupWindows/GlobalAlertView", CanvasGrid.gameObject, (result) => warninComp = result));
      // warninComp is checked for null, like the other popups here.
      if (warninComp == null) yield break;
      // The popup receives the whole response text, not just the first line.
      warninComp.Prepare(raw, alert);
      yield return warninComp.WaitForClose();
    }

    public void ContactSupport()
    {
      StartCoroutine(ContactSupportCoroutine());
    }

    /// <summary>
    /// Requires CurrentApplication to be set, since the popup is parented to its canvas. "Send
    /// mail" starts ContactSupportProcess; "Return" only closes the popup.
    /// </summary>
    private IEnumerator ContactSupportCoroutine()
    {
      SimpleFlexibleQuestionPopupComponent confirmPop = null;
      yield return
        StartCoroutine(
          Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>(
            "ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup",
            RootController.Instance.CurrentApplication.Canvas,
            (result) =>
            {
              confirmPop = result;
            }));

      if (confirmPop == null)
      {
        yield break;
      }

      var value = new[]
        {
          new SimpleFlexibleAnswerModel()
          {
            AnswerValue = "Button.SendMail",
            DestroyOnSelect = true,
            OnSelected = () => StartCoroutine(ContactSupportProcess())
          },
          new SimpleFlexibleAnswerModel()
          {
            DefaultSelected = true,
            DestroyOnSelect = true,
            AnswerValue = "Button.Return"
          }
        };

      confirmPop.Init(value, "ContactSupport.Title", "ContactSupport.Disclaimer", confirmPop.DestroyThis);
    }

    /// <summary>
    /// contactSupportResult starts as a fresh object, so it keeps that value if the callback never
    /// runs. A null result counts as a failure.
    /// </summary>
    public IEnumerator ContactSupportProcess()
    {
      ContactSupportResult contactSupportResult = new ContactSupportResult();
      yield return
        StartCoroutine(RenvetecCloudClient.ContactSupport(
          (result) =>
            {
              contactSupportResult = result;
            }));

      if ((contactSupportResult == null) || (contactSupportResult.ErrorCode != ErrorCode.Success))
      {
        NotifierHelper.Show("ContactSupport.Failed", NotificationType.Error);
      }
      else
      {
        NotifierHelper.Show("ContactSupport.Success", NotificationType.Information);
      }
    }

    void OnApplicationPause(bool pause)
    {
    }

    private IEnumerator InstanciateMenuBar()
    {
      yield break;
    }

    public void TriggerRefreshOverscan()
    {
      if (this.OnRefreshOverscan != null)
      {
        this.OnRefreshOverscan();
      }
    }

    public event Action OnRefreshOverscan;

    /// <summary>
    /// forceModuleActive keeps the module processing input even when no pointer or keyboard input
    /// is detected.
    /// </summary>
    private void InitControls()
    {
      this.IsMouseEnabled = true;
      EventSystem.gameObject.GetComponent<StandaloneInputModule>().forceModuleActive = true;
      this.StandaloneInputModule = EventSystem.gameObject.GetComponent<StandaloneInputModule>();
    }

    private void InstanciateManagers()
    {
      this.gameObject.AddComponent<ZappitiPictureDownloadManager>();
    }

    private bool TestDevice()
    {
      if (Debug.IsDebugBuild) return false;
      _ = ApplicationHelper.IsRunningInEditor;
      return false;
    }

    /// <summary>
    /// The language popup appears only when no culture has been saved, and it cannot be cancelled
    /// here. The saved culture is then applied to LanguageLoader.
    /// </summary>
    private IEnumerator CheckFirstStart()
    {
      if (String.IsNullOrEmpty(ZappitiBusiness.Instance.Configuration.LastCultureUsed))
      {
        yield return StartCoroutine(ShowLanguageSelect(false));
      }

      var config = ZappitiBusiness.Instance.Configuration;
      if (config != null && !String.IsNullOrEmpty(config.LastCultureUsed))
      {
        LanguageLoader.SetCultureInfo(CultureInfo.CreateSpecificCulture(config.LastCultureUsed));
      }
    }

    /// <summary>
    /// Keys are culture names and values are native names, so a duplicate culture name would make
    /// Dictionary.Add throw. The list is shown again after every answer other than a confirmed Yes
    /// in LanguageConfirmCoroutine. This includes "No" and a confirmation popup that failed to
    /// load.
    /// </summary>
    public IEnumerator ShowLanguageSelect(bool canCancel, GameObject display = null)
    {
      bool confirm = false;
      Popup popup = new Popup();
      Dictionary<string, object> listDico = new Dictionary<string, object>();
      foreach (var lang in LanguageDictionary.GetLanguages())
      {
        listDico.Add(lang.Name, lang.NativeName);
      }

      popup.Fill(listDico, "Language");
      popup.SetSelectedKey(ZappitiBusiness.Instance.Configuration.LastCultureUsed);
      popup.OnCancel = null;
      while (!confirm)
      {
        popup.Show(display ?? Canvas.gameObject, canCancel);
        yield return StartCoroutine(popup.WaitForClose());
        
        yield return StartCoroutine(LanguageConfirmCoroutine(popup.SelectedKey, ()=> confirm = true));
      }
      
    }

    private IEnumerator LanguageConfirmCoroutine(string newKey, Action onCompleted)
    {
      // The chosen culture is applied in memory at once, so later texts use it. Only the Yes
      // answer saves the configuration and ends the selection loop.
      ZappitiBusiness.Instance.Configuration.LastCultureUsed = newKey;

      LanguageLoader.SetCultureInfo(CultureInfo.CreateSpecificCulture(ZappitiBusiness.Instance.Configuration.LastCultureUsed));

      SimpleFlexibleQuestionPopupComponent confirmPop = null;
      yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", Canvas.gameObject, (result) => confirmPop = result));
      if (confirmPop == null)
      {
        yield break;
      }

      var title = "Confirm";
      var disclaimer = "Are you sure to choose this language ?";
      var yes = "Yes";
      var no = "No";
      // For any culture other than en-US, each text pairs the English wording with its
      // translation. Example: for "fr-FR" the title becomes "Confirm - " followed by the
      // translated LanguageSelect.ConfirmTitle.
      if (newKey != "en-US")
      {
        title = title + " - " + LocalizationComponent.TranslateText(CultureInfo.CreateSpecificCulture(newKey), "LanguageSelect.ConfirmTitle");
        disclaimer = disclaimer + "\n" + LocalizationComponent.TranslateText(CultureInfo.CreateSpecificCulture(newKey), "LanguageSelect.ConfirmDisclaimer");
        yes = yes + " - " + LocalizationComponent.TranslateText(CultureInfo.CreateSpecificCulture(newKey), "Button.Yes");
        no = no + " - " + LocalizationComponent.TranslateText(CultureInfo.CreateSpecificCulture(newKey), "Button.No");
      }

      var value = new[]
      {
          new SimpleFlexibleAnswerModel()
          {
            AnswerValue = yes, 
            DefaultSelected = false,
            OnSelected = () =>
            {
              ZappitiBusiness.Instance.Configuration.LastCultureUsed = newKey;
              ZappitiBusiness.Instance.SaveConfiguration();
              LanguageLoader.SetCultureInfo(CultureInfo.CreateSpecificCulture(ZappitiBusiness.Instance.Configuration.LastCultureUsed));
              if (onCompleted != null) onCompleted();
              
            }
          },
          new SimpleFlexibleAnswerModel()
          {
            DefaultSelected = true,
            AnswerValue = no
          }
        };

      confirmPop.Init(value, title, disclaimer, null);
      yield return StartCoroutine(confirmPop.WaitForClose());
    }

    /// <summary>
    /// Shows the help pages of the remote that drives the player: the HDR remote's for
    /// "RemoteHDR", else the 4K remote's, as the virtual remote falls back.
    /// </summary>
    public IEnumerator ShowRemoteHelper()
    {
      WizardComponent wizard = null;
      yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<WizardComponent>("ContextualViews/Helpers/Wizard", ZappitiController.Instance.CanvasScaler, (result) => wizard = result));
      if (wizard == null)
      {
        yield break;
      }

      if (ZappitiRemoteControlClient.VirtualRemoteModel == "RemoteHDR")
      {
        yield return StartCoroutine(wizard.Show(WizardEnum.RemoteHDR1, WizardEnum.RemoteHDR2));
      }
      else
      {
        yield return StartCoroutine(wizard.Show(WizardEnum.Remote4k1, WizardEnum.Remote4k2));
      }
    }

    private void StartLocalServer()
    {
    }

    public IEnumerator TestRenvetecService()
    {
      _ = ZappitiBusiness.Instance.CurrentBehaviour;
      yield break;
    }

    /// <summary>
    /// Falls back to the loopback address when no player target is set, then sends a key press of
    /// KEYCODE_UNKNOWN.
    /// </summary>
    public IEnumerator SimulateUserActivityOnPlayer()
    {
      if (string.IsNullOrEmpty(ZappitiRemoteControlClient.Target))
      {
        ZappitiRemoteControlClient.Target = "127.0.0.1";
      }

      yield return StartCoroutine(ZappitiRemoteControlClient.Press("KEYCODE_UNKNOWN", 3));
    }

    /// <summary>
    /// Awake runs before Start on this object, so resources are loaded before Start sets any
    /// culture.
    /// </summary>
    private void Awake()
    {
      LanguageLoader.LoadRessource();      
    }

    public void StartApplication()
    {
      StartCoroutine(StartApplicationCoroutine());
    }

    /// <summary>
    /// The update check runs before any application controller exists. If this object's coroutines
    /// are stopped during the check, as InstanciateUpdateController does, the switch below is never
    /// reached.
    /// </summary>
    private IEnumerator StartApplicationCoroutine()
    {
      yield return StartCoroutine(this.InstanciateMenuBar());

      var updateHelper = UpdateHelperFactory.Create();
      yield return StartCoroutine(updateHelper.CheckUpdateCoroutine(Canvas.gameObject, true));

      // Any other target value creates no application controller.
      switch (this._targetApplication)
      {
        case NorveTixlication.RenvetecMediaCenter:
          this.InstanciateRenvetecMediaCenterController();
          break;
        case NorveTixlication.RenvetecExplorer:
          this.InstanciateRenvetecExplorerController();
          break;
      }
    }

    public Action OnEndSleepEvent { get; set; }

    /// <summary>
    /// CheckActivity runs before ShowSleepingScreen, so a sleep state change is acted on in the
    /// same frame.
    /// </summary>
    void Update()
    {
      if (!this._isReady) return;

      this.UpdateStandAloneInputPerSecond();

      this.StartCoroutinesInQueue();

      this.CheckActivity();

      UpdateLoadingFillValue();

      this.ShowSleepingScreen();

      UpdateAnimatedBackgroundVisibility();

      // The Options button opens the context menu when a visible button has focus or the current
      // view is a menu or synopsis. Otherwise it closes any open menu.
      if (Input.GetButtonUp("Options"))
      {

        if ((ActorButtonComponent.LastFocused != null && ActorButtonComponent.LastFocused.gameObject.activeSelf)
            || (ButtonComponent.LastFocused != null && ButtonComponent.LastFocused.gameObject.activeSelf)
            || NavigationController.Instance.IsCurrentViewMenuOrSyno())
        {
          ShowContextualPopup();
        }
        else
        {
          HideContextualPopup();
        }
      }
      // Closing the context menu consumes Cancel and skips the fullscreen tracking for this frame.
      if (Input.GetButtonDown("Cancel"))
      {
        if (this._popupContextual != null)
        {
          this.HideContextualPopup();
          return;
        }
      }


      // When the app returns to fullscreen, the resolution recorded on leaving it is restored.
      // That resolution is captured only once and never cleared, so every later return uses the
      // first captured value.
      if (UnityEngine.Screen.fullScreen && this._wasNotFullscreen)
      {
        if (this._currentResolution != null)
        {
          UnityEngine.Screen.SetResolution(this._currentResolution.Value.width, this._currentResolution.Value.height, true, this._currentResolution.Value.refreshRate);
          if (this.OnSwitchFullScreenMode != null)
          {
            this.OnSwitchFullScreenMode.Invoke();
          }
        }
        this._wasNotFullscreen = false;
      }
      else if (!UnityEngine.Screen.fullScreen && !this._wasNotFullscreen)
      {
        this._wasNotFullscreen = true;
        if (this._currentResolution == null)
        {
          this._currentResolution = UnityEngine.Screen.currentResolution;
        }
        if (this.OnSwitchFullScreenMode != null)
        {
          this.OnSwitchFullScreenMode.Invoke();
        }
      }
    }

    /// <summary>
    /// Show requests are applied on the next frame. Hide requests wait until 0.5 seconds after the
    /// latest request. Example: hide at t=10.0 and show at 10.2 means the show is applied; a hide
    /// at 10.3 waits until 10.8, and any newer request restarts the wait.
    /// </summary>
    private void UpdateAnimatedBackgroundVisibility()
    {
      if (this._lastAnimatedBackgroundRequest == null)
      {
        return;
      }

      // Debounce the visibility change :
      // if the background have been requested shown/hidden in the last 0.5 seconds let's skip this show/hide request
      // Indeed this animated background is very heavy and it is not friendly with this animation
      if (!this._showAnimatedBackground && Time.time - this._lastAnimatedBackgroundRequest < 0.5f)
      {
        return;
      }

      this._lastAnimatedBackgroundRequest = null;


      if (this._showAnimatedBackground)
      {
        StartCoroutine(this.ShowAnimatedBackground());
      }
      else if (this._animatedBackground != null && this._animatedBackground.State == ScreenSaverState.Showing)
      {
        this._animatedBackground.Kill();
      }
    }

    /// <summary>
    /// Activity means any key went down or the mouse position differs from NavigationController's
    /// stored MouseX/MouseY. Example with SleepTrigger 600: after more than 600 seconds without
    /// activity, an Awake state becomes FallingAsleep. In other states the timer just keeps
    /// growing.
    /// </summary>
    private void CheckActivity()
    {

      if (ForbidScreenSaver)
      {
        return;
      }

      if (Input.anyKeyDown || (NavigationController.Instance != null && ((Math.Abs(NavigationController.Instance.MouseX - Input.mousePosition.x) > 0) || (Math.Abs(NavigationController.Instance.MouseY - Input.mousePosition.y) > 0))))
      {
        this._inactivityTime = 0;
        // Waking is triggered only from Sleeping, not from the transitional states.
        if (this._sleepState == SleepState.Sleeping)
        {
          if (this.OnEndSleepEvent != null)
          {
            this.OnEndSleepEvent();
          }
          this._sleepState = SleepState.Awaking;
        }
      }
      else
      {
        if (this._inactivityTime > this.SleepTrigger && this._sleepState == SleepState.Awake)
        {
          this._sleepState = SleepState.FallingAsleep;
        }
        else
        {
          this._inactivityTime += Time.deltaTime;
        }
      }
    }

    /// <summary>
    /// Coroutines queued before _isReady is true wait until Update starts draining the queue.
    /// </summary>
    public void AddCoroutine(IEnumerator coroutine)
    {
      if (this._coroutineQueue == null) this._coroutineQueue = new Queue<IEnumerator>();
      this._coroutineQueue.Enqueue(coroutine);
    }

    /// <summary>
    /// Every queued item is started in the same frame, so queued coroutines run concurrently, not
    /// one after another.
    /// </summary>
    private void StartCoroutinesInQueue()
    {
      if (this._coroutineQueue != null && this._coroutineQueue.Count > 0)
      {
        while (this._coroutineQueue.Count > 0)
        {
          var coroutine = this._coroutineQueue.Dequeue();
          this.StartCoroutine(this.StartQueuedCoroutine(coroutine));
        }
      }
    }

    private IEnumerator StartQueuedCoroutine(IEnumerator coroutine)
    {
      yield return this.StartCoroutine(coroutine);
    }

    /// <summary>
    /// Each pause starts after the check completes, so the interval between checks is the check's
    /// duration plus 15 seconds.
    /// </summary>
    private IEnumerator CheckIfWeHaveInternet()
    {
      while (true)
      {
        yield return StartCoroutine(ZappitiBusiness.Instance.CheckForInternetConnection());

        _firstPing = true;

        //seconds between a check of InternetBusiness
        yield return new WaitForSeconds(15f);
      }
    }

    public void ShowContextualPopup()
    {
      // Any existing context menu is removed first, so only one can be open at a time. The
      // focused button it forgets is still the one the new menu is opened on.
      var lastFocused = ActorButtonComponent.LastFocused;
      HideContextualPopup();
      ActorButtonComponent.LastFocused = lastFocused;
      this.StartCoroutine(this.ShowContextualPopupCoroutine());
    }

    /// <summary>
    /// The menu's target is chosen in priority order: the synopsis button, then the showcase menu's
    /// selected model (or the menu itself if none is selected), then the selected actor button, and
    /// finally the last menu component.
    /// </summary>
    private IEnumerator ShowContextualPopupCoroutine()
    {
      ContextMenuComponent popupContextual = null;
      yield return this.StartCoroutine(
        Prefabs.Instance.InstanciateAssetBundleView<ContextMenuComponent>(
          "ContextualViews/TopBar/ContextMenu",
          this.Canvas.gameObject,
          (result) => popupContextual = result));

      if (popupContextual == null)
      {
        Debug.LogError("L'instanciation du ContextMenu a échouée.");
        yield break;
      }


      this._popupContextual = popupContextual.gameObject;

      if (NavigationController.Instance.IsCurrentViewSyno())
      {
        popupContextual.ButtonSource = NavigationController.Instance.CurrentActiveView.GetComponent<SynopsisComponent>().Button;
      }
      else if (NavigationController.Instance.IsCurrentViewShowcaseMenu())
      {
        object selectedComponent = NavigationController.Instance.CurrentActiveView.GetComponent<ShowcaseMenuComponent>().GetCurrentSelectedModel();
        popupContextual.ButtonSource = selectedComponent != null
          ? selectedComponent
          : NavigationController.Instance.CurrentActiveView.GetComponent<ShowcaseMenuComponent>();
      }
      else if (ActorButtonComponent.Selected != null)
      {
        popupContextual.ButtonSource = ActorButtonComponent.Selected.Button;
      }
      else
      {
        popupContextual.ButtonSource = ZappitiController.Instance.LastMenuComponent;
      }
    }

    /// <summary>
    /// LastFocused is cleared even when no menu is open.
    /// </summary>
    public void HideContextualPopup()
    {
      ActorButtonComponent.LastFocused = null;
      if (this._popupContextual != null)
      {
        GameObject.Destroy(this._popupContextual);
        this._popupContextual = null;
      }
    }

    /// <summary>
    /// The refresh runs only when the value actually changes.
    /// </summary>
    public void SetMouseEnabled(bool enable)
    {
      if (enable != this.IsMouseEnabled)
      {
        this.IsMouseEnabled = enable;
        RefreshMouseState();
      }
    }

    /// <summary>
    /// Requires a GraphicRaycaster on Canvas. The current application's raycaster and the cursor
    /// follow the same flag.
    /// </summary>
    public void RefreshMouseState()
    {
      if (CurrentApplication != null)
      {
        CurrentApplication.setCanvasRaycasterActive(this.IsMouseEnabled);
      }

      this.Canvas.GetComponent<GraphicRaycaster>().enabled = this.IsMouseEnabled;

      Cursor.visible = this.IsMouseEnabled;

      if (!this.IsMouseEnabled)
      {
        EventSystem.enabled = false; // Needed : StandaloneInputModule keep the last Event if not stop.
        EventSystem.enabled = true;
        return;
      }

      // When the mouse is enabled, keyboard selection is cleared so no button stays highlighted.
      UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Example with FastRates { 10, 20, 40 }: an arrow held for 0.5 seconds sets the rate to 10 and
    /// restarts the timer; 0.5 seconds later it sets 20; 0.5 seconds after that it sets 40, and the
    /// rate stays there without the timer restarting. Releasing all arrows goes back to 10.
    /// FastRates must not be empty.
    /// </summary>
    private void UpdateStandAloneInputPerSecond()
    {
      // Test Horizontal / Vertical Axis
      if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow))
      {
        if (_pressed == null)
        {
          this._pressed = Time.time;
          this._fastRateIndex = 0;
        }

        if (Time.time - this._pressed.Value > 0.5)
        {
          if (this.StandaloneInputModule != null)
          {
            this.StandaloneInputModule.inputActionsPerSecond = this.FastRates[this._fastRateIndex];
          }

          if (this._fastRateIndex < this.FastRates.Length - 1)
          {
            // Next iteration
            this._fastRateIndex++;
            this._pressed = Time.time;
          }

          this.IsFastRate = true;
        }
      }
      else
      {
        // reset to base input rate
        this.IsFastRate = false;
        this._pressed = null;
        this._fastRateIndex = 0;
        if (this.StandaloneInputModule != null)
        {
          // Base rate, equal to the default single FastRates step.
          this.StandaloneInputModule.inputActionsPerSecond = 10;
        }
      }
    }


    /// <summary>
    /// Replaces any current application with the media-center controller prefab. Business state and
    /// static button focus are reset first. Destroy takes effect at the end of the frame, so the
    /// old and new controllers both exist during this frame.
    /// </summary>
    public void InstanciateRenvetecMediaCenterController()
    {
      ZappitiBusiness.Reset();
      ButtonComponent.LastFocused = null;
      ButtonComponent.Selected = null;

      // Set Default Input Rate
      this.FastRates = new[] { 10 };

      if (CurrentApplication != null)
      {
        GameObject.Destroy(CurrentApplication.gameObject);
      }

      CurrentApplication = GUIHelper.Instanciate(Prefabs.Instance.ZappitiMediaCenterController, gameObject).GetComponent<ZappitiController>();
      // Exiting this controller quits the whole app.
      CurrentApplication.OnExit = Application.Quit;

      this.SetLoginBackgroundVisible(true);
      RefreshMouseState();
    }

    /// <summary>
    /// StopAllCoroutines stops every coroutine on this component before the update view loads,
    /// including the internet polling loop and any unfinished start-up flow.
    /// </summary>
    internal void InstanciateUpdateController(VersionInfo version, UpdateHelper updateHelper = null)
    {
      this.StopAllCoroutines();
      this.StartCoroutine(this.InstanciateUpdateControllerCoroutine(version, updateHelper));
    }

    private IEnumerator InstanciateUpdateControllerCoroutine(VersionInfo version, UpdateHelper updateHelper)
    {
      UpdaterViewComponent updaterViewComponent = null;
      yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<UpdaterViewComponent>(
        "ContextualViews/PopupWindows/UpdaterView",
        CanvasGrid.gameObject,
        (result) =>
        {
          updaterViewComponent = result;
        }));

      // If the view cannot be loaded, the current application stays, and the coroutines stopped
      // earlier are not restarted.
      if (updaterViewComponent == null)
      {
        yield break;
      }

      // Set Default Input Rate
      this.FastRates = new[] { 10 };

      if (CurrentApplication != null)
      {
        GameObject.Destroy(CurrentApplication.gameObject);
      }

      this.SetLoginBackgroundVisible(true);
      RefreshMouseState();


      updaterViewComponent.StartUpdateDownload(version, updateHelper);
    }

    /// <summary>
    /// Same replacement steps as the media-center controller, but with BadDeviceController, and
    /// without resetting business state or button focus.
    /// </summary>
    private void InstanciateBadDeviceController()
    {
      // Set Default Input Rate
      this.FastRates = new[] { 10 };

      if (CurrentApplication != null)
      {
        GameObject.Destroy(CurrentApplication.gameObject);
      }

      CurrentApplication = GUIHelper.Instanciate(Prefabs.Instance.BadDeviceController, gameObject).GetComponent<BadDeviceController>();
      CurrentApplication.OnExit = Application.Quit;

      this.SetLoginBackgroundVisible(true);
      RefreshMouseState();
    }

    public void InstanciateRenvetecExplorerController()
    {
    }

    /// <summary>
    /// Only records the wish and its time. UpdateAnimatedBackgroundVisibility applies it, with a
    /// debounce for hiding.
    /// </summary>
    public void SetLoginBackgroundVisible(bool value)
    {
      this._showAnimatedBackground = value;
      this._lastAnimatedBackgroundRequest = Time.time;
    }

    public void OnWarning(string message)
    {
      NotifierHelper.Show(message, NotificationType.Warning);
    }

    private IScreenSaverComponent _animatedBackground;


    /// <summary>
    /// Waits for a background that is still being killed to finish, then creates a new one only if
    /// none is currently showing. This prevents two animated backgrounds from stacking.
    /// </summary>
    private IEnumerator ShowAnimatedBackground()
    {
      if (this._animatedBackground != null && this._animatedBackground.State == ScreenSaverState.Killing)
      {
        yield return StartCoroutine(this._animatedBackground.WaitKillOver());
      }

      if (this._animatedBackground == null || this._animatedBackground.State != ScreenSaverState.Showing)
      {
        this._animatedBackground = GUIHelper.Instanciate(Prefabs.Instance.AnimatedBackground, this.SpriteBackgroundContainer).GetComponent<IScreenSaverComponent>();
      }
    }

    public bool PosterWallUsed { get; set; }

    /// <summary>
    /// Tradeshow variant of the sleep cycle. Waking needs _tradeshowPage to be set. The screen
    /// saver loads asynchronously, and NearlySleeping covers that wait: no second load starts, and
    /// CheckActivity does not wake because it wakes only from Sleeping.
    /// </summary>
    void ShowPromoSleepingScreen()
    {
      if (this._sleepState == SleepState.Awaking && this._tradeshowPage != null)
      {
        this._sleepState = SleepState.NearlyAwake;

        this._tradeshowPage.Kill();

        foreach (CanvasGroup canvasGroup in this._canvasToShowAfterSleep)
        {
          canvasGroup.alpha = 1;
        }
        this._tradeshowPage = null;

        this._sleepState = SleepState.Awake;
      }

      if (this._sleepState == SleepState.FallingAsleep && this._tradeshowPage == null)
      {
        // this is a flag to prevent the _sleep to be set in awaking mode.
        this._sleepState = SleepState.NearlySleeping;

        StartCoroutine(this.ShowPromoSleepingScreenCoroutine());
      }
    }

    private IEnumerator ShowPromoSleepingScreenCoroutine()
    {
      TradeshowScreenSaverComponent screenSaverComponent = null;
      yield return
        StartCoroutine(
          Prefabs.Instance.InstanciateAssetBundleView<TradeshowScreenSaverComponent>(
            "ContextualViews/ScreenSavers/TradeshowScreenSaver",
            this.gameObject,
            (result) =>
            {
              screenSaverComponent = result;
            }));

      // If loading fails, the state goes back to Awake while _inactivityTime is still above the
      // limit. On the next frame without input, CheckActivity sets FallingAsleep again, so loading
      // is retried.
      if (screenSaverComponent == null)
      {
        this._sleepState = SleepState.Awake;
        yield break;
      }

      this._tradeshowPage = screenSaverComponent;

      // Only fully opaque canvas groups are hidden and remembered. Partly transparent ones are
      // left as they are and are not touched when the app wakes.
      this._canvasToShowAfterSleep.Clear();
      // cache all canvas which are displayed and hide them
      foreach (Canvas canvas in CurrentApplication.GetComponentsInChildren<Canvas>())
      {
        var canvasGroup = canvas.GetComponent<CanvasGroup>();
        if (canvasGroup != null && canvasGroup.alpha >= 1)
        {
          this._canvasToShowAfterSleep.Add(canvasGroup);
          canvasGroup.alpha = 0;
        }
      }

      this._sleepState = SleepState.Sleeping;
    }

    /// <summary>
    /// Standard sleep cycle. The screen saver is created synchronously, so NearlySleeping lasts
    /// only within this call. Canvases are hidden only if an application controller exists.
    /// </summary>
    private void ShowSleepingScreen()
    {
      if (ZappitiBusiness.Instance.Configuration.UseTradeshowScreenSaver)
      {
        this.ShowPromoSleepingScreen();
        return;
      }

      if (this._sleepState == SleepState.Awaking && this._screenSaver != null)
      {
        this._sleepState = SleepState.NearlyAwake;

        this._screenSaver.Kill();
        this._screenSaver = null;

        foreach (CanvasGroup canvasGroup in this._canvasToShowAfterSleep)
        {
          canvasGroup.alpha = 1;
        }

        this._sleepState = SleepState.Awake;
      }


      if (this._sleepState == SleepState.FallingAsleep && this._screenSaver == null)
      {
        // this is a flag to prevent the _sleep to be set in awaking mode.
        this._sleepState = SleepState.NearlySleeping;

        this._screenSaver = GUIHelper.Instanciate(Prefabs.Instance.ScreenSaver, gameObject).GetComponent<ScreenSaverComponent>();

        this._canvasToShowAfterSleep.Clear();
        if (CurrentApplication != null)
        {
          // cache all canvas which are displayed and hide them
          foreach (Canvas canvas in CurrentApplication.GetComponentsInChildren<Canvas>())
          {
            var canvasGroup = canvas.GetComponent<CanvasGroup>();
            if (canvasGroup != null && canvasGroup.alpha >= 1)
            {
              this._canvasToShowAfterSleep.Add(canvasGroup);
              canvasGroup.alpha = 0;
            }
          }
        }

        this._sleepState = SleepState.Sleeping;
      }
    }

    /// <summary>
    /// False during the transitional states, such as FallingAsleep, NearlySleeping, Awaking and
    /// NearlyAwake.
    /// </summary>
    public bool IsSleeping
    {
      get { return this._sleepState == SleepState.Sleeping; }
    }

    /// <summary>
    /// Entering fullscreen uses the desktop's current resolution. Update detects the mode change
    /// afterwards and raises OnSwitchFullScreenMode.
    /// </summary>
    public void SwitchFullScreenMode()
    {
      if (!UnityEngine.Screen.fullScreen)
      {
        UnityEngine.Screen.SetResolution(UnityEngine.Screen.currentResolution.width, UnityEngine.Screen.currentResolution.height, true, UnityEngine.Screen.currentResolution.refreshRate);
      }
      else
      {
        UnityEngine.Screen.fullScreen = false;
      }
    }

    private void ClearDownloadCache()
    {
      StartCoroutine(ZappitiBusiness.Instance.ClearDownloadCacheCoroutine());
    }

    /// <summary>
    /// Needed if some background process needs to be launched with the app in background (ex : Musixmatch process)
    /// </summary>
    /// <param name="enable">Set to true to force app to run in background</param>
    public void SetRunInBackgroundActive(bool enable)
    {
      Application.runInBackground = enable;
    }

    private bool _isUnloadingResources;

    /// <summary>
    /// A call made while an unload is running is dropped, not queued.
    /// </summary>
    public void UnloadUnusedAssets()
    {
      if (!this._isUnloadingResources)
      {
        StartCoroutine(this.UnloadUnusedAssetsCoroutine());
      }
    }

    private IEnumerator UnloadUnusedAssetsCoroutine()
    {
      this._isUnloadingResources = true;

      // Resources.UnloadUnusedAssets returns an AsyncOperation, so yielding it waits until the
      // unload finishes before the flag is cleared.
      yield return Resources.UnloadUnusedAssets();

      this._isUnloadingResources = false;
    }
  }
}
