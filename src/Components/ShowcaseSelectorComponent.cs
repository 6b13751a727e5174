/*
 * Moves and fades a highlight frame over the showcase scroll list. Start subscribes Show and Hide
 * to ShowcaseMenuComponent's focus events and RecalculateAspectRatio to overscan refreshes;
 * OnDestroy removes the same five handlers. SetTarget animates the frame to a pooled element's
 * position while blocking index changes on the parent's scroll list. Show and Hide fade the
 * CanvasGroup, and each first runs the other's pending finish handler.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using Assets.Scripts.Theme;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class ShowcaseSelectorComponent : MonoBehaviour
    {
        public ShowcaseModuleComponent ShowcaseModuleParent;
        [SerializeField]
        private Image _selectorImage;
        private Anim _anim;

        private RectTransform _rectTransform;

        /// <summary>
        /// Records only completed fades: it is set in Start and by the finish handlers of Show and
        /// Hide.
        /// </summary>
        private SelectorStatus _status;

        private Anim _animShow;
        private Anim _animHide;

        /// <summary>
        /// Starts hidden with alpha 0, which matches _status.
        /// </summary>
        private void Start()
        {
            ShowcaseMenuComponent.Instance.OnFocusIn += Show;
            ShowcaseMenuComponent.Instance.OnFocusOut += Hide;
            ShowcaseMenuComponent.Instance.OnFocusUp += Show;
            ShowcaseMenuComponent.Instance.OnFocusDown += Hide;
            RootController.Instance.OnRefreshOverscan += RecalculateAspectRatio;
            _rectTransform = GetComponent<RectTransform>();
            GetComponent<CanvasGroup>().alpha = 0;
            _status = SelectorStatus.Hidden;
            RecalculateAspectRatio();

            ThemeDefinitionLoader theme = new ThemeDefinitionLoader(ZappitiBusiness.Instance.Settings.Theme);

            _selectorImage.pixelsPerUnitMultiplier = theme.GetShowcaseSelectorPixelPerUnitMultiplier();
        }

        /// <summary>
        /// Width is 1.42 times the current height, so a height of 100 gives a size of 142 × 100.
        /// </summary>
        public void RecalculateAspectRatio()
        {
            SetSize(new Vector2(GetComponent<RectTransform>().sizeDelta.y * 1.42f, GetComponent<RectTransform>().sizeDelta.y));
        }

        public void SetSize(Vector2 size)
        {
            GetComponent<RectTransform>().sizeDelta = size;
        }

        /// <summary>
        /// Blocks index changes on the scroll list, and the finish handler turns them back on. If
        /// no pooled transform exists for the index, target is null: the frame stays where it is,
        /// but the finish handler still runs. A running move has its finish handler invoked,
        /// snapping to its own target, before the new move is attached; begin is read before that
        /// snap.
        /// </summary>
        public void SetTarget(int index)
        {
            ShowcaseModuleParent.ScrollShowcase.CanChangeIndex = false;
         
            Vector3 begin = transform.position;
            Transform target = ShowcaseModuleParent.ScrollShowcase.GetTransformObjectFromPoolByIndex(index);

            if (_anim != null)
            {
                _anim.OnFinish.Invoke();
            }
            _anim = gameObject.AddComponent<Anim>();
            _anim.Duration = ShowcaseMenuComponent.Instance.AnimDuration;

            _anim.OnProgress = (p) =>
            {
                if (target != null)
                {
                    transform.position = Vector3.Lerp(begin, target.position, ShowcaseMenuComponent.Instance.AnimCurve.Evaluate(p));
                }
            };
            _anim.OnFinish = () =>
            {
                if (target != null)
                {
                    transform.position = target.position;
                }
                ShowcaseModuleParent.ScrollShowcase.CanChangeIndex = true;
            };
        }

    
        /// <summary>
        /// Invoking a pending hide's finish sets _status to Hidden, so a Show during a fade-out
        /// restarts the fade-in from alpha 0. Nothing happens if the frame is already visible or if
        /// focus is not on the showcase.
        /// </summary>
        public void Show()
        {
            if (_animHide != null)
            {
                _animHide.OnFinish.Invoke();
            }

            if (_status == SelectorStatus.Visible || !ShowcaseMenuComponent.Instance.IsFocusOnShowcase())
            {
                return;
            }

            RecalculateAspectRatio();

            _animShow = gameObject.AddComponent<Anim>();
            _animShow.Duration = 0.1f;

            _animShow.OnProgress = (p) =>
            {
                GetComponent<CanvasGroup>().alpha = p;
            };
            _animShow.OnFinish = () =>
            {
                GetComponent<CanvasGroup>().alpha = 1;
                _status = SelectorStatus.Visible;
                _animShow = null;
            };
        }


        /// <summary>
        /// Finishing a pending show marks the frame Visible, so Hide then fades it out from alpha
        /// 1. Unlike Show, it does not check focus.
        /// </summary>
        public void Hide()
        {
            if (_animShow != null)
            {
                _animShow.OnFinish.Invoke();
            }

            if (_status == SelectorStatus.Hidden)
            {
                return;
            }

            _animHide = gameObject.AddComponent<Anim>();
            _animHide.Duration = 0.1f;

            _animHide.OnProgress = (p) =>
            {
                GetComponent<CanvasGroup>().alpha = 1 - p;
            };
            _animHide.OnFinish = () =>
            {
                GetComponent<CanvasGroup>().alpha = 0;
                _status = SelectorStatus.Hidden;
                _animHide = null;
            };
        }

        private void OnDestroy()
        {
            ShowcaseMenuComponent.Instance.OnFocusIn -= Show;
            ShowcaseMenuComponent.Instance.OnFocusOut -= Hide;
            ShowcaseMenuComponent.Instance.OnFocusUp -= Show;
            ShowcaseMenuComponent.Instance.OnFocusDown -= Hide;
            RootController.Instance.OnRefreshOverscan -= RecalculateAspectRatio;
        }
    }
}
