/*
 * Drives one menu tile from the flags of its Animator. Update reads FadeInCompleted, Normal and
 * Highlighted every frame and starts a scale tween: the tile zooms up when highlighted and back
 * down when normal, and _lastAnimation makes each change start only once. FadeIn and FadeOut set
 * Animator flags and tween the scale. When OnFadeOutCompleted is called, it destroys a tile whose
 * Kill was requested and opens the media of a selected tile. The static Selected and LastFocused
 * are shared by every tile. Init reads MenuSettings, so MenuSettings must be assigned before Init.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Backstage;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.ShadersControl;
using Renvetec.Api.Common;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Menu.Buttons {
    /// <summary>
    /// This class never calls GetComponent for the Animator, so the public Animator field must
    /// already point to it before Update runs.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class ActorButtonComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
        public const string PrefabName = "ActorButton";
        /// <summary>
        /// Sets the length of every scale tween and how long State keeps reporting Animating after
        /// a tween starts.
        /// </summary>
        public const float AnimationDuration = 0.2f;

        public RawImage Image;
        public Material MirrorEffectMaterial;

        private TweenScale _tweenScale;
        /// <summary>
        /// Kill sets this flag, and OnFadeOutCompleted reads it to destroy the tile once the
        /// fade-out ends.
        /// </summary>
        private bool _kill;
        public MenuComponent ParentMenu;
        /// <summary>
        /// Holds the last transition that Update started, so a flag that stays set does not restart
        /// the tween on every frame.
        /// </summary>
        private string _lastAnimation;
        /// <summary>
        /// Holds the Time.time at which the last scale tween started; State uses it.
        /// </summary>
        private float _lastStart;

        private UnityEngine.UI.Button _engineButton;
        private MenuBarContextHolder _ctxHolder;
        private bool _focused;
        private Anim _anim;

        public bool IsActive = true;
        private Renvetec.Api.Common.Button _button;

        /// <summary>
        /// One value shared by all tiles: the tile whose selection is in progress. FadeIn clears
        /// it.
        /// </summary>
        private static ActorButtonComponent _selected;
        public Renvetec.Api.Common.Button Button {
            get {
                return _button;
            }
            set {
                _button = value;
            }
        }
        public MenuSettings MenuSettings { get; set; }

        public Animator Animator;
        private GameObject _selection;
        private TweenCanvasAlpha _tweenCanvasAlpha;
        private ReflectControl _reflectControl;
        private GameObject _shadow;
        private bool _isInit;
        private TouchReceiverButton _touchReceiverButton;

        public static ActorButtonComponent LastFocused { get; set; }
        public static ActorButtonComponent Selected {
            get {
                // Falls back to LastFocused when no tile is explicitly selected, so the result is
                // null only when both are null; just after FadeIn it is the last focused tile.
                return _selected != null ? _selected : LastFocused;
            }
            set
            {
                _selected = value;
            }
        }

        public UnityEngine.UI.Button EngineButton {
            get {
                if (_engineButton == null) {
                    _engineButton = GetComponent<UnityEngine.UI.Button>();
                }
                return _engineButton;
            }
        }

        public ReflectControl ReflectionControl
        {
            get
            {
                if (_reflectControl == null)
                {
                    _reflectControl = GetComponentInChildren<ReflectControl>();
                }
                return _reflectControl;
            }
        }

        public ActorButtonState State {
            get {
                // A tile counts as Idle only when base layer 0 is in the "Normal" state and a full
                // AnimationDuration has passed. For a tween started at t = 10.0, Idle is reported
                // only once Time.time passes 10.2.
                if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Normal") &&
                    _lastStart + AnimationDuration < Time.time) {
                    return ActorButtonState.Idle;
                }
                return ActorButtonState.Animating;
            }
        }
        public bool LockZoom { get; set; }
        /// <summary>
        /// OnSelect and OnContextualSelect check this delegate; by default it allows every call,
        /// and callers can replace it to block input.
        /// </summary>
        public Func<bool> IsInteractable = () => true;

        private void Start() {
            // Removes the legacy Animation component from the object, so the Animator is the only
            // animation driver.
            Destroy(GetComponent<Animation>());
        }

        /// <summary>
        /// When Button is still null, Init returns before _isInit is set, so a later call after
        /// Button is assigned still applies the theme. Once the theme has been applied, further
        /// calls change nothing.
        /// </summary>
        public void Init() {
            if (!_isInit) {
                if (LastFocused == null) {
                    LastFocused = this;
                }

                if (Button == null) {
                    return;
                }

                ApplyThemeSettings();
                Animator.logWarnings = false;
            }
            _isInit = true;
        }

        private void InitButtonTouchComponents()
        {
            if (EngineButton != null)
            {
                Destroy(_engineButton, 0.1f);
            }

            if (_touchReceiverButton == null)
            {
                _touchReceiverButton = gameObject.AddComponent<TouchReceiverButton>();
            }
            _touchReceiverButton.ParentView = ParentMenu.View;

            _touchReceiverButton.OnShortPressAction = OnSelect;
            _touchReceiverButton.OnDirectLongPress = OnContextualSelect;
        }


        /// <summary>
        /// The border is added before the shadow. A border placed at the back is then pushed behind
        /// the shadow's first-sibling slot, so the shadow ends up behind the border.
        /// </summary>
        private void ApplyThemeSettings() {
            SetSelectionBorder();
            SetButtonShadow();
        }


        /// <summary>
        /// Zoom changes are driven only after the fade-in has finished, so they do not override the
        /// fade tweens. When both flags are true, Normal wins over Highlighted. LastFocused is
        /// updated on every frame whatever the fade state.
        /// </summary>
        public void Update() {
            if (Animator.GetBool("FadeInCompleted")) {
                if (Animator.GetBool("Normal")) {
                    OnNormal();
                }
                else if (Animator.GetBool("Highlighted")) {
                    OnHighlight();
                }
            }

            if (Animator.GetBool("Highlighted")) {
                LastFocused = this;
            }
        }

        private void OnNormal() {
            if (_lastAnimation == "Normal") {
                return;
            }
            _lastAnimation = "Normal";
            PlayUnzoom();
        }

        private void OnHighlight() {
            if (_lastAnimation == "Highlighted") {
                return;
            }
            _lastAnimation = "Highlighted";
            PlayZoom();
        }

        /// <summary>
        /// One TweenScale is added lazily, and every scale animation shares it; each call
        /// overwrites its settings. The tween starts from the current scale, so an interrupted
        /// animation continues without a jump. ZoomSelected = 1.2 gives a target of (1.2, 1.2,
        /// 1.2).
        /// </summary>
        public void PlayZoom() {
            if (_tweenScale == null) {
                _tweenScale = gameObject.AddComponent<TweenScale>();
                _tweenScale.ScaleXCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
                _tweenScale.ScaleYCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
                _tweenScale.ScaleZCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            }
            _tweenScale.Duration = AnimationDuration;
            _tweenScale.Name = "onHighlight";
            // A fresh empty event drops the completion listener that FadeIn may have attached.
            _tweenScale.OnCompleted = new UnityEngine.Events.UnityEvent();
            _tweenScale.FromScale = gameObject.transform.localScale;
            _tweenScale.ToScale = new Vector3(1, 1, 1) * MenuSettings.ZoomSelected;
            this.RunTween(_tweenScale.Name);
            _lastStart = Time.time;
        }

        public void PlayUnzoom() {
            // With LockZoom set, the tile stays at its zoomed size. OnNormal has already stored
            // "Normal" before this return, so clearing LockZoom later does not unzoom the tile
            // until the next Normal transition.
            if (LockZoom) {
                return;
            }
            if (_tweenScale == null) {
                _tweenScale = gameObject.AddComponent<TweenScale>();
                _tweenScale.ScaleXCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
                _tweenScale.ScaleYCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
                _tweenScale.ScaleZCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            }
            _tweenScale.Duration = AnimationDuration;
            _tweenScale.Name = "onNormal";
            _tweenScale.OnCompleted = new UnityEngine.Events.UnityEvent();
            _tweenScale.FromScale = gameObject.transform.localScale;
            _tweenScale.ToScale = new Vector3(1, 1, 1) * MenuSettings.ZoomUnselected;
            this.RunTween(_tweenScale.Name);
            _lastStart = Time.time;
        }

        /// <summary>
        /// Clearing FadeInCompleted stops Update from driving the zoom. The target scale is 0, or 2
        /// when the tile is selected, so a selected tile grows while the others shrink away.
        /// </summary>
        public void FadeOut() {
            Animator.SetBool("FadeInCompleted", false);
            Animator.SetTrigger("FadeOut");
            if (_tweenScale == null)
            {
                _tweenScale = gameObject.AddComponent<TweenScale>();
                _tweenScale.ScaleXCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
                _tweenScale.ScaleYCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
                _tweenScale.ScaleZCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            }
            _tweenScale.Duration = AnimationDuration;
            _tweenScale.Name = "FadeOut";
            float scale = 0;
            if (Animator.GetBool("Selected"))
            {
                scale = 2;
            }
            _tweenScale.OnCompleted = new UnityEngine.Events.UnityEvent();
            _tweenScale.FromScale = gameObject.transform.localScale;
            _tweenScale.ToScale = new Vector3(1, 1, 1) * scale;
            this.RunTween(_tweenScale.Name);
            _lastStart = Time.time;
        }

        /// <summary>
        /// Clears the shared selection, resets the Selected flag and tweens to ZoomUnselected. Only
        /// this tween gets a completion listener: FadeInCompleteted sets FadeInCompleted, and
        /// Update then resumes zoom handling. Any later tween replaces OnCompleted, which drops
        /// that listener.
        /// </summary>
        public void FadeIn() {
            _selected = null;
            Animator.SetBool("FadeInCompleted", false);
            Animator.SetBool("Selected", false);
            Animator.SetTrigger("FadeIn");
            if (_tweenScale == null)
            {
                _tweenScale = gameObject.AddComponent<TweenScale>();
                _tweenScale.ScaleXCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
                _tweenScale.ScaleYCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
                _tweenScale.ScaleZCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            }
            _tweenScale.Duration = AnimationDuration;
            _tweenScale.Name = "FadeOut";
            _tweenScale.FromScale = gameObject.transform.localScale;
            _tweenScale.ToScale = new Vector3(1, 1, 1) * MenuSettings.ZoomUnselected;
            _tweenScale.OnCompleted = new UnityEngine.Events.UnityEvent();
            _tweenScale.OnCompleted.AddListener(FadeInCompleteted);

            this.RunTween(_tweenScale.Name);

            _lastStart = Time.time;

            if (ReflectionControl != null)
            {
                ReflectionControl.Refresh();
            }
        }
        /// <summary>
        /// When the fade-out completes, a tile marked by Kill is destroyed. A tile flagged Selected
        /// then hides the contextual popup and shows its media.
        /// </summary>
        public void OnFadeOutCompleted() {
            if (_kill) {
                Destroy(gameObject);
            }

            if (Animator.GetBool("Selected"))
            {
                StartCoroutine(OnSelectCouroutine());
            }
        }

        public void FadeInCompleteted() {
            Animator.SetBool("FadeInCompleted", true);
        }

        public void FadeOutExpandCompleted() {
        }

        /// <summary>
        /// _kill is read only when the fade-out completion arrives, so setting it after FadeOut
        /// starts is enough.
        /// </summary>
        public void Kill() {
            FadeOut();
            _kill = true;
        } 

        /// <summary>
        /// Sets explicit navigation targets. position is the index on the page, and buttonIndex is
        /// the global index. For 4 columns, 3 rows, page 1, position 2 and 17 buttons: buttonIndex
        /// = 14. Right: 15 &lt;= 16, so select(3). Down: 18 &gt; 16, so select(16 - 12) =
        /// select(4), the last button.
        /// </summary>
        public void SetNavigation(int position, int colcount, int rowCount, Func<int, Selectable> select, int totalButtonsOnPages,int pageIndex) {

            int buttonIndex = (pageIndex * (rowCount * colcount)) + position;

            Selectable buttonRight = null, buttonBottom=null;

            if(buttonIndex +1 <= totalButtonsOnPages-1) {
                buttonRight = select((position + 1));
            }

            if (buttonIndex + colcount <= totalButtonsOnPages - 1) {
                buttonBottom = select((position + colcount));
            }
            else {
                buttonBottom = select(totalButtonsOnPages - 1 - (pageIndex * (rowCount * colcount))); 
            }

            // Left and up are always requested from select, even when position - 1 or position -
            // colcount is negative, so select decides what such indexes return.
            this.EngineButton.navigation = new UnityEngine.UI.Navigation()
            {
                mode = Navigation.Mode.Explicit,
                selectOnDown =  buttonBottom,
                selectOnLeft = select(position - 1),
                selectOnRight = buttonRight,
                selectOnUp = select(position - colcount),
            };
        }

        /// <summary>
        /// Marks this tile as selected and last focused, then hands it to the parent menu. The
        /// Selected Animator flag is not set, so no fade-out follows.
        /// </summary>
        public void OnContextualSelect() {
            if (!IsInteractable()) {
                return;
            }
            _selected = this;
            LastFocused = this;
            Selected = this;
            TouchContextualAction(_selected.gameObject);

            if (ParentMenu != null)
            {
                ParentMenu.OnContextualSelect(this);
            }
        }

        public void SetInteractable(bool value) {
            EngineButton.interactable = value;
        }

        public void OnSelect() {
            if (!IsInteractable()) {
                return;
            }

            // A tile that is already Selected ignores new presses, so a second press during its
            // fade-out does nothing.
            if (Animator.GetBool("Selected"))
            {
                return;
            }

            if (ZappitiBusiness.Instance.IsParentalControlActive) {
                SelectAsChildren();
            }
            else {
                SelectAsParent();
            }
        }

        /// <summary>
        /// For most types, the Selected flag is set and the menu fades out; OnFadeOutCompleted then
        /// sees the flag and shows the media. SportVideo shows its media at once, with no fade.
        /// </summary>
        private void SelectAsParent() {
            if(Button.Type != ButtonType.SportVideo)
            {
                Animator.SetBool("Selected", true);
                ActorButtonComponent._selected = this;

                ZappitiController.Instance.FadeOutLastMenu();
            }
            else
            {
                ZappitiController.Instance.ShowMedia(Button);
            }
        }

        /// <summary>
        /// With parental control active, Video, Music and SportCategory play straight away. Every
        /// other type takes the same fade-out path as SelectAsParent.
        /// </summary>
        private void SelectAsChildren() {
            switch (this.Button.Type) {
                case ButtonType.Video:
                case ButtonType.Music:
                case ButtonType.SportCategory:
                    ZappitiController.Instance.PlaySelected(Button);
                    break;
                default:
                    Animator.SetBool("Selected", true);
                    ActorButtonComponent._selected = this;
                    
                    ZappitiController.Instance.FadeOutLastMenu();
                    break;
            }
        }

        /// <summary>
        /// Hides any contextual popup before the media is shown; the routine ends in its first
        /// step.
        /// </summary>
        public IEnumerator OnSelectCouroutine()
        {
            RootController.Instance.HideContextualPopup();

            ZappitiController.Instance.ShowMedia(Button);

            yield break;
        }

        public void Refresh() {
            UpdateSelectionBorderLayout();
        }

        /// <summary>
        /// Only the child objects are toggled, so this component and its Update keep running.
        /// Passing the current value does nothing.
        /// </summary>
        public void SetActive(bool val, bool stopRefresh = false) {
            if (IsActive != val) {
                IsActive = val;

                for (int i = 0; i < transform.childCount; i++) {
                    transform.GetChild(i).gameObject.SetActive(val);
                }
            }
        }

        /// <summary>
        /// Displays the region uvRect of a shared atlas texture; RawImage reads uvRect in
        /// normalized 0–1 coordinates.
        /// </summary>
        public void SetTexture(RenderTexture buttonAtlas, Rect uvRect) {
            Image.texture = buttonAtlas;
            Image.uvRect = uvRect;
        }

        /// <summary>
        /// "Front" puts the border above the other children; any other value puts it behind them.
        /// The border starts at alpha 0 when it has a CanvasGroup. Rebind lets the Animator bind to
        /// the newly added "Selection" child.
        /// </summary>
        private void SetSelectionBorder() {
            string selectionBorderPath = MenuSettings.SelectionBorderPrefab;

            if (!string.IsNullOrEmpty(selectionBorderPath)) {
                _selection = GUIHelper.Instanciate(GUIHelper.GetThemedPrefab(selectionBorderPath),gameObject);

                if (MenuSettings.SelectionBorderPosition == "Front") {
                    _selection.transform.SetAsLastSibling();
                }
                else {
                    _selection.transform.SetAsFirstSibling();
                }
                _selection.name = "Selection";
                UpdateSelectionBorderLayout();

                _tweenCanvasAlpha = _selection.AddComponent<TweenCanvasAlpha>();

                if (_selection.GetComponent<CanvasGroup>() != null) {
                    _selection.GetComponent<CanvasGroup>().alpha = 0;
                }

                Animator.Rebind();
            }
        }

        /// <summary>
        /// The anchors stretch the border over the whole tile, and the margin insets each edge.
        /// Left = 5 moves the left edge 5 units inward, and Right = 5 gives offsetMax.x = -5.
        /// Negative margins extend the border outside the tile.
        /// </summary>
        private void UpdateSelectionBorderLayout() {
            if (_selection == null) {
                return;
            }

            var selectionRectTransform = _selection.transform as RectTransform;
            var margin = MenuSettings.SelectionBorderMargin;
            
            selectionRectTransform.anchorMin = Vector2.zero;
            selectionRectTransform.anchorMax = Vector2.one;
            selectionRectTransform.pivot = new Vector2(0.5f, 0.5f);
            selectionRectTransform.offsetMin = new Vector2(margin.Left, margin.Bottom);
            selectionRectTransform.offsetMax = new Vector2(-margin.Right, -margin.Top);
        }

        private void SetButtonShadow() {
            string buttonShadowPath = MenuSettings.ButtonShadowPrefab;

            if (!string.IsNullOrEmpty(buttonShadowPath)) {
                _shadow = GUIHelper.Instanciate(GUIHelper.GetPrefab(buttonShadowPath),gameObject);
                _shadow.transform.SetAsFirstSibling();
                _shadow.name = "Shadow";
                UpdateButtonShadowLayout();
            }
        }

        private void UpdateButtonShadowLayout() {
            if (_shadow == null) {
                return;
            }

            var selectionRectTransform = _shadow.transform as RectTransform;
            // The negative values push every edge of the shadow outside the tile.
            var margin = new Thickness(-17, -12, -17, -22);  // Margin is fixed because of the hardcoded asset
            selectionRectTransform.anchorMin = Vector2.zero;
            selectionRectTransform.anchorMax = Vector2.one;
            selectionRectTransform.pivot = new Vector2(0.5f, 0.5f);
            selectionRectTransform.offsetMin = new Vector2(margin.Left, margin.Bottom);
            selectionRectTransform.offsetMax = new Vector2(-margin.Right, -margin.Top);
        }

        public float GetHeightWithSpacing(){
            
            // The adjusted button height plus one unit, as a fraction of the frame height. An
            // adjusted height of 99 with a frame height of 400 gives 100 / 400 = 0.25.
            return (StageDirectorComponent.AjustWidthHeightToCurrentRenderTextureSize(MenuSettings.ButtonWidth,MenuSettings.ButtonHeight,true).y+1)/StageDirectorComponent.FRAME_SIZE_HEIGHT;
        }

        private void TouchContextualAction(GameObject selected) {

        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Pointer hover selects the tile in the EventSystem, just as keyboard or controller
            // navigation does.
            EventSystem.current.SetSelectedGameObject(this.gameObject);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // The selection is cleared only when it is still this tile, so leaving a tile does not
            // deselect another tile that navigation has moved to.
            if(EventSystem.current.currentSelectedGameObject == gameObject)
            {
                EventSystem.current.SetSelectedGameObject(null);
            }
        }
    }

}
