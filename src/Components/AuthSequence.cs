/*
 * Runs the startup connection sequence. Once the connect view is loaded and hidden and internet
 * access is checked, Connect picks a connection type: either it opens the manual connect view, or
 * it builds an ordered list of auth steps that StartSequence runs one coroutine at a time. The
 * steps share an AuthSequenceContext, and each must clear CurrentConnectError for the next one to
 * run. The first error goes through CheckError, which leads to a retry, manual setup, an error
 * popup or destruction of this object, depending on the behaviour mode. While steps run, a status
 * slider eases toward the number of messages shown, and random tip images slide in and can be
 * swapped on request. IsLoggedIn on the shared business instance is set false when a run starts
 * and true only after every step succeeds, and EndSequenceWhenReady waits on it before fading out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Auth;
using Assets.Scripts.Business.Auth.Steps;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components.Auth;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Popups;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class AuthSequence : MonoBehaviour
    {
        #region EDITOR FIELDS

        public GameObject BadDevicePrefab;
        [SerializeField]
        private Text _statusText;
        [SerializeField]
        private Slider _statusSlider;
        [SerializeField]
        private CanvasGroup _canvasGroup;

        [SerializeField]
        private Image _tipImage;

        [SerializeField]
        private GameObject _canChangeTipText;
        [SerializeField]
        private ViewComponent _viewComponent;

        #endregion

        #region AUTO CONNECT PROPERTIES

        /// <summary>
        /// Read from the same GameObject in Start; only the FadeOut trigger is ever set on it, in
        /// EndSequenceWhenReady.
        /// </summary>
        private Animator _animator;

        // Index counter des étapes d'authentification
        // Doit correspondre au Nb d'étapes réelles passées
        // Utilisé pour la progression de la liste
        private int _authSequenceProgress;

        #endregion

        #region SPLASH PROPERTIES

        /// <summary>
        /// Gate for AskForNextTip. It is raised one real-time second after a tip starts sliding in,
        /// and lowered while a tip leaves or the view is reset, so requests made during a swap are
        /// ignored.
        /// </summary>
        private bool _canChangeTip;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Manual connect view, created by PrepareConnectComponent and kept inactive until
        /// ManualConnect or ShowConnectPopup shows it; Hide and the view switches dereference it
        /// directly.
        /// </summary>
        public ConnectComponent ConnectComponent { get; set; }

        /// <summary>
        /// Assigned on the first line of Start, so it stays null until this component has started.
        /// </summary>
        public static AuthSequence Instance { get; private set; }

        #endregion

        #region METHODS

        #region UNITY

        /// <summary>
        /// Order matters here: the connect view must exist before Hide deactivates it, and the
        /// internet check must finish before IsInternetActive is read. Connect may still replace
        /// the Auto or OfflineWithServer choice made here.
        /// </summary>
        private IEnumerator Start()
        {
            Instance = this;
            _animator = GetComponent<Animator>();

            PrepareCancelButton();
            // Waits for the asynchronous asset bundle load so that ConnectComponent is assigned
            // before Hide uses it.
            yield return StartCoroutine(PrepareConnectComponent());
            Hide();

            yield return ZappitiBusiness.Instance.CheckForInternetConnection();
            Connect(ZappitiBusiness.Instance.IsInternetActive ? ConnectionType.Auto : ConnectionType.OfflineWithServer);
        }

        #endregion

        #region PREPARATION

        /// <summary>
        /// Loads the connect view from an asset bundle under the current application canvas; the
        /// callback hands back the instance. A null result ends the coroutine without assigning
        /// ConnectComponent.
        /// </summary>
        private IEnumerator PrepareConnectComponent()
        {
            ConnectComponent connectComponent = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<ConnectComponent>("ContextualViews/Auth/ConnectView", RootController.Instance.CurrentApplication.Canvas, result =>
            {
                connectComponent = result;
            }));

            if (connectComponent == null) yield break;
            ConnectComponent = connectComponent;
            ConnectComponent.Parent = this;
            ConnectComponent.gameObject.SetActive(false);
        }

        /// <summary>
        /// Replaces any OnCancel event already on the ViewComponent with a fresh one, so OnCancel
        /// here is its only listener. It also overwrites the serialized _viewComponent reference
        /// with the component found on this GameObject.
        /// </summary>
        private void PrepareCancelButton()
        {
            _viewComponent = gameObject.GetComponent<ViewComponent>();
            _viewComponent.OnCancel = new UnityEvent();
            _viewComponent.OnCancel.AddListener(OnCancel);
        }

        #endregion

        #region HIDE

        /// <summary>
        /// Hides the panel through the canvas group alpha instead of deactivating the GameObject,
        /// so Update and coroutines on this component keep running.
        /// </summary>
        public void Hide()
        {
            _tipImage.enabled = false;
            _canChangeTip = false;
            _canChangeTipText.SetActive(false);
            _canvasGroup.alpha = 0;
            ConnectComponent.gameObject.SetActive(false);
        }

        #endregion

        #region SHOW VIEWS

        /// <summary>
        /// Resets tip and progress state for a new run: the counter and slider go back to zero, so
        /// a retry starts from an empty bar. The connect view is hidden while the status panel is
        /// shown and takes focus.
        /// </summary>
        private void ShowAutoConnectView()
        {
            _tipImage.enabled = false;
            _canChangeTip = false;
            _canChangeTipText.SetActive(false);

            _authSequenceProgress = 0;
            _statusSlider.value = 0;
            _statusText.text = "";

            ConnectComponent.gameObject.SetActive(false);
            _canvasGroup.alpha = 1;
            _viewComponent.FocusIn();
        }

        /// <summary>
        /// Hides only the status panel, by alpha; tip and progress state are left as they were.
        /// </summary>
        private void ShowManualConnectView()
        {
            ConnectComponent.gameObject.SetActive(true);
            _canvasGroup.alpha = 0;
        }

        #endregion

        #region CONNECT TYPE

        /// <summary>
        /// Full online sequence of 23 steps, run in list order. Each call builds fresh step
        /// instances for the run.
        /// </summary>
        private List<IAuthStep> AutoConnect()
        {
            List<IAuthStep> authStepsList = new List<IAuthStep>();
            authStepsList.Add(new CheckConfigurationAuthStep());
            authStepsList.Add(new CheckAliveServerAuthStep());
            authStepsList.Add(new UpdateVersionAuthStep());
            authStepsList.Add(new CheckTokenAuthStep());
            authStepsList.Add(new MireVideoClearCacheAuthStep());
            authStepsList.Add(new GarveraClearCacheAuthStep());
            authStepsList.Add(new InitDatabaseAuthStep());
            authStepsList.Add(new CheckAndMigrateDatabaseAuthStep());
            authStepsList.Add(new GetSettingsAuthStep());
            authStepsList.Add(new GetCountMediaScasErrorAuthStep());
            authStepsList.Add(new PrepareSoundtracksAuthStep());
            authStepsList.Add(new CheckParentalControlAuthStep());
            authStepsList.Add(new InitFirstMenuAuthStep());
            authStepsList.Add(new ClientMigrationAuthStep());
            authStepsList.Add(new LoadingMainMenuAuthStep());
            authStepsList.Add(new DemoTipsAuthStep());
            authStepsList.Add(new FolderTipsAuthStep());
            authStepsList.Add(new InstantiateTopBarAuthStep());
            authStepsList.Add(new LaunchApplicationStateWatcherAuthStep());
            authStepsList.Add(new ShowFolderSettingsAuthStep());
            authStepsList.Add(new ShowTasksAuthStep());
            authStepsList.Add(new AskRenameIfRenvetecNas());
            authStepsList.Add(new PrepareAutoScanAuthStep());
            return authStepsList;
        }

        /// <summary>
        /// Used when the configuration is flagged offline: 14 steps that add
        /// PrepareOfflineConnectionInfoAuthStep and drop, among others, the server, version, token,
        /// cache, database and folder steps of AutoConnect.
        /// </summary>
        private List<IAuthStep> OfflineConnect()
        {
            List<IAuthStep> authStepsList = new List<IAuthStep>();
            authStepsList.Add(new CheckConfigurationAuthStep());
            authStepsList.Add(new PrepareOfflineConnectionInfoAuthStep());
            authStepsList.Add(new GetSettingsAuthStep());
            authStepsList.Add(new GetCountMediaScasErrorAuthStep());
            authStepsList.Add(new PrepareSoundtracksAuthStep());
            authStepsList.Add(new CheckParentalControlAuthStep());
            authStepsList.Add(new InitFirstMenuAuthStep());
            authStepsList.Add(new ClientMigrationAuthStep());
            authStepsList.Add(new LoadingMainMenuAuthStep());
            authStepsList.Add(new DemoTipsAuthStep());
            authStepsList.Add(new InstantiateTopBarAuthStep());
            authStepsList.Add(new LaunchApplicationStateWatcherAuthStep());
            authStepsList.Add(new ShowTasksAuthStep());
            authStepsList.Add(new PrepareAutoScanAuthStep());
            return authStepsList;
        }
        
        /// <summary>
        /// Chosen by Start when no internet is detected: 11 steps, without the media error count or
        /// auto scan preparation that OfflineConnect still runs.
        /// </summary>
        private List<IAuthStep> OfflineWithServer()
        {
            List<IAuthStep> authStepsList = new List<IAuthStep>();
            authStepsList.Add(new CheckConfigurationAuthStep());
            authStepsList.Add(new GetSettingsAuthStep());
            authStepsList.Add(new PrepareSoundtracksAuthStep());
            authStepsList.Add(new CheckParentalControlAuthStep());
            authStepsList.Add(new InitFirstMenuAuthStep());
            authStepsList.Add(new ClientMigrationAuthStep());
            authStepsList.Add(new LoadingMainMenuAuthStep());
            authStepsList.Add(new DemoTipsAuthStep());
            authStepsList.Add(new InstantiateTopBarAuthStep());
            authStepsList.Add(new LaunchApplicationStateWatcherAuthStep());
            authStepsList.Add(new ShowTasksAuthStep());
            return authStepsList;
        }

        /// <summary>
        /// Clears ForceSelectServer and saves before showing the form, so a later Connect is sent
        /// to manual mode only if the configuration is still incomplete.
        /// </summary>
        private void ManualConnect()
        {
            ZappitiBusiness.Instance.Configuration.ForceSelectServer = false;
            ZappitiBusiness.Instance.SaveConfiguration();
            ShowManualConnectView();
            ConnectComponent.InitCoroutine();
        }
        
        #endregion

        #region NEW GO TO CONNECT SEQUENCE PROCESS

        /// <summary>
        /// Overrides the requested type in a fixed order: an incomplete configuration or a forced
        /// server choice turns it into Manual, then an offline configuration turns it into Offline,
        /// so the offline flag wins. Example: Auto requested with ForceSelectServer and IsOffline
        /// both true runs OfflineConnect, not the manual view.
        /// </summary>
        public void Connect(ConnectionType connectionType)
        {
            if (!ZappitiBusiness.Instance.IsConfigurationCompleted() || ZappitiBusiness.Instance.Configuration.ForceSelectServer)
            {
                connectionType = ConnectionType.Manual;
            }
            if (ZappitiBusiness.Instance.Configuration.IsOffline)
            {
                connectionType = ConnectionType.Offline;
            }
            
            // The switch covers all four enum values; Manual returns before any sequence or tip is
            // started.
            List<IAuthStep> crtStepsList = new List<IAuthStep>();
            
            switch (connectionType)
            {
                case ConnectionType.Auto:
                    crtStepsList = AutoConnect();
                    break;
                case ConnectionType.OfflineWithServer:
                    crtStepsList = OfflineWithServer();
                    break;
                case ConnectionType.Offline:
                    crtStepsList = OfflineConnect();
                    break;
                case ConnectionType.Manual:
                    ManualConnect();
                    return;
            }
            
            // The sequence runs as a coroutine and the tip loads alongside it, so Connect returns
            // before any step has run.
            StartCoroutine(StartSequence(crtStepsList));
            LoadTip();
        }

        #endregion

        #region TIPS
        
        private void LoadTip()
        {
            StartCoroutine(LoadTipCoroutine());
        }

        /// <summary>
        /// Gets a random splash image hash for the current language; a null or empty hash leaves
        /// the tip hidden. Otherwise the sprite is fetched and slides in from the callback once it
        /// arrives.
        /// </summary>
        private IEnumerator LoadTipCoroutine()
        {
            _tipImage.enabled = false;
            string hash = null;
            yield return SplashScreenManager.GetRandomUrl(LanguageDictionary.Current.Culture, result =>
            {
                hash = result;
            });
            if (string.IsNullOrEmpty(hash))
            {
                yield break;
            }
            
            yield return ZappitiBusiness.Instance.GetSprite(hash, PictureTypeEnum.Splash, 1622, 783, true, result =>
            {
                _tipImage.sprite = result;
                _tipImage.preserveAspect = true;
                ShowTipAnimation();
            });
        }

        /// <summary>
        /// Slides the current tip off to the right over half a second, then hides it and loads a
        /// new one. Unlike ShowTipAnimation, the Anim is added to this GameObject, not to the tip
        /// image.
        /// </summary>
        private void CloseTipAndLoadNewTip()
        {
            _canChangeTip = false;
            _canChangeTipText.SetActive(false);
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;
            // Example: EaseInOut maps progress 0.5 to 0.5, so halfway through the slide the tip
            // sits at x = 1000, and the motion slows near both ends.
            anim.OnProgress += p => _tipImage.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(Vector2.zero, new Vector2(2000, 0), AnimationCurve.EaseInOut(0f, 0f, 1f, 1f).Evaluate(p));
            anim.OnFinish += () =>
            {
                _tipImage.enabled = false;
                LoadTip();
            };
        }

        /// <summary>
        /// Slides the tip in from x = -2000 to the centre, then sets it to exactly zero at the end,
        /// so it finishes centred whatever the last progress value was. The one-second swap delay
        /// starts together with the half-second slide, not after it.
        /// </summary>
        private void ShowTipAnimation()
        {
            _tipImage.enabled = true;
            Anim anim = _tipImage.gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;
            anim.OnProgress += p => _tipImage.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(new Vector2(-2000, 0), Vector2.zero, AnimationCurve.EaseInOut(0f, 0f, 1f, 1f).Evaluate(p));
            anim.OnFinish += () =>
            {
                _tipImage.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            };
            StartCoroutine(EnableNextTipAfterSomeTime());
        }

        /// <summary>
        /// Uses real time, so a paused or scaled time scale does not hold back the swap prompt.
        /// </summary>
        private IEnumerator EnableNextTipAfterSomeTime()
        {
            yield return new WaitForSecondsRealtime(1);
            _canChangeTipText.SetActive(true);
            _canChangeTip = true;
        }

        #endregion

        #region START SEQUENCE

        /// <summary>
        /// Runs the steps strictly one after another on one shared context. The counter advances as
        /// each step with a message begins, so the bar reaches its maximum when the last such step
        /// starts, not when it ends.
        /// </summary>
        private IEnumerator StartSequence(List<IAuthStep> stepsList)
        {
            ZappitiBusiness.Instance.IsLoggedIn = false;
            ShowAutoConnectView();
            
            AuthSequenceContext context = new AuthSequenceContext();
            context.Configuration = ZappitiBusiness.Instance.Configuration;

            _statusSlider.maxValue = stepsList.Count(k => k.GetMessage(context) != null);
            
            foreach (var authStep in stepsList)
            {
                if (!string.IsNullOrEmpty(authStep.GetMessage(context)))
                {
                    _statusText.text = authStep.GetMessage(context);
                    _authSequenceProgress++;
                }
                
                // Each step starts out as Failed and must set None to succeed; a step that never
                // touches the error stops the sequence as a failure.
                context.CurrentConnectError = ConnectErrorEnum.Failed;

                yield return StartCoroutine(authStep.DoWork(context));

                // On the first error the remaining steps are skipped and IsLoggedIn stays false;
                // CheckError may then start a new run through Connect.
                if (context.CurrentConnectError != ConnectErrorEnum.None)
                {
                    CheckError(context.CurrentConnectError);
                    yield break;
                }
            }

            // Reached only when every step left the error at None; this releases
            // EndSequenceWhenReady.
            ZappitiBusiness.Instance.IsLoggedIn = true;
        }
        
        #endregion

        #region END AUTO CONNECT SEQUENCE

        /// <summary>
        /// A public coroutine for other code to start. It checks IsLoggedIn each frame, so it may
        /// be started before the sequence finishes; it then fires FadeOut and destroys the whole
        /// object after two real-time seconds.
        /// </summary>
        public IEnumerator EndSequenceWhenReady()
        {
            yield return new WaitUntil(() => ZappitiBusiness.Instance.IsLoggedIn);
            _animator.SetTrigger("FadeOut");
            yield return new WaitForSecondsRealtime(2);
            Destroy(gameObject);
        }

        #endregion

        #region BUTTON LISTENERS

        /// <summary>
        /// Acts only in Standard and Administrator modes; other modes ignore the cancel.
        /// StopAllCoroutines stops the running sequence, its current step and any tip loading,
        /// since all of them were started on this component.
        /// </summary>
        private void OnCancel()
        {
            RenvetecBehaviourModeEnum currentBehaviourModeEnum = ZappitiBusiness.Instance.CurrentBehaviour;
            if (currentBehaviourModeEnum == RenvetecBehaviourModeEnum.Standard ||
                currentBehaviourModeEnum == RenvetecBehaviourModeEnum.Administrator)
            {   
                StopAllCoroutines();
                ConnectComponent.Reinit();
                ManualConnect();
            }
        }

        /// <summary>
        /// Does nothing until the swap delay has passed; CloseTipAndLoadNewTip lowers the flag at
        /// once, so repeated requests during the animation are dropped.
        /// </summary>
        public void AskForNextTip()
        {
            if (_canChangeTip)
            {
                CloseTipAndLoadNewTip();
            }
        }

        #endregion

        #region ON UPDATE, ON ACTION & ON ENABLE

        /// <summary>
        /// Eases the slider toward the counter each frame. At 60 fps, 8 times deltaTime is about
        /// 0.13, so roughly 13% of the remaining gap closes per frame and the bar glides instead of
        /// jumping a whole step.
        /// </summary>
        private void Update()
        {
            _statusSlider.value = Mathf.Lerp(_statusSlider.value, _authSequenceProgress, Time.deltaTime * 8);
        }

        #endregion

        #region CHOSE CONNECT ERROR
        
        /// <summary>
        /// Maps a step's error to the next action. Configuration and manual-connect errors open
        /// manual setup only in Standard or Administrator mode; ReadOnly and Integrator get the
        /// popup instead, with GoToManualConnect shown as Failed. HasToStopSequence destroys this
        /// object, and any other error shows the popup with its own message.
        /// </summary>
        public void CheckError(ConnectErrorEnum errorHandler)
        {
            RenvetecBehaviourModeEnum currentBehaviourModeEnum = ZappitiBusiness.Instance.CurrentBehaviour;
            switch (errorHandler)
            {
                case ConnectErrorEnum.ConfigurationIncomplete:
                    switch (currentBehaviourModeEnum)
                    {
                        case RenvetecBehaviourModeEnum.Standard:
                        case RenvetecBehaviourModeEnum.Administrator:
                            Connect(ConnectionType.Manual);
                            break;
                        case RenvetecBehaviourModeEnum.ReadOnly:
                        case RenvetecBehaviourModeEnum.Integrator:
                            ShowFlexibleErrorScreen(errorHandler, currentBehaviourModeEnum);
                            break;
                    }
                    break;
                
                case ConnectErrorEnum.GoToAutoConnect:
                    // Connect applies its overrides again, so this can still end in Offline or
                    // Manual.
                    Connect(ConnectionType.Auto);
                    break;
                
                case ConnectErrorEnum.GoToManualConnect:
                    switch (currentBehaviourModeEnum)
                    {
                        case RenvetecBehaviourModeEnum.Standard:
                        case RenvetecBehaviourModeEnum.Administrator:
                            Connect(ConnectionType.Manual);
                            break;
                        case RenvetecBehaviourModeEnum.ReadOnly:
                        case RenvetecBehaviourModeEnum.Integrator:
                            ShowFlexibleErrorScreen(ConnectErrorEnum.Failed, currentBehaviourModeEnum);
                            break;
                    }
                    break;
                
                case ConnectErrorEnum.HasToStopSequence:
                    Destroy(gameObject);
                    break;
                default:
                    ShowFlexibleErrorScreen(errorHandler, currentBehaviourModeEnum);
                    break;
            }
        }

        #region POPUP

        /// <summary>
        /// Builds the popup answers for the mode: Retry reruns Connect with Auto and is selected by
        /// default, and Cancel opens manual setup.
        /// </summary>
        private void ShowFlexibleErrorScreen(ConnectErrorEnum errorHandler, RenvetecBehaviourModeEnum mode)
        {
            SimpleFlexibleAnswerModel[] possibleActions = null;
            // ReadOnly and Integrator get only Retry: as in CheckError, the restricted modes reach
            // manual setup only through the key code below.
            switch (mode)
            {
                case RenvetecBehaviourModeEnum.Standard:
                case RenvetecBehaviourModeEnum.Administrator:
                    possibleActions = new[]
                    {
                        new SimpleFlexibleAnswerModel()
                        {
                            AnswerValue = "Button.Retry",
                            DefaultSelected = true,
                            OnSelected = () => Connect(ConnectionType.Auto)
                        },
                        new SimpleFlexibleAnswerModel()
                        {
                            AnswerValue = "Button.Cancel",
                            OnSelected = ManualConnect
                        }
                    };
                    break;
                case RenvetecBehaviourModeEnum.ReadOnly:
                case RenvetecBehaviourModeEnum.Integrator:
                    possibleActions = new[]
                    {
                        new SimpleFlexibleAnswerModel()
                        {
                            AnswerValue = "Button.Retry",
                            DefaultSelected = true,
                            OnSelected = () => Connect(ConnectionType.Auto)
                        }
                    };
                    break;
            }

            StartCoroutine(ShowErrorCoroutine(possibleActions, errorHandler));
        }
        
        /// <summary>
        /// Loads the popup from an asset bundle and stops quietly if none comes back. The message
        /// key is built from the enum name, so Failed reads Connect.FailedMsg; with
        /// additionalMessage, the translated text is used as a format string and the extra text
        /// fills its placeholder.
        /// </summary>
        private IEnumerator ShowErrorCoroutine(SimpleFlexibleAnswerModel[] possibleActions, ConnectErrorEnum errorHandler, string additionalMessage = null)
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;

            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", RootController.Instance.CurrentApplication.Canvas, result =>
            {
                confirmPop = result;
            }));

            if (confirmPop == null) yield break;

            // specific error message
            if (additionalMessage == null)
            {
                confirmPop.Init(possibleActions, "Connect.AutoConnectError", string.Format("Connect.{0}Msg", errorHandler));
            }
            else
            {
                confirmPop.Init(possibleActions, "Connect.AutoConnectError", string.Format(LocalizationComponent.TranslateText(string.Format("Connect.{0}Msg", errorHandler)), additionalMessage));
            }

            // The helper lives on the popup itself, so it goes away with it. Entering the standard
            // code switches to Standard mode, closes the popup and opens manual setup, which is
            // the route noted above for the restricted modes.
            var kcee = confirmPop.gameObject.AddComponent<KceeHelper>();
            kcee.keycodes = KceeHelper.GetStandardCode();
            kcee.onKc = new UnityEvent();
            kcee.onKc.AddListener(() =>
            {
                ZappitiBusiness.Instance.ChangeCurrentMode(RenvetecBehaviourModeEnum.Standard);
                confirmPop.DestroyThis();
                ManualConnect();
            });
        }
        
        #endregion

        #endregion

        #endregion
        
        #region OTHER FUNCTIONS
        
        /// <summary>
        /// Shows the connect view without changing the status panel's alpha.
        /// </summary>
        private void ShowConnectPopup()
        {
            ConnectComponent.gameObject.SetActive(true);
        }

        /// <summary>
        /// Requested by callers but possibly replaced inside Connect; Manual opens the connect form
        /// instead of running steps.
        /// </summary>
        public enum ConnectionType
        {
            Auto,
            Offline,
            OfflineWithServer,
            Manual
        }

        #endregion
    }
}
