/*
 * Scroll-list element for one showcase module entry. Set binds a model and an index, sizes and
 * positions the element, shows its title and loads its image from the sprite buffer or by
 * download. Focused and Unfocused animate Content between its original relative size and 1.08
 * times that size, and BackText between its two heights, using ShowcaseMenuComponent's duration
 * and curve. Start subscribes to the menu's OnFocusIn and OnFocusOut to fade the element in and
 * out, and OnDestroy unsubscribes. While the menu is in module-moving mode, selecting, contextual
 * selecting and hovering do nothing.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.MenuBar;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListElementShowcaseModule : AbstractScrollListElementComponent<ShowcaseModuleElement, ShowcaseModuleComponent>, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler {

        public Transform Content;
        public Image TargetImage;
        public GameObject NoPicture;
        public Text DataText;
        public GridElement BackText;

        /// <summary>
        /// Relative heights given to BackText when unfocused and focused. Its relative width stays
        /// at 1.
        /// </summary>
        public float BackTextUnfocused = .3f;
        public float BackTextFocused = .4f;

        /// <summary>
        /// Size passed to the sprite buffer lookup and store. downloadHeight is the height
        /// requested from the download.
        /// </summary>
        const int imageWidth = 491;
        const int imageHeight = 307;
        const int downloadHeight = 307;

        /// <summary>
        /// Holds only the current focus or unfocus animation, so either can replace the other
        /// midway. Fade and art animations are separate Anim components.
        /// </summary>
        private Anim _anim;
        private string _title;
        private ShowcaseModuleComponent _parent;
        private Coroutine _coroutineImageLoader;
        private TouchReceiverButton _touchReceiverButton;
        private MenuBarContextHolder _context;
        /// <summary>
        /// Content's relative size, captured on the first Set. Vector2.zero means it has not been
        /// captured yet, and later Sets do not refresh it.
        /// </summary>
        private Vector2 _originRelativeSize;

        private void Start()
        {
            _context = gameObject.AddComponent<MenuBarContextHolder>();
            _context.ContextType = MenuBarContextsEnum.MainMenuShowcaseModule;
            ShowcaseMenuComponent.Instance.OnFocusIn += FadeIn;
            ShowcaseMenuComponent.Instance.OnFocusOut += FadeOut;
        }

        public override void Focused()
        {
            // Registers this element with the menu as the last selected showcase element.
            ShowcaseMenuComponent.Instance.UpdateLastShowcaseElementSelected(this);

            // Moved last among its siblings so it draws above its neighbours while enlarged.
            transform.SetAsLastSibling();

            DataText.gameObject.GetComponent<LongTextHelper>().AnimationActive = true;
            // UsePercent stays on while the animation runs, and OnFinish turns it off again.
            DataText.gameObject.GetComponent<GridElementText>().UsePercent = true;

            if (_anim != null)
            {
                // Destroys the running focus or unfocus Anim so its progress callback cannot
                // overwrite the new animation's sizes.
                Destroy(_anim);
            }

            _anim = gameObject.AddComponent<Anim>();
            _anim.Duration = ShowcaseMenuComponent.Instance.AnimDuration;
            _anim.OnProgress = x =>
            {
                // For example, with an original size of (0.2, 0.3) and a curve value of 0.5,
                // Content becomes (0.208, 0.312).
                Content.GetComponent<GridElement>().RelativeSize = Vector2.Lerp(_originRelativeSize, _originRelativeSize * 1.08f, ShowcaseMenuComponent.Instance.AnimCurve.Evaluate(x));
                BackText.RelativeSize = Vector2.Lerp(new Vector2(1.0f, BackTextUnfocused), new Vector2(1.0f, BackTextFocused), ShowcaseMenuComponent.Instance.AnimCurve.Evaluate(x));
            };
            _anim.OnFinish = delegate
            {
                Content.GetComponent<GridElement>().RelativeSize = _originRelativeSize * 1.08f;
                BackText.RelativeSize = new Vector2(1.0f, BackTextFocused);
                DataText.gameObject.GetComponent<GridElementText>().UsePercent = false;
            };

            // Moves the owning component's selector to this element's index.
            _parent.Selector.SetTarget(Index);
        }

        public override void Set(ShowcaseModuleElement model, int index, ScrollListComponent<ShowcaseModuleElement, ShowcaseModuleComponent> parent)
        {
            // The parent list's DataContext is the owning ShowcaseModuleComponent. Its ViewContent
            // becomes the grid parent below.
            _parent = parent.DataContext;

            Model = model;
            Index = index;
            ScrollListParent = parent;

            GetComponent<GridElement>().Parent = _parent.ViewContent;
            // Recalculated before the original size is captured, so the captured value reflects
            // the new grid parent.
            RecalculateSize();

            if (_originRelativeSize == Vector2.zero)
            {
                _originRelativeSize = Content.GetComponent<GridElement>().RelativeSize;
            }

            SetPosition(index);

            _title = model.Title;
            DataText.text = _title;

            // Resets the art to a dark placeholder with NoPicture shown, so an image from a
            // previously bound model does not stay visible.
            TargetImage.sprite = null;
            TargetImage.color = new Color(0.1f, 0.1f, 0.1f, 1f);
            NoPicture.SetActive(true);

            PrepareImage(model);
        }

        public void RecalculateSize()
        {
            GetComponent<GridElement>().Recalculate();
            // Sets the width to 1.42 times the recalculated height. A height of 100 gives a width
            // of 142.
            GetComponent<RectTransform>().sizeDelta = new Vector2(GetComponent<RectTransform>().sizeDelta.y * 1.42f, GetComponent<RectTransform>().sizeDelta.y);
        }

        private void PrepareImage(ShowcaseModuleElement model)
        {
            // Stops a load started for an earlier model so its callback cannot overwrite this
            // model's art, buffered or not.
            if (_coroutineImageLoader != null)
            {
                StopCoroutine(_coroutineImageLoader);
            }

            // A buffered sprite is shown at once, and no download starts.
            Sprite bufferImage = ZappitiController.Instance.GetSpriteFromBuffer(model.Image, imageWidth, imageHeight);

            if (bufferImage != null)
            {
                ShowArt(bufferImage);
                return;
            }

            // With no image path, the placeholder set in Set stays.
            if (string.IsNullOrEmpty(model.Image))
            {
                return;
            }

            // Downloads the image as a background picture. A null result leaves the placeholder,
            // while a sprite is stored in the buffer under the same path and size, then shown.
            _coroutineImageLoader = StartCoroutine(ZappitiBusiness.Instance.GetSprite(model.Image, PictureTypeEnum.Background, imageWidth, downloadHeight, result =>
            {
                if (result != null)
                {
                    ZappitiController.Instance.AddSpriteToBuffer(model.Image, result, imageWidth, imageHeight);
                    ShowArt(result);
                }
            }, false));
        }

        private void ShowArt(Sprite sprite)
        {
            NoPicture.SetActive(false);

            TargetImage.sprite = sprite;
            // Fades the sprite in from transparent over 0.1 s. This is its own Anim, so focus
            // changes do not cut the fade short.
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.1f;
            anim.OnProgress = p => { TargetImage.color = new Color(1.0f, 1.0f, 1.0f, p); };
            anim.OnFinish = () => { TargetImage.color = Color.white; };
        }

        public override void Unfocused()
        {
            DataText.gameObject.GetComponent<LongTextHelper>().AnimationActive = false;
            DataText.gameObject.GetComponent<GridElementText>().UsePercent = true;

            if (_anim != null)
            {
                Destroy(_anim);
            }

            _anim = gameObject.AddComponent<Anim>();
            _anim.Duration = ShowcaseMenuComponent.Instance.AnimDuration;
            _anim.OnProgress = x =>
            {
                // Mirrors Focused, lerping from the enlarged size and focused text height back to
                // the original values.
                Content.GetComponent<GridElement>().RelativeSize = Vector2.Lerp(_originRelativeSize * 1.08f, _originRelativeSize, ShowcaseMenuComponent.Instance.AnimCurve.Evaluate(x));
                BackText.RelativeSize = Vector2.Lerp(new Vector2(1.0f, BackTextFocused), new Vector2(1.0f, BackTextUnfocused), ShowcaseMenuComponent.Instance.AnimCurve.Evaluate(x));
            };
            _anim.OnFinish = delegate
            {
                Content.GetComponent<GridElement>().RelativeSize = _originRelativeSize;
                BackText.RelativeSize = new Vector2(1.0f, BackTextUnfocused);
                DataText.gameObject.GetComponent<GridElementText>().UsePercent = false;
            };
        }

        private void FadeIn()
        {
            // Each fade first jumps to its start alpha, so a fade that interrupts the other
            // restarts from 0 or 1 rather than the current alpha.
            GetComponent<CanvasGroup>().alpha = 0;
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = ShowcaseMenuComponent.Instance.AnimDuration;
            anim.OnProgress = (p) => GetComponent<CanvasGroup>().alpha = ShowcaseMenuComponent.Instance.AnimCurve.Evaluate(p);
            anim.OnFinish = () => GetComponent<CanvasGroup>().alpha = 1;
        }

        private void FadeOut()
        {
            GetComponent<CanvasGroup>().alpha = 1;

            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = ShowcaseMenuComponent.Instance.AnimDuration;
            // Evaluates the curve at 1 - p, so the fade-in curve plays backwards. At p = 0.25,
            // alpha is the curve's value at 0.75.
            anim.OnProgress = (p) => GetComponent<CanvasGroup>().alpha = ShowcaseMenuComponent.Instance.AnimCurve.Evaluate(1f - p);
            anim.OnFinish = () => GetComponent<CanvasGroup>().alpha = 0;
        }

        public void Select()
        {
            if (ShowcaseMenuComponent.Instance.MovingModuleMode()) //Transformations between modules are allowed using stick_up/down to change rows and issues appears when stick_ok is pressed during move mode
            {
                return;
            }

            ShowcaseMenuComponent.Instance.ShowMedia(Model.Media);
            ShowcaseMenuComponent.Instance.UpdateLastShowcaseElementSelected(this);
        }

        private void OnContextualSelect()
        {
            if (ShowcaseMenuComponent.Instance.MovingModuleMode()) //Transformations between modules are allowed using stick_up/down to change rows and issues appears when stick_ok is pressed during move mode
            {
                return;
            }

            ShowcaseMenuComponent.Instance.UpdateLastShowcaseElementSelected(this);
            TouchContextualAction();
        }

        /// <summary>
        /// Toggles the menu bar. When it is visible, it is hidden with a null context, and
        /// otherwise it opens with this element's MainMenuShowcaseModule context.
        /// </summary>
        public void TouchContextualAction()
        {
            if (RootController.Instance.MenuBar.IsVisible)
            {
                RootController.Instance.MenuBar.Toogle(null, false);
            }
            else
            {
                RootController.Instance.MenuBar.Toogle(_context, false);
            }
        }

        /// <summary>
        /// Removes the handlers added in Start so the menu singleton stops calling a destroyed
        /// element.
        /// </summary>
        void OnDestroy()
        {
            ShowcaseMenuComponent.Instance.OnFocusIn -= FadeIn;
            ShowcaseMenuComponent.Instance.OnFocusOut -= FadeOut;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (ShowcaseMenuComponent.Instance.MovingModuleMode())
            {
                return;
            }

            // Hovering makes this element the selected item both in its list and in the event
            // system.
            ScrollListParent.SelectedItem = this;
            EventSystem.current.SetSelectedGameObject(this.gameObject);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }
    }
}
