using System;
using System.Collections.Generic;
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.MenuBar;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components.SlideMenu
{
    /// <summary>
    /// Main controller of side menu
    /// </summary>
    public partial class SlideMenuComponent : AbstractContextualBarComponent
    {
        /// <summary>
        /// Static handle to the side menu. Nothing in this part of the class assigns it, so it
        /// stays null until some other code sets it.
        /// </summary>
        public static SlideMenuComponent Instance;

        /// <summary>
        /// Game object where content header/slidepanels are attached.
        /// </summary>
        public GameObject ContentPanel;

        /// <summary>
        /// Game object instance that contains header content.
        /// </summary>
        public GameObject HeaderPanelComponent;

        /// <summary>
        /// Game object instance that contains slidepanel content
        /// </summary>
        public GameObject PanelComponent;

        /// <summary>
        /// Game Object mask of content holder
        /// </summary>
        public GameObject Content;

        /// <summary>
        /// Scrollbar for Ps4/Xbox
        /// </summary>
        public Scrollbar MenuScrollBar;

        /// <summary>
        /// Game Object of invisible button capturing touch input
        /// </summary>
        public RectTransform SlideReceiver;

        /// <summary>
        /// Game Object of panel over gamae view, capture click to close side menu
        /// </summary>
        public GameObject CloseReceiver;

        /// <summary>
        /// Print variation on header icon
        /// </summary>
        public HeaderIconState headerIconState;

        /// <summary>
        /// Icon to print in header
        /// </summary>
        public Texture2D headerIcon;

        /// <summary>
        /// Actual type of panel
        /// </summary>
        private MenuBarContextsEnum _currentType;

        /// <summary>
        /// ContentRect transform needed to calculate content displacement
        /// </summary>
        private RectTransform _contentRectTransform;

        /// <summary>
        /// Component attached to receiver touch panel
        /// </summary>
        private SlideTouchReceiver _slideReceiver;

        /// <summary>
        /// Component needed to block control when side menu browser is locked
        /// </summary>
        private ViewComponent _viewComponent;

        /// <summary>
        /// Canvas group of the view. The view component is used to block control while the side
        /// menu browser is locked, and this group is held next to it.
        /// </summary>
        private CanvasGroup _viewCanvas;

        /// <summary>
        /// Actual panels contained in side menu
        /// </summary>
        private List<SlidePanel> _panels;

        /// <summary>
        /// Component on the close receiver panel. That panel sits over the game view and catches a
        /// click to close the side menu.
        /// </summary>
        private TouchReceiverButton _closeReceiver;

        /// <summary>
        /// Disable options like touch receiver
        /// </summary>
        private bool _disabled;

        /// <summary>
        /// Actual side menu state
        /// </summary>
        private SlideMenuState _menuState;

        /// <summary>
        /// Public and on by default, so the touch slide receiver accepts input until something
        /// turns it off.
        /// </summary>
        public bool SlideReceiverInteractable = true;

        /// <summary>
        /// Retain finger slide identifier
        /// </summary>
        private int _fingerIdent;

        /// <summary>
        /// Retain touche begin coordinates
        /// </summary>
        private Vector2 _originTouchPosition;

        /// <summary>
        /// Retain slidemenu begin coordinates
        /// </summary>
        private Vector2 _originSlideMenuPosition;

        /// <summary>
        /// Retain slidemenu final coordinates
        /// </summary>
        private Vector2 _destinationSlideMenuPosition;
    };
}
