/*
 * Loads a showcase module from ZappitiClient and shows its menu buttons as a horizontal scroll
 * list with a moving selector frame. Start links the selector back to this component and then runs
 * RetrieveShowcaseModule, which fetches the module, maps its action to a MenuType, sets the title
 * and chains into GetMenuCoroutine. On success, Init fills ScrollShowcase from the menu's buttons;
 * a failed or empty result goes through ShowContentIsEmpty, which fades in the empty overlay and
 * hands focus down. ZappitiController is held in LoadingMenu while this runs. Update watches the
 * layout size and lays out the list and selector again whenever it changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Theme;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Button = Renvetec.Api.Common.Button;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// One scroll-list entry, built by Init from a menu Button: Media keeps the source button,
    /// Title is the display text with any episode prefix, and Image is the button's Background.
    /// </summary>
    public class ShowcaseModuleElement
    {
        public Button Media { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
    }

    public class ShowcaseModuleComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public AnimationCurve AnimCurveBlinkRefresh;
        public Image ImageWhiteRefresh;

        public GameObject ShowcaseModulePrefab;
        public ScrollListShowcaseModule ScrollShowcase;

        /// <summary>
        /// Update polls this object's GridElement size every frame to detect layout changes.
        /// </summary>
        public RectTransform ViewContent;

        public Transform Content;
        public ShowcaseSelectorComponent Selector;

        public Text Title;

        /// <summary>
        /// The overlay's alpha also serves as its shown or hidden state: Init and
        /// ShowContentIsEmpty compare it against exactly 1 and exactly 0.
        /// </summary>
        public CanvasGroup ShowcaseEmptyCanvasGroup;

        /// <summary>
        /// Falls back to the default MenuName while no menu has been loaded.
        /// </summary>
        public MenuName Name
        {
            get
            {
                return _menu == null ? default(MenuName) : _menu.Name;
            }
        }

        public MenuCode Code
        {
            get
            {
                return _menu.Code;
            }
        }

        public Renvetec.Api.Common.Menu Menu
        {
            get
            {
                return _menu;
            }
        }

        public float AnimDurationRefreshContent = 0.4f;
        /// <summary>
        /// Kept so that a new seek can finish the scroll animation still running before it attaches
        /// its own.
        /// </summary>
        private Anim _scrollAnim;
        private Renvetec.Api.Common.Menu _menu;

        /// <summary>
        /// The selector is linked to this component before loading, because Init and Resize call
        /// Selector.SetTarget, which reaches the scroll list through that link.
        /// </summary>
        private IEnumerator Start()
        {
            Selector.ShowcaseModuleParent = this;

            yield return StartCoroutine(RetrieveShowcaseModule());
        }

        /// <summary>
        /// Starts at zero, so the first frame with a nonzero layout size triggers a Resize.
        /// </summary>
        private Vector2 _lastSize;
        private void Update()
        {
            // The size is read again after Resize, so _lastSize holds the value as it stands once
            // the resize has run.
            if (ViewContent.GetComponent<GridElement>().GetCalculatedSize() != _lastSize)
            {
                Resize();
                _lastSize = ViewContent.GetComponent<GridElement>().GetCalculatedSize();
            }
        }

        /// <summary>
        /// Order matters here. Each pooled element recomputes its size first, and the prefab size
        /// and content extent are then updated from those sizes. The scroll is put back to its
        /// start, and only after that are positions recomputed and the selector resized and moved
        /// to the first element.
        /// </summary>
        private void Resize()
        {
            if (ScrollShowcase == null || ScrollShowcase.GetPool() == null)
            {
                return;
            }

            foreach (AbstractScrollListElementComponent<ShowcaseModuleElement, ShowcaseModuleComponent> item in ScrollShowcase.GetPool())
            {
                item.GetComponent<ScrollListElementShowcaseModule>().RecalculateSize();
            }

            UpdateShowcaseScrollPrefabSize();
            ScrollShowcase.ForceRecalculateContent();
            ScrollShowcase.ScrollRect.horizontalNormalizedPosition = 0;
            ScrollShowcase.ForceRecalculatePositions();
            Selector.RecalculateAspectRatio();
            Selector.SetTarget(0);
           
        }
      
        public IEnumerator RetrieveShowcaseModule()
        {
            // On any early exit below, the state is set back to Ready before leaving.
            ZappitiController.Instance.ControllerState = ControllerState.LoadingMenu;

            // Stays null if the client never invokes the callback, and the check below handles
            // that the same way as an error code.
            ModuleShowcaseResult moduleShowcaseResult = null;

            yield return StartCoroutine(ZappitiClient.GetShowcaseModule(
                (result) =>
                {               
                    moduleShowcaseResult = result;
                }
            ));

            if (moduleShowcaseResult == null || moduleShowcaseResult.ErrorCode != ErrorCode.Success)
            {
                Debug.LogError("Something went wrong when retrieving showcase module : " + (moduleShowcaseResult == null ? "null" : moduleShowcaseResult.ErrorCode.ToString()));
                ZappitiController.Instance.ControllerState = ControllerState.Ready;
                yield break;
            }

            MenuType menuType;

            // A missing ModuleShowcase yields null and falls to default, which stops the load
            // and shows the empty state.
            switch (moduleShowcaseResult.ModuleShowcase?.Action)
            {
                case ModuleActionType.Menu:
                    menuType = MenuType.Menu;
                    break;
                case ModuleActionType.Movie:
                    menuType = MenuType.Movie;
                    break;
                default:
                    ShowContentIsEmpty();
                    ZappitiController.Instance.ControllerState = ControllerState.Ready;
                    yield break;
            }

            // The title is set before the menu request; if that request fails, ShowContentIsEmpty
            // overwrites it with the empty-state text.
            SetTitle(moduleShowcaseResult.ModuleShowcase.Text);

            // GetMenuCoroutine ending early stops only that inner coroutine, so the state below is
            // still set to Ready whether or not the menu loaded.
            yield return StartCoroutine(GetMenuCoroutine(moduleShowcaseResult.ModuleShowcase.Id, menuType));

            ZappitiController.Instance.ControllerState = ControllerState.Ready;
        }

        /// <summary>
        /// A null result and a non-success error code both end in the empty state. Only a
        /// successful result stores _menu and runs Init, so on failure _menu keeps its previous
        /// value.
        /// </summary>
        public IEnumerator GetMenuCoroutine(Guid targetId, MenuType menuType)
        {
            MenuResult menu = null;

            // The parental-control flag is read at request time and passed along with the target
            // id and menu type.
            yield return StartCoroutine(ZappitiClient.GetMenu(targetId, menuType, ZappitiBusiness.Instance.IsParentalControlActive, (result) =>
            {
                menu = result;
            }));

            if (menu == null)
            {
                ShowContentIsEmpty();
                Debug.LogError("Error while retrieving menu. Result not received.");
                yield break;
            }
            else if (menu.ErrorCode != ErrorCode.Success)
            {
                ShowContentIsEmpty();
                Debug.LogError("Error while retrieving menu. " + menu.ErrorCode);
                yield break;
            }
            _menu = menu.Menu;
            Init();
        }

        /// <summary>
        /// Expects _menu to be set. The scroll list is initialized and padded before any element is
        /// added. A menu whose Buttons is null adds nothing, and the IsEmpty check below then sends
        /// it to the empty state.
        /// </summary>
        private void Init()
        {
            ScrollShowcase.Init(ShowcaseModulePrefab, this);
            ApplyPaddingValuesToShowcaseScroll();
            List<ShowcaseModuleElement> elements = new List<ShowcaseModuleElement>();

            if (_menu.Buttons != null)
            {
                foreach (Button b in _menu.Buttons)
                {
                    string t;

                    // With an episode, the title reads "episode : text": Episode "3" and Text
                    // "Pilot" give "3 : Pilot". Otherwise the text is used as it is.
                    if (!String.IsNullOrEmpty(b.Episode))
                    {
                       t = String.Format("{0} : {1}", b.Episode, b.Text);
                    }
                    else
                    {
                        t = b.Text;
                    }

                    elements.Add(new ShowcaseModuleElement()
                    {
                        Media = b,
                        Title = t,
                        Image = b.Background
                    });
                }

                ScrollShowcase.Add(elements.ToArray());
            }
            if (ScrollShowcase.IsEmpty)
            {
                ShowContentIsEmpty();
                return;
            }
            UpdateShowcaseScrollPrefabSize();
            // From here on, each seek in the scroll list runs AnimTransition to scroll the view.
            ScrollShowcase.OnSeek = AnimTransition;
            Selector.SetTarget(0);
            RefreshContentAnimation();

            // The comparison is exact, so the fade-out runs only when the overlay is fully shown.
            if(ShowcaseEmptyCanvasGroup.alpha == 1)
            {
                FadeOutShowcaseEmptyImage();
            }

            ShowcaseMenuComponent.Instance.FocusUp();
        }

        /// <summary>
        /// Mirrors the tail of Init. The overlay fades in only when its alpha is exactly 0, the
        /// title is replaced by the translated empty message, the selector hides and focus moves
        /// down.
        /// </summary>
        private void ShowContentIsEmpty()
        {
            if(ShowcaseEmptyCanvasGroup.alpha == 0)
            {
                FadeInShowcaseEmptyImage();
            }
            Title.text = LocalizationComponent.TranslateText("Showcase.ContentIsEmpty");
            Selector.Hide();
            ShowcaseMenuComponent.Instance.FocusDown();
        }

        #region Animations

        /// <summary>
        /// The white overlay's alpha follows AnimCurveBlinkRefresh over AnimDurationRefreshContent.
        /// The finish handler forces it back to 0, whatever value the curve ends on.
        /// </summary>
        private void RefreshContentAnimation()
        {
            Anim refreshAnim = gameObject.AddComponent<Anim>();
            refreshAnim.Duration = AnimDurationRefreshContent;

            refreshAnim.OnProgress = (p) =>
            {
                ImageWhiteRefresh.GetComponent<Image>().color = new Color(1, 1, 1, AnimCurveBlinkRefresh.Evaluate(p));
            };
            refreshAnim.OnFinish = () =>
            {
                ImageWhiteRefresh.GetComponent<Image>().color = new Color(1, 1, 1, 0);
            };
        }

        /// <summary>
        /// Each call adds a new Anim component. The finish handler pins alpha to exactly 1, the
        /// value Init checks before fading the overlay out.
        /// </summary>
        private void FadeInShowcaseEmptyImage()
        {
            Anim refreshAnim = gameObject.AddComponent<Anim>();
            refreshAnim.Duration = 0.5f;

            refreshAnim.OnProgress = (p) =>
            {
                ShowcaseEmptyCanvasGroup.alpha = p;
            };
            refreshAnim.OnFinish = () =>
            {
                ShowcaseEmptyCanvasGroup.alpha = 1;
            };
        }

        /// <summary>
        /// The finish handler pins alpha to exactly 0, the value ShowContentIsEmpty checks before
        /// fading the overlay in.
        /// </summary>
        private void FadeOutShowcaseEmptyImage()
        {
            Anim refreshAnim = gameObject.AddComponent<Anim>();
            refreshAnim.Duration = 0.5f;

            refreshAnim.OnProgress = (p) =>
            {
                ShowcaseEmptyCanvasGroup.alpha = 1- p;
            };
            refreshAnim.OnFinish = () =>
            {
                ShowcaseEmptyCanvasGroup.alpha = 0;
            };
        }


        /// <summary>
        /// Maps a seek offset to a reversed normalized scroll position: pos 300 of totalLength 1200
        /// gives 0.25, so the view scrolls to 1 - 0.25 = 0.75. Offsets outside the length clamp to
        /// 0 or 1. The start point is read from the current scroll position, and any earlier scroll
        /// animation has its finish handler invoked before the new one is attached.
        /// </summary>
        private void AnimTransition(float pos, float totalLength)
        {
            float begin = ScrollShowcase.ScrollRect.horizontalNormalizedPosition;
            float destinationNormalized = 1 - Mathf.Clamp(pos / totalLength, 0, 1);
            if (_scrollAnim != null)
            {
                _scrollAnim.OnFinish.Invoke();
            }

            _scrollAnim = ScrollShowcase.ScrollRect.gameObject.AddComponent<Anim>();
            _scrollAnim.Duration = ShowcaseMenuComponent.Instance.AnimDuration;

            _scrollAnim.OnProgress = (p) =>
            {
                ScrollShowcase.ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(begin, destinationNormalized, ShowcaseMenuComponent.Instance.AnimCurve.Evaluate(p));
            };
            _scrollAnim.OnFinish = () =>
            {
                ScrollShowcase.ScrollRect.horizontalNormalizedPosition = destinationNormalized;
            };
        }

        #endregion

        #region Utils

        public void Clear()
        {
            ScrollShowcase.Clear();
        }

        /// <summary>
        /// Skipped while the list is empty; otherwise the item prefab's GridElement size becomes
        /// the list's prefab size.
        /// </summary>
        private void UpdateShowcaseScrollPrefabSize()
        {
            if (ScrollShowcase.IsEmpty)
            {
                return;
            }

            ScrollShowcase.UpdatePrefabSize(ScrollShowcase.ItemPrefab.GetComponent<GridElement>().GetCalculatedSize());
        }

        /// <summary>
        /// Left and right padding are each 0.69 of one cell width, truncated to int. A calculated
        /// width of 1920 over 6 cells gives 320 per cell, and 0.69 × 320 = 220.8 is stored as 220.
        /// </summary>
        private void ApplyPaddingValuesToShowcaseScroll()
        {
            GridElement g = ScrollShowcase.GetComponent<GridElement>();
            ScrollShowcase.Padding.left = (int)(0.69f * g.GetCalculatedSize().x / g.HorizontalCells);
            ScrollShowcase.Padding.right = (int)(0.69f * g.GetCalculatedSize().x / g.HorizontalCells);
        }

        /// <summary>
        /// Does nothing without a Title. When the Title object has a LocalizationComponent, that
        /// component is asked to translate after the text is set, so translation runs on the newly
        /// assigned text.
        /// </summary>
        public void SetTitle(string text)
        {
            if (Title == null)
            {
                return;
            }

            Title.text = text;
            LocalizationComponent l = Title.GetComponent<LocalizationComponent>();

            if (l != null)
            {
                l.Translate(true);
            }
        }

        #endregion
        #region Pointer events


        /// <summary>
        /// Hovering gives focus to the showcase unless a module is being moved.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (ShowcaseMenuComponent.Instance.MovingModuleMode())
            {
                return;
            }

            ShowcaseMenuComponent.Instance.FocusUp();
        }


        /// <summary>
        /// Leaving clears the remembered selected element and drops area focus, even in
        /// module-moving mode.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            ShowcaseMenuComponent.Instance.UpdateLastShowcaseElementSelected(null);

            ShowcaseMenuComponent.Instance.NoAreaFocus();
        }

        #endregion
    }
}
