using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.MenuBar;
using UnityEngine;

namespace Assets.Scripts.Components.SlideMenu
{
    public partial class SlideMenuComponent
    {
        /// <summary>
        /// Seconds the content takes to slide in or out.
        /// </summary>
        private const float SlideDuration = 0.2f;

        private Anim _slideAnim;

        /// <summary>
        /// Same rules as the cross bar: a holder replaces the context, keeping only contextual
        /// panels when asked; without one the previous context is reopened.
        /// </summary>
        public override void Toogle(MenuBarContextHolder ctxHolder = null, bool contextualOnly = false)
        {
            if (ctxHolder != null)
            {
                Context = MenuBarContexts.Get(ctxHolder.ContextType);
                if (Context == null) return;
                if (Context.Panels == null) return;

                if (contextualOnly)
                {
                    Context.Panels.RemoveAll(p => !p.IsContextualPanel);
                }

                Context.Source = ctxHolder.Source;
                _currentType = ctxHolder.ContextType;
            }

            if (IsVisible)
            {
                OnClose();
            }
            else if (Context.Panels.Count > 0)
            {
                Open();
            }
        }

        /// <summary>
        /// Removes the panels and puts the content back in its closed place at once.
        /// </summary>
        public override void Reset()
        {
            if (_panels != null)
            {
                foreach (SlidePanel panel in _panels)
                {
                    Destroy(panel.gameObject);
                }
            }
            _panels = new List<SlidePanel>();

            StopSlide();
            ContentRectTransform.anchoredPosition = new Vector2(ClosedPositionX, ContentRectTransform.anchoredPosition.y);
            _menuState = SlideMenuState.Closed;
        }

        /// <summary>
        /// A menu held by the finger is left to the drag, unless the close is forced.
        /// </summary>
        public override void OnClose(bool forceClose = false)
        {
            if (!forceClose && (_menuState == SlideMenuState.ManipulatedFromClosed || _menuState == SlideMenuState.ManipulatedFromOpen))
            {
                return;
            }

            IsVisible = false;
            CloseReceiver.SetActive(false);
            Slide(SlideMenuState.Closing, SlideMenuState.Closed, ClosedPositionX);
            View.FocusOut();
        }

        /// <summary>
        /// Builds one slide panel per panel of the context that has a visible item, then slides the
        /// content in.
        /// </summary>
        private void Open()
        {
            Reset();
            foreach (MenuBarPanelContext panelContext in Context.Panels)
            {
                if (panelContext == null || panelContext.Items == null)
                {
                    continue;
                }
                if (!panelContext.Items.Any(item => item != null && (item.IsVisible == null || item.IsVisible())))
                {
                    continue;
                }

                var panel = GUIHelper.Instanciate(PanelComponent, ContentPanel).GetComponent<SlidePanelComponent>();
                panel.Context = panelContext;
                panel.ParentViewComponent = View;
                panel.Init();
                _panels.Add(panel);
            }

            // The header stays above the panels.
            HeaderPanelComponent.transform.SetAsFirstSibling();
            if (MenuScrollBar != null)
            {
                MenuScrollBar.value = 1;
            }

            IsVisible = true;
            CloseReceiver.SetActive(true);
            View.FocusIn();
            Slide(SlideMenuState.Opening, SlideMenuState.Open, 0);
        }

        private ViewComponent View
        {
            get
            {
                if (_viewComponent == null)
                {
                    _viewComponent = GetComponent<ViewComponent>();
                }
                return _viewComponent;
            }
        }

        private RectTransform ContentRectTransform
        {
            get
            {
                if (_contentRectTransform == null)
                {
                    _contentRectTransform = Content.GetComponent<RectTransform>();
                }
                return _contentRectTransform;
            }
        }

        /// <summary>
        /// The menu slides in from the left edge, so it is closed one content width to the left.
        /// </summary>
        private float ClosedPositionX
        {
            get { return -ContentRectTransform.rect.width; }
        }

        private void Slide(SlideMenuState during, SlideMenuState after, float destinationX)
        {
            StopSlide();
            _menuState = during;
            _originSlideMenuPosition = ContentRectTransform.anchoredPosition;
            _destinationSlideMenuPosition = new Vector2(destinationX, _originSlideMenuPosition.y);

            _slideAnim = Content.AddComponent<Anim>();
            _slideAnim.Duration = SlideDuration;
            _slideAnim.OnProgress = p => ContentRectTransform.anchoredPosition = Vector2.Lerp(_originSlideMenuPosition, _destinationSlideMenuPosition, p);
            _slideAnim.OnFinish = () =>
            {
                ContentRectTransform.anchoredPosition = _destinationSlideMenuPosition;
                _menuState = after;
            };
        }

        private void StopSlide()
        {
            if (_slideAnim != null)
            {
                Destroy(_slideAnim);
            }
        }
    }
}
