/*
 * Drives one module tile in the showcase's module scroll list. It fills the tile from a
 * ModulesElement and animates focus by scaling Content between DownScale and full size while
 * fading the icon shader factor and the border. It fades the whole tile in and out when the
 * showcase gains or loses focus. Start subscribes to events on the shared ShowcaseMenuComponent
 * singleton and OnDestroy removes them. In module moving mode, OnMoveModule gives each tile a
 * feedback state that Update reads every frame to wobble the tile or pulse its arrows, and
 * OnMoveModuleEnded returns it to Normal.
 */
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.Theme;
using Assets.Scripts.UI;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListElementModules : AbstractScrollListElementComponent<ModulesElement, ModulesComponent>
        , IPointerEnterHandler
        , IPointerDownHandler
    {
        /// <summary>
        /// Scale of Content when the tile is not focused; focus animations lerp between this and 1,
        /// and moving mode shrinks every tile to it.
        /// </summary>
        public float DownScale = 0.85F;

        /// <summary>
        /// Time multiplier for the moving-mode PingPong; with MaxAngle 5 and speed 26, one swing
        /// from 0 to 5 takes 5/26, about 0.19 s.
        /// </summary>
        public float SpeedValueMovingModule = 26F;

        /// <summary>
        /// Arrow pulse speed; with LengthValueMovingArrows 0.1, a half cycle lasts 0.1/0.5 = 0.2 s.
        /// </summary>
        public float SpeedValueMovingArrows = 0.5F;

        /// <summary>
        /// Extra arrow scale at the top of the pulse, so the arrows range between 1 and 1 + this
        /// value.
        /// </summary>
        public float LengthValueMovingArrows = 0.1F;

        /// <summary>
        /// Wobble range in degrees; UpdateWhenNotSelected centres it on zero, so 5 gives a rotation
        /// between -2.5 and +2.5 degrees about Z.
        /// </summary>
        public float MaxAngle = 5F;

        /// <summary>
        /// Shown only on the tile being moved; while it is, its two arrow children follow the
        /// showcase's arrow status events.
        /// </summary>
        public Transform MovingModeArrows;

        public GameObject MovingModeLeftArrow;

        public GameObject MovingModeRightArrow;

        public Transform Content;

        /// <summary>
        /// When set, Start gives the icon its own material built from this shader, and the focus
        /// animations drive its _Factor between 0 and 1.
        /// </summary>
        public Shader ShaderUsed;

        public GameObject Border;

        public Image Back;

        public Image Icon;

        public Text Label;

        /// <summary>
        /// Current focus or unfocus animation; it is destroyed and replaced on each focus change.
        /// </summary>
        private Anim _anim;

        private ModulesComponent _parent;

        /// <summary>
        /// Random phase offset between 0 and 0.2 s, so tiles in moving mode don't wobble in step.
        /// </summary>
        private float _delay;

        /// <summary>
        /// True from the start of a fade-out until the next fade-in finishes; Select ignores clicks
        /// meanwhile.
        /// </summary>
        private bool _lockClick;

        private Vector2 _savedPosition;

        private TouchReceiverButton _touchReceiverButton;

        /// <summary>
        /// Context handed to the menu bar by TouchContextualAction, typed MainMenuModules.
        /// </summary>
        private MenuBarContextHolder _context;

        /// <summary>
        /// Chooses what Update does each frame; any value other than Normal also makes Focused and
        /// Unfocused return early.
        /// </summary>
        private ModuleElementFeedbackState _feedbackState;

        private bool _focused;

        private void Start()
        {
            // The holder is added at runtime, so every tile carries its own MenuBarContextHolder.
            _context = gameObject.AddComponent<MenuBarContextHolder>();
            _context.ContextType = MenuBarContextsEnum.MainMenuModules;
            MovingModeArrows.gameObject.SetActive(false);
            if (ShaderUsed != null)
            {
                // A separate Material per tile keeps one icon's _Factor from changing the others;
                // 0 is the unfocused look.
                Icon.material = new Material(ShaderUsed);
                Icon.material.SetFloat("_Factor", 0F);
            }

            _feedbackState = ModuleElementFeedbackState.Normal;
            _delay = UnityEngine.Random.Range(0.0F, 0.2F);
            // The tile starts invisible, and EnterAnim fades it in after a delay based on its
            // screen position.
            GetComponent<CanvasGroup>().alpha = 0F;
            _savedPosition = GetComponent<RectTransform>().anchoredPosition;
            EnterAnim();
            // OnDestroy removes these handlers; otherwise the singleton would keep calling into a
            // destroyed tile.
            ShowcaseMenuComponent.Instance.OnFocusIn += EnterAnim;
            ShowcaseMenuComponent.Instance.OnFocusOut += ExitAnim;
            ShowcaseMenuComponent.Instance.OnMoveModule += AddFeedbackForMovingMode;
            ShowcaseMenuComponent.Instance.OnMoveModuleEnded += SetFeedbackToNormal;

            // A theme multiplier of zero hides the border altogether; any other value becomes the
            // border Image's pixelsPerUnitMultiplier.
            if (Border != null)
            {
                ThemeDefinitionLoader theme = new ThemeDefinitionLoader(Business.ZappitiBusiness.Instance.Settings.Theme);
                float multiplier = theme.GetModulesSelectorPixelPerUnitMultiplier();
                if (multiplier == 0)
                    Border.SetActive(false);
                else
                    Border.GetComponent<Image>().pixelsPerUnitMultiplier = multiplier;
            }
        }

        /// <summary>
        /// Handler for OnMoveModuleEnded. Only the tile in MovingModeAndSelected had arrows shown
        /// and subscribed, so only it undoes them; every tile gets full alpha, navigation back and
        /// zero rotation.
        /// </summary>
        private void SetFeedbackToNormal()
        {
            if (_feedbackState == ModuleElementFeedbackState.MovingModeAndSelected)
            {
                MovingModeArrows.gameObject.SetActive(false);
                ShowcaseMenuComponent.Instance.OnUpdateLeftArrowMovingModuleStatus -= MovingModeLeftArrow.SetActive;
                ShowcaseMenuComponent.Instance.OnUpdateRightArrowMovingModuleStatus -= MovingModeRightArrow.SetActive;
                Content.localScale = Vector3.one;
            }

            GetComponent<CanvasGroup>().alpha = 1F;
            _feedbackState = ModuleElementFeedbackState.Normal;
            SetNavigationStatus(true);
            Content.localEulerAngles = Vector3.zero;
        }

        /// <summary>
        /// Per-frame moving-mode feedback; in this class, the Touch states are set only through
        /// SetFeedbackState.
        /// </summary>
        private void Update()
        {
            switch (_feedbackState)
            {
                case ModuleElementFeedbackState.MovingModeAndSelectedTouch:
                    UpdateWhenSelectedTouchMode();
                    break;

                case ModuleElementFeedbackState.MovingModeAndSelected:
                    UpdateWhenSelected();
                    break;

                case ModuleElementFeedbackState.MovingModeButNotSelectedTouch:
                case ModuleElementFeedbackState.MovingModeButNotSelected:
                    UpdateWhenNotSelected();
                    break;
                case ModuleElementFeedbackState.Normal:
                    break;
            }
        }

        private void UpdateWhenSelectedTouchMode()
        {
            // The tile itself is hidden while its scale pulses; angle/20 adds up to MaxAngle/20,
            // so with defaults the scale runs between 0.85 and 0.85 + 0.25 = 1.1.
            GetComponent<CanvasGroup>().alpha = 0F;
            Content.localEulerAngles = Vector3.one;


            float angle = Mathf.PingPong((_delay + Time.time) * SpeedValueMovingModule,
                MaxAngle);

            Content.localScale = Vector3.one * DownScale + Vector3.one * angle / 20;
        }

        private void UpdateWhenSelected()
        {
            // Example with defaults: at Time.time 0.1, PingPong(0.05, 0.1) is 0.05, giving arrow
            // scale 1.05.
            float arrowsScale = 1 + Mathf.PingPong(Time.time * SpeedValueMovingArrows, LengthValueMovingArrows);
            MovingModeArrows.transform.localScale = Vector3.one * arrowsScale;
            GetComponent<CanvasGroup>().alpha = 1;
        }

        private void UpdateWhenNotSelected()
        {
            float angle = Mathf.PingPong((_delay + Time.time) * SpeedValueMovingModule,
                MaxAngle);
            // Subtracting MaxAngle/2 centres the swing: angle 0 gives -2.5 degrees and angle 5
            // gives +2.5 with the default.
            Content.localEulerAngles = new Vector3(0f, 0f, -MaxAngle / 2 + angle);
            Content.localScale = Vector3.one * DownScale;
            // Half alpha marks every tile that is not the one being moved.
            GetComponent<CanvasGroup>().alpha = 0.5f;
        }

        /// <summary>
        /// Handler for OnMoveModule, called on each tile with the tile being moved. All tiles
        /// shrink and lose input; only the moved one shows arrows and subscribes their SetActive to
        /// the showcase's arrow status events.
        /// </summary>
        private void AddFeedbackForMovingMode(ScrollListElementModules moduleElement)
        {
            Content.localScale = new Vector3(DownScale, DownScale, DownScale);
            SetNavigationStatus(false);
            if (moduleElement != this)
            {
                _feedbackState = ModuleElementFeedbackState.MovingModeButNotSelected;
                return;
            }

            _feedbackState = ModuleElementFeedbackState.MovingModeAndSelected;
            MovingModeArrows.gameObject.SetActive(true);
            ShowcaseMenuComponent.Instance.OnUpdateLeftArrowMovingModuleStatus += MovingModeLeftArrow.SetActive;
            ShowcaseMenuComponent.Instance.OnUpdateRightArrowMovingModuleStatus += MovingModeRightArrow.SetActive;
        }

        private void SetNavigationStatus(bool enabled)
        {
            // Turning off both Button and DynamicNavigation keeps the tile from being clicked or
            // navigated to while modules are moved.
            GetComponent<UnityEngine.UI.Button>().enabled = enabled;
            GetComponent<DynamicNavigation>().enabled = enabled;
        }

        /// <summary>
        /// Returns early outside Normal state. Otherwise it records this tile as the showcase's
        /// last selected one, then over 0.1 s grows Content from DownScale to 1 and raises the icon
        /// _Factor and border alpha from 0 to 1; OnFinish snaps to those end values.
        /// </summary>
        public override void Focused()
        {
            if (_feedbackState != ModuleElementFeedbackState.Normal)
            {
                return;
            }

            ShowcaseMenuComponent.Instance.UpdateLastModuleElementSelected(this);
            _focused = true;
            // Destroying the previous Anim stops an unfinished unfocus from fighting over the same
            // scale and alpha.
            if (_anim != null)
                Destroy(_anim);
            _anim = gameObject.AddComponent<Anim>();
            _anim.Duration = 0.1f;
            _anim.OnProgress = p =>
            {
                Content.localScale = Vector3.Lerp(new Vector3(DownScale, DownScale, DownScale), Vector3.one, p);
                if (ShaderUsed != null)
                {
                    Icon.material.SetFloat("_Factor", p);
                }

                if (Border != null)
                {
                    Border.GetComponent<CanvasGroup>().alpha = p;
                }
            };
            _anim.OnFinish = () =>
            {
                if (ShaderUsed != null)
                {
                    Icon.material.SetFloat("_Factor", 1);
                }

                if (Border != null)
                {
                    Border.GetComponent<CanvasGroup>().alpha = 1;
                }

                Content.localScale = Vector3.one;
            };
        }

        /// <summary>
        /// Binds a model to the tile. The GridElement's parent is set to the owner's ViewContent
        /// before RecalculateSize and SetPosition run.
        /// </summary>
        public override void Set(ModulesElement model, int index, ScrollListComponent<ModulesElement, ModulesComponent> parent)
        {
            _parent = parent.DataContext;
            Model = model;
            Index = index;
            ScrollListParent = parent;
            GetComponent<GridElement>().Parent = parent.DataContext.ViewContent;
            RecalculateSize();
            SetPosition(index);

            // With no image, the sprite is left unchanged and the icon is made fully transparent.
            if (model.Image == null)
            {
                Icon.color = new Color(1, 1, 1, 0);
            }
            else
            {
                Icon.color = new Color(1, 1, 1, 1);
                Icon.sprite = model.Image;
            }

            Label.text = model.Module.Text;
            // The label gets the module's raw text, and a LocalizationComponent on the label, if
            // present, is asked to translate it.
            LocalizationComponent localization = Label.GetComponent<LocalizationComponent>();
            if (localization != null)
            {
                localization.Translate(true);
            }
        }

        public void RecalculateSize()
        {
            GetComponent<GridElement>().Recalculate();
        }

        /// <summary>
        /// Mirror of Focused, also skipped outside Normal state. Over 0.1 s it shrinks Content back
        /// to DownScale and fades the icon _Factor and border alpha to 0, then leaves them at those
        /// values.
        /// </summary>
        public override void Unfocused()
        {
            if (_feedbackState != ModuleElementFeedbackState.Normal)
            {
                return;
            }

            _focused = false;
            if (_anim != null)
                Destroy(_anim);
            _anim = gameObject.AddComponent<Anim>();
            _anim.Duration = 0.1f;
            _anim.OnProgress = p =>
            {
                Content.localScale = Vector3.Lerp(new Vector3(DownScale, DownScale, DownScale), Vector3.one, 1F - p);
                Icon.material.SetFloat("_Factor", 1F - p);
                if (Border != null)
                {
                    Border.GetComponent<CanvasGroup>().alpha = 1F - p;
                }
            };
            _anim.OnFinish = () =>
            {
                Content.localScale = new Vector3(DownScale, DownScale, DownScale);
                if (Border != null)
                {
                    Border.GetComponent<CanvasGroup>().alpha = 0F;
                }

                Icon.material.SetFloat("_Factor", 0);
            };
        }

        /// <summary>
        /// Fade-in run at Start and on OnFocusIn. The delay grows with the tile's screen x: x = 960
        /// on a 1920-wide screen gives 0.5 / 2.8, about 0.18 s, so tiles further right appear
        /// later. Alpha follows the showcase's AnimCurve over 0.4 s, and finishing clears
        /// _lockClick.
        /// </summary>
        private void EnterAnim()
        {
            Camera mainCamera = RootController.Instance.MainCamera;
            Vector2 initPos = _savedPosition + new Vector2(1000, 0);
            Vector2 screenPoint
                = RectTransformUtility.WorldToScreenPoint(null, transform.position);
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Delay = Math.Abs(screenPoint.x) / Screen.width / 2.8f;
            anim.Duration = 0.4f;
            anim.OnStart = () =>
            {
                GetComponent<CanvasGroup>().alpha = 0F;
            };
            anim.OnProgress = p =>
            {
                GetComponent<CanvasGroup>().alpha =
                    ShowcaseMenuComponent.Instance.AnimCurve.Evaluate(p);
            };
            anim.OnFinish = () =>
            {
                GetComponent<CanvasGroup>().alpha = 1F;
                _lockClick = false;
            };
        }

        /// <summary>
        /// Fade-out on OnFocusOut. It locks clicks at once and re-saves the anchored position, then
        /// after the same position-based delay plays the AnimCurve backwards over 0.4 s, ending at
        /// alpha 0.
        /// </summary>
        private void ExitAnim()
        {
            _lockClick = true;
            _savedPosition = GetComponent<RectTransform>().anchoredPosition;
            Vector2 initPos = _savedPosition + new Vector2(-500, 0);
            Vector2 screenPoint
                = RectTransformUtility.WorldToScreenPoint(null, transform.position);
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Delay = Math.Abs(screenPoint.x) / Screen.width / 2.8f;
            anim.Duration = 0.4f;
            anim.OnStart = () =>
            {
                GetComponent<CanvasGroup>().alpha = 1F;
            };
            anim.OnProgress = p =>
            {
                GetComponent<CanvasGroup>().alpha =
                    ShowcaseMenuComponent.Instance.AnimCurve.Evaluate(1f - p);
            };
            anim.OnFinish = () =>
            {
                GetComponent<CanvasGroup>().alpha = 0F;
            };
        }

        /// <summary>
        /// Click handler. It does nothing in moving mode or while clicks are locked; otherwise it
        /// records this tile and opens the module's menu as public or private according to its
        /// action, and other actions do nothing here.
        /// </summary>
        public void Select()
        {
            if (ShowcaseMenuComponent.Instance.MovingModuleMode())
            {
                return;
            }

            if (_lockClick)
            {
                return;
            }

            ShowcaseMenuComponent.Instance.UpdateLastModuleElementSelected(this);
            switch (Model.Module.Action)
            {
                case Renvetec.Api.Common.ModuleActionType.Menu:
                    ShowcaseMenuComponent.Instance.ShowMenu(Model.Module.Id, Renvetec.Api.Common.MenuType.Public);
                    break;
                case Renvetec.Api.Common.ModuleActionType.OpenPrivateMenu:
                    ShowcaseMenuComponent.Instance.ShowMenu(Model.Module.Id, Renvetec.Api.Common.MenuType.Private);
                    break;
            }
        }

        /// <summary>
        /// Sets the state Update reads, without the arrow, scale or navigation changes
        /// AddFeedbackForMovingMode makes.
        /// </summary>
        public void SetFeedbackState(ModuleElementFeedbackState targetState)
        {
            _feedbackState = targetState;
        }

        private void OnContextualSelect()
        {
            if (ShowcaseMenuComponent.Instance.MovingModuleMode())
            {
                return;
            }

            // The selection is recorded before TouchContextualAction, which checks moving mode
            // again itself.
            ShowcaseMenuComponent.Instance.UpdateLastModuleElementSelected(this);
            TouchContextualAction();
        }

        /// <summary>
        /// Toggles the menu bar: if it is visible it is toggled with no context, otherwise it is
        /// opened with this tile's MainMenuModules context.
        /// </summary>
        public void TouchContextualAction()
        {
            if (ShowcaseMenuComponent.Instance.MovingModuleMode())
            {
                return;
            }

            if (RootController.Instance.MenuBar.IsVisible == true)
            {
                RootController.Instance.MenuBar.Toogle(null, false);
            }
            else
            {
                RootController.Instance.MenuBar.Toogle(_context, false);
            }
        }

        /// <summary>
        /// Removes all six handlers from the shared singleton; in C#, removing a delegate that was
        /// never added, as with the arrow handlers on most tiles, has no effect.
        /// </summary>
        private void OnDestroy()
        {
            ShowcaseMenuComponent.Instance.OnFocusIn -= EnterAnim;
            ShowcaseMenuComponent.Instance.OnFocusOut -= ExitAnim;
            ShowcaseMenuComponent.Instance.OnMoveModule -= AddFeedbackForMovingMode;
            ShowcaseMenuComponent.Instance.OnMoveModuleEnded -= SetFeedbackToNormal;
            ShowcaseMenuComponent.Instance.OnUpdateLeftArrowMovingModuleStatus -= MovingModeLeftArrow.SetActive;
            ShowcaseMenuComponent.Instance.OnUpdateRightArrowMovingModuleStatus -= MovingModeRightArrow.SetActive;
        }

        public void OnPointerEnter(PointerEventData eventData)
        { // While Module Moving Mode is enable this event must do nothing. Comportement is managed by Update.
            if (!ShowcaseMenuComponent.Instance.MovingModuleMode())
            { // While Module Moving mode is disable
                ScrollListParent.SelectedItem = this;
            }
            else
            { // While Module Moving mode is enable
                ManageOnEnterWhileMovingModuleEnabled();
            }
        }

        /// <summary>
        /// Pointer down goes to the same moving-mode handler that pointer enter uses in moving
        /// mode.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            ManageOnEnterWhileMovingModuleEnabled();
        }

        private void ManageOnEnterWhileMovingModuleEnabled()
        {
            ShowcaseMenuComponent.Instance.MovingModuleMode();
        }
    }
}
