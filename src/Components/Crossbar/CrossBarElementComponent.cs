/*
 * Represents one item in the crossbar's vertical column. It takes a MenuBarItem, sets its icon,
 * label and click behaviour by item type, and animates its own fade and its moves between layout
 * slots. CrossBarComponent drives it through InitItem, SetGridHandler, SetGridData, SetActive and
 * SetSelected, and calls GetPopup or OnClick on submit. Each frame, Update advances the fade and
 * movement timers. For Tasks and ScrapErrors items it also refreshes the label about once a second
 * from controller state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.UI;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Business;

namespace Assets.Scripts.Components.Crossbar
{
    public class CrossBarElementComponent : MonoBehaviour
    {
        /// <summary>
        /// Seconds a slot-to-slot move takes. UpdateAnimations divides its timer by this, and Lerp
        /// holds the destination once it is reached.
        /// </summary>
        public const float MovementAnimationDuration = 0.2f;
        /// <summary>
        /// Seconds a fade in or out takes, used the same way as the movement duration.
        /// </summary>
        public const float FadeAnimationDuration = 0.1f;

        #region Serialized Variables

        [SerializeField] private Color _highlightedTextColor;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _text;
        [SerializeField] private GameObject _loading;

        /// <summary>
        /// Images whose materials drive the loading spinner through the shader's _Run float.
        /// </summary>
        [SerializeField] private Image[] _imagesLoading;

        #endregion

        #region Private Variables

        private string _spriteResource;
        private string _textData;
        private MenuBarItemTypes _elementType;
        /// <summary>
        /// Once-a-second throttle for the Tasks and ScrapErrors label refresh. An element has a
        /// single type, so only one of those methods advances it.
        /// </summary>
        private float _timerUpdateCheck;
        private Popup _popup;
        /// <summary>
        /// Set after the first SetLoadingAnimation call, once each image has its own material copy.
        /// </summary>
        private bool _loadingMaterialsCopied;

        private bool _active;
        private bool _animateActive;
        private float _timerActive;

        private bool _animateMovement;
        private Vector2 _oriPos;
        private Vector2 _oriScale;
        private Vector2 _desPos;
        private Vector2 _desScale;
        private float _timerMovement;

        /// <summary>
        /// Click action set during InitItem according to item type. Popup-type items get none here,
        /// since submit opens their popup instead.
        /// </summary>
        private event Action _onClick;

        #endregion

        #region Method
        private void Start()
        {
            CheckReferences();

            // Start makes the element transparent; a fade started by SetActive(true, true) raises
            // the alpha again in UpdateAnimations.
            GetComponent<CanvasGroup>().alpha = 0;
        }

        private void CheckReferences()
        {

            ComponentHelper.CheckReferences(gameObject,
            _icon,
            _text,
            _loading,
            _imagesLoading
         );
        }

        public void InitItem(MenuBarItem item)
        {
            // A null item shows a red error label in place of an icon and gets no click action.
            if (item == null)
            {
                ElementInvalid();
                return;
            }

            _spriteResource = item.LogoResources;
            _textData = item.Label;
            _elementType = item.ItemType;

            InitElementBasedOnElementType(item);

            // Refresh loads the icon and translates the label, so the fields above must be set
            // first.
            Refresh();
        }

        private void ElementInvalid()
        {
            _icon.enabled = false;
            _loading.SetActive(false);
            _text.text = "/!\\ Invalid Element /!\\";
            _text.color = Color.red;
        }

        private void InitElementBasedOnElementType(MenuBarItem item)
        {
            switch (_elementType)
            {
                // Popup-style types share InitElementAsPopup, which gives them a popup instead of
                // a click action. Default and any other type forward the item's OnClick.
                case MenuBarItemTypes.Toggle: InitElementAsToggle(item); break;
                case MenuBarItemTypes.Tasks: InitElementAsTasks(item); break;
                case MenuBarItemTypes.Popup:
                case MenuBarItemTypes.SortButton:
                case MenuBarItemTypes.SlideshowTransitionTypeButton:
                case MenuBarItemTypes.SlideshowSpeedButton:
                case MenuBarItemTypes.ChooseUpdateSourceButton:
                    InitElementAsPopup(item); break;
                case MenuBarItemTypes.Default:
                default: _onClick += item.OnClick; break;
            }
        }

        private void InitElementAsTasks(MenuBarItem item)
        {
            // A Tasks item swaps its icon for the loading spinner, which stays stopped until
            // UpdateAsTasksButton finds running tasks.
            _icon.enabled = false;
            SetLoadingAnimation(false);
            _loading.SetActive(true);

            _onClick += item.OnClick;
        }

        private void InitElementAsPopup(MenuBarItem item)
        {
            // A Popup component is added to this element for every popup-type item, displayed over
            // the root canvas.
            _popup = gameObject.AddComponent<Popup>();
            _popup.DisplayTarget = RootController.Instance.Canvas.gameObject;
            switch (_elementType)
            {
                case MenuBarItemTypes.SortButton:
                    _popup.LookforTextInChildren = false;

                    // The sort button uses the sort component's popup in place of the one just
                    // added. Choosing a value passes the key to the controller and relabels this
                    // element with the selected value.
                    _popup = ZappitiController.Instance.SortComponent.Popup;
                    _popup.SelectedValueChanged += delegate (string key)
                    {
                        ZappitiController.Instance.OnSortMethodChanged(key);
                        _textData = _popup.SelectedValue.ToString();
                        Refresh();
                    };
                    _textData = _popup.SelectedValue.ToString();

                    break;

                case MenuBarItemTypes.ChooseUpdateSourceButton:

                    var updateHelper = UpdateHelperFactory.Create();

                    // A channel chosen in this popup is passed to the update helper, which also
                    // fills the popup's choices.
                    _popup.SelectedValueChanged += (key) => { updateHelper.SetVersionChannel(key); };

                    updateHelper.InitChooseChannelSourcePopUp(_popup);

                    break;
            }
        }

        private void InitElementAsToggle(MenuBarItem item)
        {
            // The icon mirrors the current toggle state, checked or unchecked.
            if (item.IsOn())
            {
                _spriteResource = "ContextualViews/icons/96x96/icones-barre-haut-case-cochee-96x96";
            }
            else
            {
                _spriteResource = "ContextualViews/icons/96x96/icones-barre-haut-case-non-cochee-96x96";
            }

            _onClick += (() =>
            {
                // A click flips the value, then reads IsOn again so the icon shows the state the
                // item actually ended up in.
                item.OnToggleValueChange(!item.IsOn());

                _spriteResource = item.IsOn() ? "ContextualViews/icons/96x96/icones-barre-haut-case-cochee-96x96" : "ContextualViews/icons/96x96/icones-barre-haut-case-non-cochee-96x96";

                Refresh();
            });
        }

        private void Update()
        {
            UpdateAnimations();
            UpdateAsTasksButton();
            UpdateAsScasErrorButton();
        }

        private void UpdateAnimations()
        {
            // The fade moves alpha from 0 to 1 (or 1 to 0) over FadeAnimationDuration; 0.05 s in
            // gives 0.5. The timer keeps counting up to 1 s, but Lerp holds the end value.
            if (_animateActive && _timerActive < 1)
            {
                _timerActive += Time.deltaTime;

                if (_active)
                {
                    GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, _timerActive / FadeAnimationDuration);
                }
                else
                {
                    GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1, 0, _timerActive / FadeAnimationDuration);
                }
            }

            if (_animateMovement && _timerMovement < 1)
            {
                _timerMovement += Time.deltaTime;

                // Interpolates relative position and scale from where the element was when
                // SetGridData ran to the new slot, then asks the layout to recompute.
                GetComponent<LayoutGridElement>().RelativePosition = Vector2.Lerp(_oriPos, _desPos, _timerMovement / MovementAnimationDuration);
                GetComponent<LayoutGridElement>().RelativeScale = Vector2.Lerp(_oriScale, _desScale, _timerMovement / MovementAnimationDuration);
                GetComponent<LayoutGridElement>().Recalculate();
            }
        }


        private void UpdateAsTasksButton()
        {
            if (_elementType != MenuBarItemTypes.Tasks)
            {
                return;
            }

            // The label refreshes only once more than one second has built up, then the timer
            // resets.
            _timerUpdateCheck += Time.deltaTime;

            if (_timerUpdateCheck <= 1)
            {
                return;
            }

            var count = 0;

            // The shown count is the controller's task count plus one while an internal scan runs;
            // 2 tasks during a scan show 3.
            count += ZappitiController.Instance.CurrentState.TaskCount;

            if (ZappitiBusiness.Instance.InternalScan)
            {
                count++;
            }

            if (count > 0)
            {
                SetLoadingAnimation(true);
                _text.text = string.Format(LocalizationComponent.TranslateText("CrossBar.CurrentTasks"), count);
            }
            else
            {
                SetLoadingAnimation(false);
                _text.text = string.Format(LocalizationComponent.TranslateText("CrossBar.NoTasks"));
            }


            _timerUpdateCheck = 0;
        }

        private void SetLoadingAnimation(bool value)
        {
            foreach (Image image in _imagesLoading)
            {
                if (!_loadingMaterialsCopied)
                {
                    // Instantiate copies the material, so setting _Run affects only this element's
                    // images and not others sharing the material.
                    image.material = Instantiate(image.material);
                }
                image.material.SetFloat("_Run", value ? 1 : 0);
            }
            _loadingMaterialsCopied = true;
        }

        private void UpdateAsScasErrorButton()
        {
            if (_elementType != MenuBarItemTypes.ScrapErrors)
            {
                return;
            }

            _timerUpdateCheck += Time.deltaTime;

            if (_timerUpdateCheck <= 1)
            {
                return;
            }

            var errorCount = ZappitiController.Instance.MediaScasErrorCount;

            if (errorCount > 0)
            {
                _text.text = string.Format(LocalizationComponent.TranslateText("MainToScrap.Text"), errorCount);
            }
            else
            {
                _text.text = LocalizationComponent.TranslateText("MainToScrap.Empty");
            }


            _timerUpdateCheck = 0;
        }

        #endregion

        #region Interface

        public string GetData()
        {
            return _textData;
        }

        public Popup GetPopup()
        {
            return _popup;
        }

        public void OnClick()
        {
            _onClick?.Invoke();
        }

        public bool IsActive()
        {
            return _active;
        }

        #endregion

        #region Animations

        public void SetActive(bool active, bool animate)
        {
            // A repeat call with the same state is ignored, so a running fade is not restarted.
            if (_active == active)
            {
                return;
            }

            _active = active;
            _animateActive = animate;

            if (_animateActive)
            {
                _timerActive = 0;
            }
            else
            {
                // Without animation the alpha snaps to its end value.
                GetComponent<CanvasGroup>().alpha = active ? 1 : 0;
            }
        }

        private void Refresh()
        {
            // An empty resource leaves the current icon as it is.
            if (!string.IsNullOrEmpty(_spriteResource))
            {
                StartCoroutine(SetSprite(_spriteResource));
            }

            _text.text = LocalizationComponent.TranslateText(_textData);
        }

        public void SetGridHandler(LayoutGridHandler handler)
        {
            LayoutGridElement lge = GetComponent<LayoutGridElement>();

            if (lge == null)
            {
                return;
            }

            lge.Handler = handler;
        }

        public void SetGridData(Vector2 position, Vector2 scale, bool animate = false)
        {
            LayoutGridElement lge = GetComponent<LayoutGridElement>();

            if (lge == null)
            {
                return;
            }

            // Only visible elements animate their move. Hidden ones jump straight to the new slot,
            // so they are already in place when they fade in.
            _animateMovement = animate && _active;

            _oriPos = lge.RelativePosition;
            _oriScale = lge.RelativeScale;
            _desPos = position;
            _desScale = scale;

            if (_animateMovement)
            {
                _timerMovement = 0;
            }
            else
            {
                lge.RelativePosition = _desPos;
                lge.RelativeScale = _desScale;
                lge.Recalculate();
            }
        }

        public void SetSelected(bool value)
        {
            _text.color = value ? _highlightedTextColor : Color.white;
            // The selected element's text is highlighted and slightly taller: 0.45 of the relative
            // height against 0.4.
            _text.GetComponent<LayoutGridTextElement>().RelativeHeight = value ? 0.45f : 0.4f;
            _text.GetComponent<LayoutGridTextElement>().Recalculate();
        }

        protected IEnumerator SetSprite(string iconName)
        {
            // The icon stays hidden until the sprite loads, and stays transparent if the bundle
            // returns no sprite.
            _icon.color = new Color(1f, 1f, 1f, 0.0f);
            Sprite s = null;

            yield return ZappitiBusiness.Instance.GetSpriteFromBundle(iconName, (sprite) => { s = sprite; });
            if (s != null)
            {
                _icon.sprite = s;
                _icon.color = new Color(1f, 1f, 1f, 1f);
            }

            _icon.preserveAspect = true;
        }

        #endregion
    }
}
