/*
 * Runs a horizontal carousel menu. A fixed pool of world-space button wrappers sits along a curve
 * loaded at startup, and each wrapper is handed to another item when it scrolls off one end. Each
 * frame, Update moves every wrapper by one abscissa step. That step comes from key holds, mouse or
 * touch drags, leftover momentum or snapping, and the wrapper nearest the curve's centre (abscissa
 * 0.5) becomes the zoomed selection. Posters and backgrounds load through capped queues drained
 * from Update, and a selection that stays still for half a second gets its own background.
 * InitMenu, run from Start or a reload, builds the settings, curve and pool that all the per-frame
 * code reads.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Backstage;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.Animation;
using Assets.Scripts.Models;
using Assets.Scripts.Prototype;
using UnityEngine;
using UnityEngine.EventSystems;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

#endregion

namespace Assets.Scripts.Components.Menu
{
    /// <summary>
    /// Three index spaces meet here. The item index into CurrentOrdering is kept in each wrapper's
    /// Index. The slot index into _instanciatedObjects is the same position in ActorButtons and
    /// ModelButtons. The curve abscissa places 0.5 at the selected centre.
    /// </summary>
    public class PerspectiveMenuComponent : MenuComponent
    {
        #region Public

        /// <summary>
        /// Instantiated once per pool slot under _container; the instance must carry a
        /// CanvasWrapperComponent.
        /// </summary>
        public GameObject WorldCanvasWrapperPrefab;
        /// <summary>
        /// Replaced on every InitMenu by the curve prefab named in the menu settings. It converts
        /// between local X and abscissa and supplies the depth used as each wrapper's z.
        /// </summary>
        public CurveAnimation AnimationCurve;
        /// <summary>
        /// Pool size. Items past this count are reached only by recycling wrappers, and the value
        /// also sets the entry-to-exit span as this count times _abscissSpacing.
        /// </summary>
        public int NumberOfInstanciatedButtons = 12;
        /// <summary>
        /// Rebuilt in ShowElements in the same order as _instanciatedObjects, so
        /// UpdateButtonIdentity can use a slot index to reach the matching model and actor.
        /// </summary>
        public List<ModelButtonComponent> ModelButtons = new List<ModelButtonComponent>(); 
        public List<ActorButtonComponent> ActorButtons = new List<ActorButtonComponent>(); 
        #endregion

        #region Private

        /// <summary>
        /// The wrapper pool, one per slot. Its length is the smaller of NumberOfInstanciatedButtons
        /// and the item count.
        /// </summary>
        private CanvasWrapperComponent[] _instanciatedObjects;
        private StageComponent _stage;
        public float Attenuation;
        /// <summary>
        /// Raised by the CurrentlySelected setter before the backing field changes.
        /// </summary>
        public Action<ActorButtonComponent> OnCurrentlySelectedChanged;
        private ActorButtonComponent _currentlySelected;
        /// <summary>
        /// The setter calls the handler only when the value differs. Because the field is written
        /// afterwards, the handler still reads the previous selection through this property.
        /// </summary>
        public ActorButtonComponent CurrentlySelected
        {
            get { return _currentlySelected; }
            set
            {
                if (value != _currentlySelected && OnCurrentlySelectedChanged != null)
                    OnCurrentlySelectedChanged(value);
                _currentlySelected = value;
            }
        } 
        /// <summary>
        /// Slot index into _instanciatedObjects, not an item index into CurrentOrdering.
        /// </summary>
        private int _currentlySelectedIndex;
        /// <summary>
        /// Abscissa distance between neighbouring items. ShowElements measures it on the curve
        /// between X = 0 and X = XSpacingBetweenElements.
        /// </summary>
        private float _abscissSpacing;

        private bool _moving;
        /// <summary>
        /// True means a positive abscissa step, which brings lower item indices to the centre. The
        /// left key, scrolling up and ManualDecrement all set it.
        /// </summary>
        private bool _forward;
        /// <summary>
        /// Abscissa per second for key movement and snapping. EndDrag sets it to 0.05, which
        /// ApplyMomentum uses as its stop threshold.
        /// </summary>
        private float _speed;
        public float Speed;
        private bool _snaping;
        /// <summary>
        /// Abscissa displacement applied to every wrapper in the current frame.
        /// </summary>
        private float _step;
        /// <summary>
        /// Horizontal distance between the curve's centre X and the selected wrapper; zero means it
        /// is exactly centred.
        /// </summary>
        private float _deltaSelect;
        private float _closest;
        private float _nextPos;
        /// <summary>
        /// Abscissa bounds of the pool. A wrapper pushed past one of them wraps to the other end
        /// and takes a new item.
        /// </summary>
        private float _entryPoint;
        private float _exitPoint;
        public bool UseGroupBackdropOnly;

        private ActorButtonComponent _buttonToProcess;
        private CanvasWrapperComponent _canvasWrapper;

        private float _currentAbscissPos;
        private Sprite _updateIdentitySpriteFromBuffer;
        /// <summary>
        /// Poster loads run first in, first out, at most four at a time.
        /// </summary>
        private Queue<IEnumerator> _currentDownloadsAsked;
        /// <summary>
        /// Background requests form a stack, so the most recent selection loads first, at most two
        /// at a time.
        /// </summary>
        private Stack<Button> _currentFanartsAsked;
        private int _runningDownRequest;
        private int _runningFanartRequest;

        /// <summary>
        /// Seconds the selection has stayed still since its background last differed; UpdateFanart
        /// queues a background after 0.5.
        /// </summary>
        private float _staticTime;
        private int _unloadCount;

        /// <summary>
        /// Key of the background last requested. It is set before the sprite arrives, so a repeat
        /// request is not queued.
        /// </summary>
        private string _currentBackground = null;
        private bool _applyShadeOnGradient;

        private Guid _currentLoadingId;
        private SynopsisSettings _synoSettings;

        /// <summary>
        /// True when the selection moved by single steps (key tap, scroll, Goto) rather than by
        /// free scrolling or dragging.
        /// </summary>
        private bool _manual;

        /// <summary>
        /// Signed hold timer: it grows while right is held and falls below zero while left is held.
        /// </summary>
        private float _stillTime;

        /// <summary>
        /// Counts sprite changes. Posters add one and backgrounds add four, and RunDownloadRequests
        /// unloads unused assets once the count passes four.
        /// </summary>
        private int _nbChangesSinceLastResourceUnload;
        // Controler interactions
        private GestureRecognizer _gestureRecognizer;
        private bool _isDragging;
        /// <summary>
        /// Wrapper under the pointer when the press began; a drag can start only while it is set.
        /// </summary>
        private CanvasWrapperComponent _currTarget;
        /// <summary>
        /// Time of the last press, used for the 0.3 second tap and drag thresholds.
        /// </summary>
        private float _lastPress;
        private Vector3 _lastPos;
        /// <summary>
        /// Finger being tracked by DetectTouchs; -1 means none.
        /// </summary>
        private int _lastFinger;
        private Vector2 _currPointer;
        /// <summary>
        /// Per-frame abscissa step left over after a drag; it decays in ApplyMomentum.
        /// </summary>
        private float _momentum;
        private Vector2 _startPointer;
        #endregion

        #region Unity
        // Use this for initialization
        void Start()
        {
            // Both the subscription and the call reach UpdateCameraPosition, whose body is empty,
            // so neither moves the camera.
            RootController.Instance.OnRefreshOverscan += UpdateCameraPosition;
            UpdateCameraPosition();
            // Added here, not in InitMenu, which a reload runs again.
            View.OnPlay.AddListener(OnPlayPressedControl);
            // InitMenu is a coroutine because it waits on the button and stage setup.
            StartCoroutine(InitMenu());
        }

        private void UpdateCameraPosition()
        {
        }

        private void ResetCameraPosition()
        {
        }
        #endregion

        #region Base
        protected override IEnumerator InitMenu()
        {
            // Set back to true by OnFadeInCompleted or at the end of ReInstanciateButtons.
            IsReady = false;
            // New containers drop any poster or background requests left from a previous build.
            _currentDownloadsAsked = new Queue<IEnumerator>();
            _currentFanartsAsked = new Stack<Button>();

            SetContextualInfo();
            GetMenuSettings();
            // Started without waiting, so the background loads alongside the button build.
            StartCoroutine(ApplyBackgroundCoroutine());
            // With no buttons, the menu clears the active stages, shows the empty marker and stops
            // before any curve or pool is built.
            if (Menu.Buttons == null)
            {
                ZappitiController.Instance.StageDirector.SetCurrentActiveStages(null);
                IsEmpty.SetActive(true);
                yield break;
            }

            // The previous curve is destroyed so a reload does not leave two curves under this
            // object.
            if (AnimationCurve != null)
            {
                Destroy(AnimationCurve.gameObject);
            }

            // Loads from the Resources path CurvePrefabs/<name>. GetMenuSettings falls back to
            // BumpCurve when the perspective settings are missing.
            var animCurve = GUIHelper.Instanciate(Resources.Load<GameObject>(string.Format("CurvePrefabs/{0}", _menuSettings.PerspectiveMenuSettings.CurvePrefabName)), gameObject);
            AnimationCurve = animCurve.GetComponent<CurveAnimation>();

            Vector3 eulerCamAngle;
            // Camera angles change only when the configured values parse into a Vector3.
            if (Vector3Helper.TryParse(_menuSettings.PerspectiveMenuSettings.EulerCameraAngle, out eulerCamAngle))
            {
                RootController.Instance.MainCamera.transform.eulerAngles = eulerCamAngle;
            }

            // Assigned rather than added, so running InitMenu again leaves a single handler.
            OnCurrentlySelectedChanged = OnSelectedChanged;
            yield return StartCoroutine(InstanciateButtonsCoroutine());
        }
        /// <summary>
        /// Called from the CurrentlySelected setter before the field changes, so CurrentlySelected
        /// here is still the old selection. That one is unlocked and unzoomed, then the new one is
        /// locked and zoomed.
        /// </summary>
        private void OnSelectedChanged(ActorButtonComponent newValue)
        {

            if(CurrentlySelected!=null)
            {
                CurrentlySelected.LockZoom = false;
                CurrentlySelected.PlayUnzoom();
            }

            if (newValue != null)
            {
                newValue.LockZoom = true;
                newValue.PlayZoom();
            }

        }

        /// <summary>
        /// Work is skipped while there are no items or while a fade-out or rebuild has set
        /// _isUnloading. Controls are read only when the navigation controller gives this view
        /// focus.
        /// </summary>
        void Update()
        {
            if (CurrentOrdering == null || !CurrentOrdering.Any() || _isUnloading)
                {return;}

            // Positions come first so the selection that UpdateFanart reads is the one for this
            // frame.
            UpdatePosters();
            UpdateFanart();

            RunDownloadRequests(_moving);

            if (NavigationController.Instance.HasFocus(View))
			{
                CheckControls();
            }
             
        }
        #endregion

        /// <summary>
        /// Starts at most one poster load and one background load per frame. PlayEnumerator lowers
        /// the matching counter when a load finishes, which keeps the caps at four and two.
        /// </summary>
        private void RunDownloadRequests(bool moving)
        {

            if (_currentDownloadsAsked.Count > 0 && _runningDownRequest < 4)
            {
                StartCoroutine(PlayEnumerator(_currentDownloadsAsked.Dequeue(), false));
                _runningDownRequest++;
                _unloadCount++;
            }


            if (_currentFanartsAsked.Count > 0 && _runningFanartRequest < 2)
            {
                StartCoroutine(PlayEnumerator(ApplyFanartCoroutine(_currentFanartsAsked.Pop()), true));
                _runningFanartRequest++;
                _unloadCount++;
            }


            // Unloading is batched. For example, one finished background (+4) and one buffered
            // poster (+1) give 5, which triggers an unload and resets the count.
            if (_nbChangesSinceLastResourceUnload > 4)
            {
                _nbChangesSinceLastResourceUnload = 0;
                RootController.Instance.UnloadUnusedAssets();
            }
        }

        private void SetContextualInfo()
        {
        }

        #region Methods
        /// <summary>
        /// Reads this menu's settings from the theme. When the entry exists but has no perspective
        /// block, defaults are filled in: the BumpCurve prefab, zero offsets and angles, and 200
        /// units between items.
        /// </summary>
        private void GetMenuSettings()
        {
            try
            {
                // With no menu there is nothing to configure, so only the fade-in completion runs.
                if (Menu == null)
                {
                    OnFadeIn();
                    return;
                }
                if (ZappitiBusiness.Instance.ThemeSettings != null)
                {
                    // SingleOrDefault throws if two entries share the code. The catch below logs
                    // it and _menuSettings keeps its previous value.
                    _menuSettings = ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == Menu.Code);
                }
                if (_menuSettings != null && _menuSettings.PerspectiveMenuSettings == null)
                {
                    _menuSettings.PerspectiveMenuSettings = new PerspectiveMenuSettings();
                    _menuSettings.PerspectiveMenuSettings.CurvePrefabName = "BumpCurve";
                    _menuSettings.PerspectiveMenuSettings.ButtonsOffsets = new[] {0f, 0f, 0f};
                    _menuSettings.PerspectiveMenuSettings.EulerButtonAngle = new[] {0f, 0f, 0f};
                    _menuSettings.PerspectiveMenuSettings.EulerCameraAngle = new[] {0f, 0f, 0f};
                    _menuSettings.PerspectiveMenuSettings.XSpacingBetweenElements = 200;
                }

                // Logs which lookup failed and runs the fade-in completion, but does not return,
                // so the synopsis settings are still read.
                if (_menuSettings == null || _menuSettings.PerspectiveMenuSettings == null)
                {
                    if (_menuSettings != null && _menuSettings.PerspectiveMenuSettings == null)
                    {
                        Debug.LogError("Perspective settings are null");
                    }
                    else
                    {
                        Debug.LogError("Unable to find ThemeSetting for Menu.Code = '" + Menu.Code + "'");
                    }
                    OnFadeIn();
                }

                if (ZappitiBusiness.Instance.ThemeSettings != null)
                {
                    _synoSettings = ZappitiBusiness.Instance.ThemeSettings.MovieSynopsisSettings;
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Wraps a load so the running counter for its kind is lowered only after the wrapped
        /// coroutine has finished.
        /// </summary>
        IEnumerator PlayEnumerator(IEnumerator methodToCoroutine, bool isFanart)
        {
            yield return StartCoroutine(methodToCoroutine);
            if (isFanart)
                _runningFanartRequest--;
            else
                _runningDownRequest--;
        }


        /// <summary>
        /// Sorts the items, builds the pool, then moves the selection to the first item not marked
        /// Seen.
        /// </summary>
        private IEnumerator InstanciateButtonsCoroutine()
        {
            SortButtons();

            // Despite its name, this is true when at least one item exists, so the empty marker
            // shows only when there are none.
            var isEmpty = CurrentOrdering.Any();
            IsEmpty.SetActive(!isEmpty);
            if (!isEmpty)
            {
                ZappitiController.Instance.StageDirector.SetCurrentActiveStages(null);
                yield break;
            }

            yield return StartCoroutine(ShowElements());

            var targetIndex =
                CurrentOrdering.Find(k => k.SeenState != SeenState.Seen);

            if (targetIndex != null)
            {
                // Advances one step per frame so the animation follows each step. With no unseen
                // item, the selection stays on the first one.
                while (CurrentlySelected.Button != targetIndex)
                {
                    ManualIncrement();
                    yield return null;
                }
            }
        }

        private Coroutine _gotoCoroutine;
        /// <summary>
        /// Stops any earlier Goto first, so only one walk toward a target runs at a time.
        /// </summary>
        public void Goto(int targetIndex)
        {

            if (_gotoCoroutine != null)
            {
                StopCoroutine(_gotoCoroutine);
            }

            _gotoCoroutine = StartCoroutine(GoToButtonCoroutine(targetIndex));
        }

        /// <summary>
        /// Walks the selection one step per frame, comparing the selected wrapper's item index with
        /// the target item index. It ends when they match.
        /// </summary>
        public IEnumerator GoToButtonCoroutine(int targetIndex)
        {

            while (_instanciatedObjects[_currentlySelectedIndex].Index != targetIndex)
            {
                if (targetIndex < _instanciatedObjects[_currentlySelectedIndex].Index)
                {
                    ManualDecrement();
                }

                if (targetIndex > _instanciatedObjects[_currentlySelectedIndex].Index)
                {
                    ManualIncrement();
                }

                yield return null;
            }
        }

        /// <summary>
        /// Lays out the first NumberOfInstanciatedButtons items from the centre outward and sets
        /// the wrap bounds. It then activates the stage if this is the last menu and fades in.
        /// </summary>
        private IEnumerator ShowElements()
        {
            CurrentlySelected = null;
            _currentlySelectedIndex = 0;
            // The spacing is measured on the curve, so a nonlinear curve gives an abscissa gap
            // that differs from the raw X gap.
            _abscissSpacing = Mathf.Abs(AnimationCurve.GetAbscissFromX(0) -
                    AnimationCurve.GetAbscissFromX(_menuSettings.PerspectiveMenuSettings.XSpacingBetweenElements));

            // The bounds are centred on 0.5 and span N spacings. For example, a spacing of 0.05
            // with 12 buttons gives an entry of 0.2, an exit of 0.8 and a wrap distance of 0.6.
            _entryPoint = 0.5f - (_abscissSpacing * (NumberOfInstanciatedButtons * 0.5f));
            _exitPoint = 0.5f + (_abscissSpacing * (NumberOfInstanciatedButtons * 0.5f));

            var molds = new List<CanvasWrapperComponent>();
            ActorButtons = new List<ActorButtonComponent>();
            ModelButtons = new List<ModelButtonComponent>();
            // The stage is created once and kept across reloads; only its children are cleared on
            // each rebuild.
            if (_stage == null)
            {
                var stage = GUIHelper.Instanciate(StagePrefab, ZappitiController.Instance.StageDirector.StageContainer);
                _stage = stage.GetComponent<StageComponent>();
                _stage.Init(_menuSettings, null);
            }

            _stage.gameObject.ClearChilds();

            // Item 0 is placed at the curve's centre and later items to its right, one
            // XSpacingBetweenElements apart.
            var curAbsiss = AnimationCurve.GetXFromAbsciss(0.5f);

            var i = 0;
            Vector3 buttonOffset;
            if (Vector3Helper.TryParse(_menuSettings.PerspectiveMenuSettings.ButtonsOffsets, out buttonOffset))
            {
                _container.transform.position = buttonOffset;
            }

            foreach (var item in CurrentOrdering)
                {
                if (i < NumberOfInstanciatedButtons)
                {
                    var mold = InstanciateButton(item, i);
                    // The curve's Y for that X becomes the wrapper's z, so items recede along the
                    // curve.
                    mold.gameObject.transform.localPosition = new Vector3(curAbsiss, mold.gameObject.transform.localPosition.y, AnimationCurve.GetYFromX(curAbsiss));
                        molds.Add(mold);
                    curAbsiss += _menuSettings.PerspectiveMenuSettings.XSpacingBetweenElements;
                    i++;
                    }
                }

            _stage.ActorButtons = ActorButtons.ToArray();

            _instanciatedObjects = molds.ToArray();

            // Stages are activated, and their readiness awaited, only when this menu is the
            // current one.
            if (ZappitiController.Instance.LastMenuComponent == this)
            {
                ZappitiController.Instance.StageDirector.SetCurrentActiveStages(GetMenuStages());
                yield return StartCoroutine(_stage.WaitStageToBeReady());
            }

            FadeIn();
        }

        /// <summary>
        /// Builds one slot. A themed model button goes on the stage, and an actor button goes
        /// inside a new wrapper, drawing from the stage's ButtonAtlas region for this slot index.
        /// Both are bound to the item. Returns null, after logging, when the model prefab is
        /// missing.
        /// </summary>
        private CanvasWrapperComponent InstanciateButton(Button btn, int elementIndex)
        {
           
            var go = GUIHelper.Instanciate(WorldCanvasWrapperPrefab, _container);
            var middle = go.GetComponent<CanvasWrapperComponent>();

            middle.Index = elementIndex;
            middle.IsActive = true;
            // For example, MenuIndex 2 gives a sorting order of -97.
            middle.Canvas.sortingOrder = MenuIndex + 1-100;
            middle.Canvas.worldCamera = RootController.Instance.MainCamera;

            var btnPrefab = GUIHelper.GetThemedPrefab(_menuSettings.ButtonPrefabName);
            var actorPrefab = GUIHelper.GetThemedPrefab("ActorButton");

            if (btnPrefab == null)
            {
                Debug.LogError("Missing prefab: " + _menuSettings.ButtonPrefabName + "Button");
                return null;
            }

            var model = GUIHelper.Instanciate(btnPrefab, _stage.gameObject);
            model.name = _menuSettings.ButtonPrefabName + "_" + btn.Id;
            var btnWidget = model.GetComponent<ModelButtonComponent>();
            btnWidget.Button = btn;
            btnWidget.MenuSettings = _menuSettings;
            btnWidget.Name = btn.Text;
            btnWidget.ParentStage = _stage;
            btnWidget.Init();


            var actor = GUIHelper.Instanciate(actorPrefab, middle.gameObject);
            actor.name = _menuSettings.ButtonPrefabName + "_" + btn.Id;
            var actorBtnWidget = actor.GetComponent<ActorButtonComponent>();
            actorBtnWidget.Button = btn;
            actorBtnWidget.MenuSettings = _menuSettings;
            actorBtnWidget.ParentMenu = this;
            actorBtnWidget.SetTexture(_stage.ButtonAtlas, StageDirectorComponent.GetUVRectFromIndex(elementIndex, _menuSettings));

            Vector3 perspectiveButtonOffset;

            // A buffered poster is used at once; otherwise the texture is set to null and a
            // download is queued for RunDownloadRequests.
            if (btnWidget.Button.Icon != null)
            {
                var defaultPoster = ZappitiController.Instance.GetSpriteFromBuffer(actorBtnWidget.Button.Icon, _menuSettings.TextureWidth, _menuSettings.TextureHeight);
                btnWidget.SetTexture(defaultPoster);
                if (defaultPoster == null)
                {
                    _currentDownloadsAsked.Enqueue(LoadPoster(btnWidget));
                }
            }
            else
            {
                btnWidget.SetTexture(null);
            }

            btnWidget.Refresh();
            actorBtnWidget.Refresh();

            actorBtnWidget.GetComponent<RectTransform>().sizeDelta =
                new Vector2(_menuSettings.ButtonWidth, _menuSettings.ButtonHeight);
            middle.WrappedUiElement = actorBtnWidget.gameObject;

            middle.gameObject.transform.localScale = new Vector3(1, 1, 1);
            if (Vector3Helper.TryParse(_menuSettings.PerspectiveMenuSettings.EulerButtonAngle, out perspectiveButtonOffset))
            {
                middle.transform.eulerAngles = perspectiveButtonOffset;
            }


            // Slot 0 starts as the selection, which fires OnSelectedChanged and zooms it.
            if (elementIndex == 0)
            {
                CurrentlySelected = actorBtnWidget;
                _currentlySelectedIndex = elementIndex;
                middle.HasFocus = true;
            }

            actorBtnWidget.Init();

            ActorButtons.Add(actorBtnWidget);
            ModelButtons.Add(btnWidget);

            return middle;
        }

        /// <summary>
        /// Computes this frame's step, clamps it at the list ends, updates the selection and moves
        /// every wrapper. A wrapper that crosses a bound wraps to the far end and rebinds to the
        /// item N positions away.
        /// </summary>
        private void UpdatePosters()
        {
            // Holding a key moves Speed abscissa per second. A drag then overrides that value, and
            // momentum overrides both.
            _step = _moving
                ? (_forward ? _speed * Time.deltaTime : -_speed * Time.deltaTime)
                : 0;

            if (_isDragging)
                _step = ApplyDrag();

            if (_momentum > 0f)
                _step = ApplyMomentum();

            // Compares the curve's centre X with the world x of the selected actor's parent, which
            // is its wrapper.
            _deltaSelect =
                AnimationCurve.GetXFromAbsciss(0.5f) - CurrentlySelected.transform.parent.transform.position.x;
            ApplySnaping();
            // Focus is set only when the selection is exactly centred, which the step clamp in
            // ApplySnaping allows.
            if (Mathf.Abs(_deltaSelect) == 0)
            {
                SetFocus(_currentlySelectedIndex, true);
            } 

            if (_moving || _snaping || _isDragging)
            {
                 // Starts at 1 so any candidate inside the one-spacing window around 0.5 can win.
                 _closest = 1;
                 for (int i = 0; i < _instanciatedObjects.Length; i++)
                {
                    _step = CheckBoundries(i, _step);
                    _closest = UpdateSelection(i, _closest);
                }
                SetFocus(_currentlySelectedIndex,false);
            }

            // When nothing moves, no wrapper is repositioned.
            if (!_moving && !_snaping && !_isDragging)
            {
                return;
            }

            for (int i = 0; i < _instanciatedObjects.Length; i++)

                {
                    _canvasWrapper = _instanciatedObjects[i];
                    // Positions are kept as abscissa so the step and the wrap bounds apply in
                    // curve space.
                    _nextPos = AnimationCurve.GetAbscissFromX(_canvasWrapper.transform.localPosition.x) + _step;
                    _buttonToProcess = _instanciatedObjects[i].WrappedUiElement.GetComponent<ActorButtonComponent>();

                    // For example, with entry 0.2 and exit 0.8, a wrapper at 0.79 moving +0.02
                    // reaches 0.81. Its Index drops by 12, say from 15 to 3, and the while loop
                    // below moves it to 0.21.
                    if (_forward)
                    {
                        if (_nextPos > _exitPoint)
                        {
                            // A negative index, such as 11 - 12 = -1, has no item, so the slot is
                            // hidden until it wraps back into range.
                            var newIndex = _instanciatedObjects[i].Index - NumberOfInstanciatedButtons;

                            _instanciatedObjects[i].Index = newIndex;

                            if (newIndex >= 0 && newIndex < CurrentOrdering.Count)
                            {
                                UpdateButtonIdentity(i, CurrentOrdering[_instanciatedObjects[i].Index]);
                                _canvasWrapper.IsActive = true;
                                _buttonToProcess.SetActive(true);
                                
                            }
                            else
                            {
                                _canvasWrapper.IsActive = false;
                                _buttonToProcess.SetActive(false);
                            }
                        }
                        // Subtracts the span repeatedly, so a step larger than one span still ends
                        // inside the bounds.
                        while (_nextPos > _exitPoint)
                        {
                            _nextPos -= Mathf.Abs(_exitPoint - _entryPoint);
                        }
                    }
                    else
                    {

                    if (_nextPos < _entryPoint)
                    {
                        // Moving backward, a wrapper leaving past the entry takes the item N
                        // positions later; past the last item it is hidden.
                        _instanciatedObjects[i].Index += NumberOfInstanciatedButtons;

                        if (_instanciatedObjects[i].Index < CurrentOrdering.Count && _instanciatedObjects[i].Index >= 0)
                        {
                            _buttonToProcess.SetActive(true);
                            _canvasWrapper.IsActive = true;
                            UpdateButtonIdentity(i, CurrentOrdering[_instanciatedObjects[i].Index]);
                        }
                        else
                        {
                            _canvasWrapper.IsActive = false;
                            _buttonToProcess.SetActive(false);
                        }
                    }
                    while (_nextPos < _entryPoint)
                    {
                        _nextPos += Mathf.Abs(_exitPoint - _entryPoint);
                    }
                    }
                    _canvasWrapper.gameObject.transform.localPosition = new Vector3(
                        AnimationCurve.GetXFromAbsciss(_nextPos),
                        _canvasWrapper.gameObject.transform.localPosition.y,
                        AnimationCurve.GetYFromAbsciss(_nextPos));
                }


        }

        /// <summary>
        /// Sets the focus flag on one wrapper by slot index.
        /// </summary>
        private void SetFocus(int index, bool focus)
        {
            _instanciatedObjects[index].HasFocus = focus;
        }

        /// <summary>
        /// When scrolling has stopped but the selection is off-centre, keeps stepping in the last
        /// direction. If the selection has already passed the centre during free movement, it moves
        /// one slot back first. The step is clamped so the selection lands exactly on 0.5.
        /// </summary>
        private void ApplySnaping()
        {
            if (!_moving && Mathf.Abs(_deltaSelect) > 0)
            {
                _snaping = true;
                _step = _forward ? _speed * Time.deltaTime : -_speed * Time.deltaTime;
                if (!_manual)
                {
                    // Moving forward with a negative offset means the selection has passed the
                    // centre, so the previous item takes its place.
                    if (_forward && _deltaSelect < 0)
                    {
                        DecrementCurrentlySelected();
                    }
                    else if (!_forward && _deltaSelect > 0 && _currentlySelectedIndex + 1 <= NumberOfInstanciatedButtons)
                    {
                        IncrementCurrentlySelected();
                    }
                }
                _nextPos = AnimationCurve.GetAbscissFromX(CurrentlySelected.transform.parent.transform.localPosition.x) + _step;
                if (_forward)
                {
                    if (_nextPos > 0.5f)
                    {
                        // For example, moving forward with the selection at 0.48 and a step of
                        // 0.05 gives 0.53. The step is cut by 0.03 to 0.02, landing exactly on
                        // 0.5.
                        _step -= (_nextPos - 0.5f);
                        return;
                    }
                }
                else
                {
                    if (_nextPos < 0.5f)
                    {
                        _step += (0.5f - _nextPos);
                        return;
                    }
                }
            }
            else
            {
                _snaping = false;
            }
        }

        /// <summary>
        /// During snapping or single steps, the selection is already chosen and only navigation is
        /// told about it. During free movement, the wrapper is taken if it lies within one spacing
        /// of 0.5 and is no farther than the best so far. Ties go to the later slot.
        /// </summary>
        private float UpdateSelection(int buttonIndex, float closest)
        {

            if (_snaping || _manual)
            {
                if (!RootController.Instance.IsMouseEnabled)
                    NavigationController.Instance.SetCurentlyActive(View, CurrentlySelected.gameObject);
            }
            else if (_moving)
            {
                _currentAbscissPos = AnimationCurve.GetAbscissFromX(_instanciatedObjects[buttonIndex].gameObject.transform.localPosition.x);

                if (_currentAbscissPos > 0.5f - _abscissSpacing &&
                    _currentAbscissPos < 0.5f + _abscissSpacing &&
                    Mathf.Abs(_currentAbscissPos - 0.5f) <= closest)
                {
                    if (!RootController.Instance.IsMouseEnabled)
                        NavigationController.Instance.SetCurentlyActive(View,
                            _instanciatedObjects[buttonIndex].WrappedUiElement);
                    CurrentlySelected =
                        _instanciatedObjects[buttonIndex].WrappedUiElement.GetComponent<ActorButtonComponent>();
                    _currentlySelectedIndex = buttonIndex;
                    closest = Mathf.Abs(_currentAbscissPos - 0.5f);
                }
            }

            // Every wrapper loses focus here; UpdatePosters sets it again once the selection is
            // exactly centred.
            SetFocus(buttonIndex,false);

            return closest;
        }

        /// <summary>
        /// Voir les fonctions ApplySnap
        /// </summary>
        private float CheckBoundries(int buttonIndex, float step)
        {
            // Keeps the list from scrolling past its ends. Moving backward, the last item is held
            // at the centre, so at 0.49 the step becomes +0.01; the first item is held the same
            // way moving forward. Momentum is zeroed in both cases.
            if (_instanciatedObjects[buttonIndex].Index == (CurrentOrdering.Count - 1) && !_forward)
            {
                if (AnimationCurve.GetAbscissFromX(_instanciatedObjects[buttonIndex].gameObject.transform.localPosition.x) <= 0.5f)
                {
                    step = 0.5f - AnimationCurve.GetAbscissFromX(_instanciatedObjects[buttonIndex].gameObject.transform.localPosition.x);
                    _momentum = 0;
                }
            }
            else if (_instanciatedObjects[buttonIndex].Index == 0 && _forward)
            {
                if (AnimationCurve.GetAbscissFromX(_instanciatedObjects[buttonIndex].gameObject.transform.localPosition.x) >= 0.5f)
                {
                    step = 0.5f - AnimationCurve.GetAbscissFromX(_instanciatedObjects[buttonIndex].gameObject.transform.localPosition.x);
                    _momentum = 0;
                }
            }
            return step;
        }

        /// <summary>
        /// With per-item backgrounds, waits until the selection has stayed still for more than 0.5
        /// seconds with a different background, then queues it once. With group backdrops only, the
        /// menu background is reapplied whenever the current one differs.
        /// </summary>
        private void UpdateFanart()
        {
            if (!UseGroupBackdropOnly)
            {

                // Movement and snapping pause the timer without resetting it.
                if (_moving || _snaping || _currentBackground == CurrentlySelected.Button.Background)
                {
                    return;
                }
                if (_staticTime > 0.5f)
                {
                    // The same button is not stacked twice while its load is still pending.
                    if (!_currentFanartsAsked.Contains(CurrentlySelected.Button))
                    {
                        _currentFanartsAsked.Push(CurrentlySelected.Button);
                    }
                    _currentBackground = CurrentlySelected.Button.Background;
                    _staticTime = 0;
                }
                else
                {
                    _staticTime += Time.deltaTime;
                }
            }
            else
            {
                if (_currentBackground != Menu.Background)
                {
                    // Clearing the key makes ApplyBackgroundCoroutine resolve and load the menu
                    // background again.
                    _currentBackground = null;
                    StartCoroutine(ApplyBackgroundCoroutine());
                }
            }
        }
    #endregion

    #region SourceChanging ( Fading )

        /// <summary>
        /// Updates the first model and first actor bound to this item's Id. A loaded slot whose
        /// item is not in the pool is left untouched.
        /// </summary>
        public override void RefreshButton(Button button)
        {
            foreach (var buttonWidget in ModelButtons)
            {
                if (buttonWidget.Button.Id == button.Id && buttonWidget.Button.Id == button.Id)
                {
                    // Checked before FillFrom, which overwrites the icon, so a poster load runs
                    // only when the icon changed.
                    var isDifferentPoster = buttonWidget.Button.Icon != button.Icon;
                    buttonWidget.Button.FillFrom(button);
                    if (isDifferentPoster)
                    {
                        var poster = ZappitiController.Instance.GetSpriteFromBuffer(buttonWidget.Button.Icon, _menuSettings.TextureWidth, _menuSettings.TextureHeight);
                        buttonWidget.SetTexture(poster);
                        if (poster == null)
                        {
                            _currentDownloadsAsked.Enqueue(LoadPoster(buttonWidget));
                        }
                    }
                    buttonWidget.Refresh();
                    break;
                }
            }
            foreach (var actorWidget in ActorButtons)
            {
                if (actorWidget.Button.Id == button.Id)
                {
                    actorWidget.Button.FillFrom(button);
                    actorWidget.Refresh();
                    break;
                }
            }
        }

        /// <summary>
        /// Ignored until the menu is ready, so a refresh during a build does not start a second
        /// rebuild.
        /// </summary>
        public override void RefreshPage()
        {
            if (!IsReady)
                return;

            FadeOut();
            Reload();
        }

        /// <summary>
        /// The perspective menu shows its buttons without pages.
        /// </summary>
        public override List<Page> GetAllPages()
        {
            return new List<Page>();
        }

        /// <summary>
        /// Reapplies the camera angle, the button angles and the button sizes from the current
        /// settings to every wrapper in the pool.
        /// </summary>
        public override void RefreshButtonLayout()
        {
            Vector3 perspectiveCameraOffset;
            if (Vector3Helper.TryParse(_menuSettings.PerspectiveMenuSettings.EulerCameraAngle, out perspectiveCameraOffset))
            {
                RootController.Instance.MainCamera.transform.eulerAngles = perspectiveCameraOffset;
            }

            foreach (var instanciatedObject in _instanciatedObjects)
            {
                Vector3 perspectiveButtonOffset;
                if (Vector3Helper.TryParse(_menuSettings.PerspectiveMenuSettings.EulerButtonAngle, out perspectiveButtonOffset))
                {
                    instanciatedObject.transform.eulerAngles = perspectiveButtonOffset;
                }

                instanciatedObject.WrappedUiElement.GetComponent<RectTransform>().sizeDelta =
                    new Vector2(_menuSettings.ButtonWidth, _menuSettings.ButtonHeight);
            }
        }

        #endregion


        public override void OnContextualSelect(ActorButtonComponent actorButtonComponent)
        {
            StartCoroutine(TouchPhaseEnded(actorButtonComponent));
        }
        /// <summary>
        /// This menu always has its single stage.
        /// </summary>
        public override StageComponent[] GetMenuStages()
        {
            return new[] { _stage };
        }

        /// <summary>
        /// Rebinds the model and actor in one slot to another item. Here currentButton holds the
        /// model button and modelButton holds the actor. A poster found in the buffer counts toward
        /// the unload threshold; a missing one is queued.
        /// </summary>
        private void UpdateButtonIdentity(int index, Button btn)
        {
            var currentButton = ModelButtons[index];
            var modelButton = ActorButtons[index];

            currentButton.name = _menuSettings.ButtonPrefabName + "_" + btn.Id;
            currentButton.Button = btn;
            currentButton.MenuSettings = _menuSettings;
            currentButton.Name = btn.Text;


            modelButton.name = _menuSettings.ButtonPrefabName + "_" + btn.Id;
            modelButton.Button = btn;
            modelButton.MenuSettings = _menuSettings;
            modelButton.ParentMenu = this;
            if (currentButton.Button.Icon != null)
            {
                _updateIdentitySpriteFromBuffer = ZappitiController.Instance.GetSpriteFromBuffer(currentButton.Button.Icon, _menuSettings.TextureWidth,_menuSettings.TextureHeight);
                currentButton.SetTexture(_updateIdentitySpriteFromBuffer);
                if (_updateIdentitySpriteFromBuffer == null)
                {
                    _currentDownloadsAsked.Enqueue(LoadPoster(currentButton));
                }
                else
                {
                    _nbChangesSinceLastResourceUnload++;
                }
            }
            else
            {
                currentButton.SetTexture(null);
            }

            currentButton.Refresh();
            modelButton.Refresh();
        }

        #region Coroutines
        /// <summary>
        /// Resolves the menu background, taking the group backdrop when UseGroupBackdropOnly is set
        /// and it is non-empty. Buffered sprites are used directly; others are downloaded and
        /// buffered, then shown if this is the current menu. It always ends with the fade-in
        /// completion.
        /// </summary>
        public IEnumerator ApplyBackgroundCoroutine()
        {
            ZappitiController.Instance.OverlayManager.SetImage(OverlayImage.name, OverlayImage);
            // A background key that is already recorded is only reapplied from BackgroundTexture,
            // with no new lookup.
            if (string.IsNullOrEmpty(_currentBackground))
            {
                var background = GetBackgroundVariation(_menuSettings.Background);
                if (!string.IsNullOrEmpty(Menu.Background) && UseGroupBackdropOnly)
                    background = Menu.Background;

                var spriteFromBuffer = ZappitiController.Instance.GetSpriteFromBuffer(background, _synoSettings.BackgroundWidth, _synoSettings.BackgroundHeight);
                // Recorded before the download so UpdateFanart does not queue the same background
                // again.
                _currentBackground = background;
                if (spriteFromBuffer == null)
                {
                    yield return StartCoroutine(ZappitiBusiness.Instance.GetSprite(background, Business.Pictures.PictureTypeEnum.Background, _synoSettings.BackgroundWidth, _synoSettings.BackgroundHeight,
                        (result) => { spriteFromBuffer = result; }, true));

                    ZappitiController.Instance.AddSpriteToBuffer(background, spriteFromBuffer, _synoSettings.BackgroundWidth, _synoSettings.BackgroundHeight);
                }
                if (spriteFromBuffer != null)
                {
                    BackgroundTexture = spriteFromBuffer;
                    // The texture is kept on this menu even when it is not current, so the next
                    // FadeIn can show it.
                    if (ZappitiController.Instance.LastMenuComponent == this)
                    {
                        ZappitiController.Instance.BackgroundManager.SetImage(_currentBackground, spriteFromBuffer);
                    }
                }
            }
            else
            {
                if (BackgroundTexture != null && ZappitiController.Instance.LastMenuComponent == this)
                {
                    ZappitiController.Instance.BackgroundManager.SetImage(_currentBackground, BackgroundTexture);
                }
            }
            OnFadeIn();
        }

        /// <summary>
        /// Loads and shows the selected item's background, or the menu background when the item has
        /// none.
        /// </summary>
        public IEnumerator ApplyFanartCoroutine(Button button)
        {
            using (new LoadingItem())
            {
                if (!string.IsNullOrEmpty(button.Background))
                {
                    var spriteFromBuffer = ZappitiController.Instance.GetSpriteFromBuffer(button.Background, _synoSettings.BackgroundWidth, _synoSettings.BackgroundHeight);
                    if (spriteFromBuffer == null)
                    {
                        yield return
                            StartCoroutine(
                                ZappitiBusiness.Instance.GetSprite(button.Background, Business.Pictures.PictureTypeEnum.Background,
                                    _synoSettings.BackgroundWidth, _synoSettings.BackgroundHeight, (result) => { spriteFromBuffer = result; }, true
                                ));

                        ZappitiController.Instance.AddSpriteToBuffer(button.Background, spriteFromBuffer, _synoSettings.BackgroundWidth, _synoSettings.BackgroundHeight);
                    }
                    // The selection can change during the download; a background that arrives late
                    // is buffered but not shown.
                    if (spriteFromBuffer != null && CurrentlySelected.Button == button)
                    {
                        BackgroundTexture = spriteFromBuffer;
                        if (ZappitiController.Instance.LastMenuComponent == this)
                        {
                            ZappitiController.Instance.BackgroundManager.SetImage(button.Background, spriteFromBuffer);
                        }
                    }

                }
                else
                {


                    var background = _menuSettings.Background;

                    if (!string.IsNullOrEmpty(Menu.Background))
                        background = Menu.Background;

                    var spriteFromBuffer = ZappitiController.Instance.GetSpriteFromBuffer(background, _synoSettings.BackgroundWidth, _synoSettings.BackgroundHeight);
                    if (spriteFromBuffer == null)
                    {
                        yield return StartCoroutine(ZappitiBusiness.Instance.GetSprite(background, Business.Pictures.PictureTypeEnum.Background, _synoSettings.BackgroundWidth, _synoSettings.BackgroundHeight,
                            (result) =>{ spriteFromBuffer = result; }, true));
                        
                    }
                    if (spriteFromBuffer != null)
                    {
                        BackgroundTexture = spriteFromBuffer;
                        if (ZappitiController.Instance.LastMenuComponent == this)
                        {
                            ZappitiController.Instance.BackgroundManager.SetImage(background, spriteFromBuffer);
                        }
                    }
                }
                // Counts even when nothing was loaded, so each background request brings the asset
                // unload closer.
                _nbChangesSinceLastResourceUnload += 4;
            }
        }

        /// <summary>
        /// The wrapper may be recycled to another item while the download runs: the poster is
        /// buffered under the icon it was asked for, and shown only if the button still has it.
        /// </summary>
        public IEnumerator LoadPoster(ModelButtonComponent buttonComponent)
        {
            // The icon is read before the download, so the buffer key and the later check use the
            // icon that was asked for.
            string icon = buttonComponent.Button.Icon;
            if (icon != null)
            {
                yield return StartCoroutine(ZappitiBusiness.Instance.GetSprite(icon, Business.Pictures.PictureTypeEnum.Poster, _menuSettings.TextureWidth,
                    _menuSettings.TextureHeight,
                    (result) =>
                    {
                        if (result != null)
                        {
                            ZappitiController.Instance.AddSpriteToBuffer(icon, result, _menuSettings.TextureWidth, _menuSettings.TextureHeight);
                            if (buttonComponent.Button.Icon == icon)
                            {
                                buttonComponent.SetTexture(result);
                                buttonComponent.Refresh();
                            }
                            // Only successful downloads count toward the unload threshold.
                            _nbChangesSinceLastResourceUnload++;
                        }
                    }, false));
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Blocks Update, waits for the frame to finish, destroys every wrapper, then runs InitMenu
        /// again. After a reload it refreshes which menus are active.
        /// </summary>
        public override IEnumerator ReInstanciateButtons()
        {
            _isUnloading = true;
            // Waiting to the end of the frame lets this frame's rendering finish before the
            // wrappers are destroyed.
            yield return new WaitForEndOfFrame();
            if (_instanciatedObjects != null)
            {
                foreach (var wrapper in _instanciatedObjects)
                {
                    // Destroyed immediately so the new pool does not share the frame with objects
                    // only marked for destruction.
                    DestroyImmediate(wrapper.gameObject);
                }
            }
            _instanciatedObjects = null;
            _isUnloading = false;
            yield return StartCoroutine(InitMenu());
            if (_isReload)
            {
                ZappitiController.Instance.SetActiveMenus();
                _isReload = false;
            }
            IsReady = true;
        }

        /// <summary>
        /// The flag tells ReInstanciateButtons to refresh the active menus when the rebuild is
        /// done.
        /// </summary>
        public override void Reload()
        {
            _isReload = true;
            StartCoroutine(ReInstanciateButtons());
        }

        public override void OnFadeInCompleted()
        {
            if (!_isUnloading)
            {
                ZappitiController.Instance.SetActiveMenus(MenuIndex);
            }
            IsReady = true;
        }

        /// <summary>
        /// Also blocks Update until FadeIn clears the flag.
        /// </summary>
        public override void FadeOut()
        {
            _isUnloading = true;
            foreach (var buttonWidget in GetComponentsInChildren<ActorButtonComponent>())
            {
                buttonWidget.FadeOut();
            }
        }

        /// <summary>
        /// Reapplies the camera, background, selection background and camera angle, then fades in
        /// every actor. The stages are activated only when this is the current menu.
        /// </summary>
        public override void FadeIn()
        {
            UpdateCameraPosition();
            StartCoroutine(ApplyBackgroundCoroutine());
            UpdateFanart();
            _isUnloading = false;
            _stage.SetDirty(true);
            ZappitiController.Instance.InitSort(gameObject.name, this);


            Vector3 eulerCamAngle;
            if (Vector3Helper.TryParse(_menuSettings.PerspectiveMenuSettings.EulerCameraAngle, out eulerCamAngle))
            {
                RootController.Instance.MainCamera.transform.eulerAngles = eulerCamAngle;
            }


            foreach (var buttonWidget in GetComponentsInChildren<ActorButtonComponent>())
            {
                buttonWidget.FadeIn();
            }

            if (ZappitiController.Instance.LastMenuComponent == this)
            {
                ZappitiController.Instance.StageDirector.SetCurrentActiveStages(GetMenuStages());
            }
        }
        /// <summary>
        /// A slot whose item index is out of range stays hidden even when the menu is activated.
        /// </summary>
        public override void SetActive(bool value)
        {
            if (_instanciatedObjects != null)
            {
                foreach (var carouselWrapper in _instanciatedObjects)
                {
                    carouselWrapper.WrappedUiElement.GetComponent<ActorButtonComponent>().SetActive(value && carouselWrapper.IsActive);
                }
            }
        }
        #endregion
        #region Controls
        /// <summary>
        /// A tap on the horizontal axis moves one item when the timer is zero. Holding longer than
        /// 0.3 seconds switches to continuous scrolling, and releasing stops the scroll so snapping
        /// can finish. Mouse input is read afterwards.
        /// </summary>
        private void CheckControls()
        {
            if (Input.GetAxisRaw("Horizontal") > 0)
            {
                // For example, on the first frame right is held, the timer is 0 and
                // ManualIncrement runs. The timer then grows and stays quiet until it passes 0.3,
                // when continuous scrolling begins.
                if (_stillTime > 0.3f)
                {
                    _speed = Speed;
                    _forward = false;
                    _moving = true;
                    _manual = false;
                }
                else if (_stillTime <= 0)
                {
                    // ManualIncrement resets the timer to 0 before it is increased, so a hold that
                    // switches from left to right also starts with one step.
                    ManualIncrement();
                }
                
                _stillTime += Time.deltaTime;
            }
            else if (Input.GetAxisRaw("Horizontal") < 0)
            {
                if (_stillTime < -0.3f)
                {
                    _speed = Speed;
                    _forward = true;
                    _moving = true;
                    _manual = false;
                }
                else if (_stillTime >= 0)
                {
                    ManualDecrement();
                }

                _stillTime -= Time.deltaTime;
            }
            else
            {
                // Releasing the key stops free movement, and the next UpdatePosters starts
                // snapping.
                _moving = false;
                _stillTime = 0;
            }

            DetectClics();

        }

        /// <summary>
        /// Tracks one finger at a time. A touch that begins over a wrapper records it. A hold over
        /// 0.3 seconds or a move over 10 pixels starts a drag, and a release within 0.3 seconds and
        /// 20 pixels goes to that item.
        /// </summary>
        private void DetectTouchs()
        {
            var touchCount = Input.touchCount;

            if (touchCount > 0)
            {
                foreach (var touch in Input.touches)
                {
                    // Only the tracked finger is handled once one has been recorded.
                    if (_lastFinger == -1 || touch.fingerId == _lastFinger)
                    {
                        var pointerEventData = new PointerEventData(EventSystem.current) {position = touch.position};
                        var m_RaycastResults = new List<RaycastResult>();
                        EventSystem.current.RaycastAll(pointerEventData, m_RaycastResults);

                        foreach (var result in m_RaycastResults)
                        {
                            if (touch.phase == TouchPhase.Began)
                            {
                                if (_lastFinger == -1)
                                {
                                    _lastPress = Time.time;
                                    var target = result.gameObject.GetComponentInParent<CanvasWrapperComponent>();

                                    if (target != null)
                                    {
                                        _currPointer = GetBornedPosition(touch.position);
                                        _startPointer = _currPointer;

                                        _currTarget = target;
                                        _lastFinger = touch.fingerId;
                                        // Returns once the press is recorded, so the other hits
                                        // and touches wait for the next frame.
                                        return;
                                    }

                                }
                            }

                            if (touch.fingerId != -1)
                            {
                                if (touch.phase == TouchPhase.Moved)
                                {
                                    if (_currTarget != null)
                                    {
                                        if (!_isDragging)
                                        {
                                            if (Time.time - _lastPress > 0.3f || (_startPointer - _currPointer).magnitude > 10)
                                            {
                                                StartDrag();
                                            }
                                        }
                                    }

                                    // The pointer is refreshed from the mouse position.
                                    _currPointer = GetBornedPosition(Input.mousePosition);
                                }
                                if (touch.phase == TouchPhase.Ended)
                                {
                                    if (_isDragging)
                                    {
                                        EndDrag();
                                    }

                                    _currPointer = GetBornedPosition(Input.mousePosition);

                                    var target = result.gameObject.GetComponentInParent<CanvasWrapperComponent>();

                                    if (target != null)
                                    {
                                        if (Time.time - _lastPress < 0.3f)
                                        {
                                            if ((_currPointer - _startPointer).magnitude < 20)
                                            {
                                                Goto(target.Index);
                                            }
                                        }
                                    }

                                    // Releasing ends the tracking, so the next Began touch can be
                                    // picked up.
                                    _currTarget = null;
                                    _lastFinger = -1;
                                }
                                else if (touch.phase == TouchPhase.Canceled)
                                {
                                    _lastFinger = -1;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clamps a screen point to the screen rectangle; for example, (-5, 900) on a 1920 by 1080
        /// screen becomes (0, 900).
        /// </summary>
        private Vector2 GetBornedPosition(Vector2 position)
        {
            return new Vector2(Mathf.Max(0, Mathf.Min(position.x, Screen.width)), Mathf.Max(0, Mathf.Min(position.y, Screen.height)));
        }

        /// <summary>
        /// Mouse version of the touch handling: press over a wrapper, drag after 0.3 seconds or 10
        /// pixels, and on release a short, near-still click goes to that item.
        /// </summary>
        private void DetectClics()
        {
            if (Input.GetButtonDown("Fire1"))
            {

                var pointerEventData = new PointerEventData(EventSystem.current) { position = (Vector2)Input.mousePosition };
                var m_RaycastResults = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pointerEventData, m_RaycastResults);

                // The press time is recorded even when nothing was hit.
                _lastPress = Time.time;

                foreach (var raycastResult in m_RaycastResults)
                {
                    var target = raycastResult.gameObject.GetComponentInParent<CanvasWrapperComponent>();

                    if (target != null)
                    {

                        _currPointer = GetBornedPosition(Input.mousePosition);
                        _startPointer = _currPointer;

                        _currTarget = target;
                        return;
                    }
                }
                    
                    
            }

            if (Input.GetButton("Fire1"))
            {

                if (_currTarget != null)
                    if (!_isDragging)
                    {

                        // _currPointer still holds the previous frame's position here, since it is
                        // updated just below.
                        if (Time.time - _lastPress > 0.3f || (_startPointer - _currPointer).magnitude > 10)
                        {
                            StartDrag();
                        }
                    }
                _currPointer = GetBornedPosition(Input.mousePosition);
            }

            if (Input.GetButtonUp("Fire1"))
            {
                var pointerEventData = new PointerEventData(EventSystem.current) { position = (Vector2)Input.mousePosition };
                var m_RaycastResults = new List<RaycastResult>();
                EventSystem.current.RaycastAll(pointerEventData, m_RaycastResults);

                if (_isDragging)
                {
                    EndDrag();
                }
                _currPointer = GetBornedPosition(Input.mousePosition);

                foreach (var raycastResult in m_RaycastResults)
                {
                    var target = raycastResult.gameObject.GetComponentInParent<CanvasWrapperComponent>();

                    if (target != null)
                    {
                        // Both tap thresholds must hold: a release under 0.3 seconds after the
                        // press, and pointer movement under 20 pixels.
                        if (Time.time - _lastPress < 0.3f)
                        {
                            if ((_currPointer - _startPointer).magnitude < 20)
                            {
                                Goto(target.Index);
                                _currTarget = null;
                                break;
                            }
                        }

                    }
                    
                    
                   
                }
            }
        }

        /// <summary>
        /// Switches to drag control and cancels any momentum. The pointer is mapped to world space
        /// at the target's depth so later frames can compare positions.
        /// </summary>
        private void StartDrag()
        {
            _isDragging = true;
            _moving = true;
            _manual = false;
            _momentum = 0;
            _speed = Speed;

            _lastPos = RootController.Instance.MainCamera.ScreenToWorldPoint(new Vector3(_currPointer.x, _currPointer.y, _currTarget.transform.position.z));
        }


        /// <summary>
        /// Converts the pointer movement since the last frame into an abscissa step and sets the
        /// direction from it.
        /// </summary>
        private float ApplyDrag()
        {

            _moving = true;



            var pos = RootController.Instance.MainCamera.ScreenToWorldPoint(new Vector3(_currPointer.x, _currPointer.y, _currTarget.transform.position.z));
            var lastpos = _lastPos;
            _lastPos = pos;


            // Moves under one world unit give no step, yet _lastPos still advances. A 0.6 unit
            // move therefore shifts nothing and is not carried over.
            if (pos.x > lastpos.x +1 || pos.x < lastpos.x - 1)
            {
                _forward = pos.x > lastpos.x;

                return AnimationCurve.GetAbscissFromX(pos.x) - AnimationCurve.GetAbscissFromX(lastpos.x);
            }

            return 0f;
        }

        /// <summary>
        /// Ends the drag and turns the last frame's abscissa movement into momentum. It sets the
        /// speed to 0.05, which ApplyMomentum uses as its stop threshold.
        /// </summary>
        private void EndDrag()
        {

            var pos = RootController.Instance.MainCamera.ScreenToWorldPoint(new Vector3(_currPointer.x, _currPointer.y, _currTarget.transform.position.z));

            _isDragging = false;
            _moving = false;
            _manual = false;
            _currTarget = null;
            _momentum = Mathf.Abs(AnimationCurve.GetAbscissFromX(pos.x) -
                            AnimationCurve.GetAbscissFromX(_lastPos.x));
            _speed = 0.05f;
        }

        /// <summary>
        /// Decays the momentum toward zero each frame and returns it as a signed step. For example,
        /// momentum of 0.03 with a 0.02 s frame becomes 0.0294, and it stops once it falls below
        /// 0.05 × 0.02 = 0.001.
        /// </summary>
        private float ApplyMomentum()
        {
            _momentum = Mathf.Lerp(_momentum, 0, Time.deltaTime);

            if (_momentum < _speed * Time.deltaTime)
            {
                _moving = false;
                _momentum = 0f;
                return 0;
            }

            _moving = true;

            if (!_forward)
                return -_momentum;
            else
                return _momentum;
        }




        /// <summary>
        /// Moves the selection one item toward lower indices at once; snapping then animates the
        /// wrappers to it.
        /// </summary>
        private void ManualDecrement()
        {
            _manual = true;
            _speed = Speed;
            _forward = true;
            _stillTime = 0;
            DecrementCurrentlySelected();
        }

        /// <summary>
        /// Moves the selection one item toward higher indices at once; snapping then animates the
        /// wrappers to it.
        /// </summary>
        private void ManualIncrement()
        {
            _speed = Speed;
            _forward = false;
            _manual = true;
            _stillTime = 0;
            IncrementCurrentlySelected();
        }

        /// <summary>
        /// Scrolling down or left moves to the next item; scrolling up or right moves to the
        /// previous one.
        /// </summary>
        public void OnScroll(BaseEventData data)
        {
            var ped = data as PointerEventData;
            if (ped.scrollDelta.y < 0 || ped.scrollDelta.x < 0)
            {
                ManualIncrement();
            }
            else if (ped.scrollDelta.y > 0 || ped.scrollDelta.x > 0)
            {
                ManualDecrement();
            }
        }
        /// <summary>
        /// Steps to the previous slot in the pool ring. The move is taken only if that slot holds
        /// an item index of at least 0 and below the current one, so the selection never wraps past
        /// the first item.
        /// </summary>
        public void DecrementCurrentlySelected()
        {
            var index = _currentlySelectedIndex - 1;

            // For example, with 12 wrappers, slot 0 wraps to slot 11.
            if (index < 0)
                index = Math.Min(NumberOfInstanciatedButtons, _instanciatedObjects.Length) - 1;

            if (_instanciatedObjects[index].Index >= 0 && _instanciatedObjects[index].Index < _instanciatedObjects[_currentlySelectedIndex].Index)
            {
                _currentlySelectedIndex = index;
                CurrentlySelected = _instanciatedObjects[_currentlySelectedIndex].WrappedUiElement.GetComponent<ActorButtonComponent>();
            }
        }

        /// <summary>
        /// Steps to the next slot in the pool ring. The move is taken only if that slot's item
        /// index is below Count and above the current one, so the selection stops at the last item.
        /// </summary>
        public void IncrementCurrentlySelected()
        {
            var index = _currentlySelectedIndex + 1;

            // For example, with 12 wrappers, slot 11 wraps to slot 0, which is accepted only once
            // recycling has given it a later item, such as 24 after 23.
            if (index >= Math.Min(NumberOfInstanciatedButtons, _instanciatedObjects.Length))
                index = 0;

            if (_instanciatedObjects[index].Index < CurrentOrdering.Count && _instanciatedObjects[index].Index > _instanciatedObjects[_currentlySelectedIndex].Index)
            {
                _currentlySelectedIndex = index;
                CurrentlySelected = _instanciatedObjects[_currentlySelectedIndex].WrappedUiElement.GetComponent<ActorButtonComponent>();
            }
        }




        /// <summary>
        /// After a contextual select, waits for every touch to end, clears the drag state and goes
        /// to the item of the wrapper holding this actor.
        /// </summary>
        private IEnumerator TouchPhaseEnded(ActorButtonComponent actor)
        {
            // With no touches, Any is false and the wait ends at once; otherwise it ends on the
            // first frame where every touch reports Ended.
            yield return new WaitWhile(() => Input.touches.Any(k => k.phase != TouchPhase.Ended));

            var endTouch = Vector2.zero;
            if (Input.touches.Length != 0)
            {
                endTouch = Input.touches[0].position;

            }


            _isDragging = false;
            _moving = false;
            _manual = false;
            _currPointer = GetBornedPosition(endTouch);
            _currTarget = null;
            _lastFinger = -1;
            var target = actor.gameObject.GetComponentInParent<CanvasWrapperComponent>();

            if (target != null)
            {

                Goto(target.Index);
            }
        }
        #endregion


        #region Refresh

        /// <summary>
        /// Fetches the menu again with the current parental control flag, stores it and asks for a
        /// reload.
        /// </summary>
        public override IEnumerator UpdateMenu()
        {
            MenuResult menuResult = null;
            yield return StartCoroutine(ZappitiClient.GetMenu(Menu.Id, MenuType,ZappitiBusiness.Instance.IsParentalControlActive, (result) =>
            {
                menuResult = result;
            }));
            Menu = menuResult.Menu;
            AskToReloadMenu();
        }

        private void OnDestroy()
        {
            // ResetCameraPosition has an empty body, so destruction leaves the camera as it is.
            ResetCameraPosition();
        }
        #endregion
    }
}
