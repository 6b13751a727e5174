/*
 * Drives a top bar that slides in and out through the Animator bool "IsVisible". Each frame it
 * hides on non-menu views; otherwise it shows when the mouse is inside the bar's scaled height at
 * the top of the window, when any caller holds a lock, or while the user types in search. When the
 * bar goes from hidden to visible, UpdateElements picks which buttons appear from the behaviour
 * mode and parental control state. The public handlers forward button clicks to the controller and
 * business singletons. Start must run before Update, because it creates the lock list and reads
 * the Animator and the bar heights.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Business;
using Assets.Scripts.Components.CanvasScalers;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Start fetches the Animator with GetComponent; RequireComponent makes Unity add one alongside
    /// this component.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class StandaloneTopBarComponent : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Start, so the last instance started is the one kept.
        /// </summary>
        public static StandaloneTopBarComponent Instance;
        private Animator _animator;

        public GameObject SettingsButton;
        public GameObject TaskButton;
        public GameObject RescrapButton;
        public GameObject IdentifyButton;
        public GameObject SwapCollectionButton;
        public GameObject UpdateButton;

        public GameObject EnableParentalControlButton;
        public GameObject DisableParentalControlUpdateButton;
        public GameObject CollectionStatsButton;
        public GameObject NasStatsButton;
        public GameObject DisconnectButton;

        public Search.SearchComponent Search;
        public FilterComponent Filter;
        public GameObject Sort;
        public GameObject OfflineButton;
        /// <summary>
        /// Visibility seen on the previous check, used to detect the hidden-to-visible transition.
        /// </summary>
        private bool _wasVisible;

        public RectTransform RectTransform;

        /// <summary>
        /// Names of callers currently holding the bar open; LockTopBar toggles entries.
        /// </summary>
        private List<string> _currentLockers;
        private bool _forceVisible;

        /// <summary>
        /// Both heights are fixed once in Start from the initial sizeDelta.
        /// </summary>
        private float FullScreenSize;
        private float WindowedSize;

        void Start()
        {
            Instance = this;
            _currentLockers = new List<string>();

            _animator = GetComponent<Animator>();

            // Because _wasVisible starts false, the first Update sees a transition and calls
            // UpdateElements once more.
            _animator.SetBool("IsVisible", true);

            // The full-screen height is the designed height plus 80 units; a 60-unit bar becomes
            // 140.
            FullScreenSize = RectTransform.sizeDelta.y + 80;
            WindowedSize = RectTransform.sizeDelta.y;

            // Offline mode is forced to read-only before UpdateElements runs, so the editing
            // buttons are already hidden the first time.
            if (ZappitiBusiness.Instance.Configuration.IsOffline)
            {
                ZappitiBusiness.Instance.CurrentBehaviour = RenvetecBehaviourModeEnum.ReadOnly;
            }

            UpdateElements();
        }

        void Update()
        {
            // This reads the "IsVisible" value set on the previous frame, before this frame
            // changes it.
            UpdateChildModeButtonState();

            // Filter and sort follow the last menu's permissions; without a menu they keep their
            // current state.
            if (Controllers.Applications.ZappitiController.Instance.LastMenuComponent != null)
            {
                Filter.gameObject.SetActive(Controllers.Applications.ZappitiController.Instance.LastMenuComponent.CanFilter);
                Sort.SetActive(Controllers.Applications.ZappitiController.Instance.LastMenuComponent.CanOrder);
            }

            // Non-menu views hide the bar and return early, which also skips the height update
            // below.
            if (NavigationController.Instance.CurrentActiveView != null && !NavigationController.Instance.CurrentActiveView.IsMenuView)
            {
                _animator.SetBool("IsVisible", false);
                return;
            }

            // Unity measures mouse y from the bottom of the screen. With Screen.height 1080, a
            // 60-unit bar and a zoom of 1.5, the bar shows once y is above 990, provided x is
            // inside the window.
            if ((Input.mousePosition.y > Screen.height - RectTransform.rect.height * ScreenDensityCanvasScaler.CanvasZoomFactor && Input.mousePosition.x > 0 && Input.mousePosition.x < Screen.width) || _forceVisible)
            {
                _animator.SetBool("IsVisible", true);
            }
            else if (Search.IsUserTypingOnSearchField())
            {
                _animator.SetBool("IsVisible", true);
            }
            else
            {
                _animator.SetBool("IsVisible", false);
            }

            // The height is reapplied every frame, so switching to or from full screen takes
            // effect on the next visible frame.
            RectTransform.sizeDelta = Screen.fullScreen ? new Vector2(RectTransform.sizeDelta.x, FullScreenSize) : new Vector2(RectTransform.sizeDelta.x, WindowedSize);
        }

        private void UpdateChildModeButtonState()
        {
            // Buttons are refreshed only on the rising edge, not on every visible frame.
            if (_animator.GetBool("IsVisible") && !_wasVisible)
            {
                UpdateElements();
                _wasVisible = true;
            }
            else if (!_animator.GetBool("IsVisible") && _wasVisible)
            {
                _wasVisible = false;
            }
        }

        /// <summary>
        /// Standard and Administrator show the same set, with Update shown only when an update is
        /// available. A mode outside the four handled cases leaves every button as it was.
        /// </summary>
        private void UpdateElements()
        {
            var isOffline = ZappitiBusiness.Instance.Configuration.IsOffline;
            switch (ZappitiBusiness.Instance.CurrentBehaviour)
            {
                case RenvetecBehaviourModeEnum.ReadOnly:
                    SettingsButton.SetActive(false);
                    OfflineButton.SetActive(false);
                    TaskButton.SetActive(false);
                    RescrapButton.SetActive(false);
                    IdentifyButton.SetActive(false);
                    SwapCollectionButton.SetActive(false);
                    UpdateButton.SetActive(false);
                    DisconnectButton.SetActive(true);
                    CollectionStatsButton.SetActive(true);
                    NasStatsButton.SetActive(false);
                    break;
                case RenvetecBehaviourModeEnum.Integrator:
                    SettingsButton.SetActive(true);
                    OfflineButton.SetActive(false);
                    TaskButton.SetActive(true);
                    RescrapButton.SetActive(true);
                    IdentifyButton.SetActive(true);
                    SwapCollectionButton.SetActive(false);
                    UpdateButton.SetActive(false);
                    DisconnectButton.SetActive(false);
                    CollectionStatsButton.SetActive(true);
                    NasStatsButton.SetActive(true);
                    break;
                case RenvetecBehaviourModeEnum.Standard:
                case RenvetecBehaviourModeEnum.Administrator:
                    SettingsButton.SetActive(true);
                    OfflineButton.SetActive(true);
                    TaskButton.SetActive(true);
                    RescrapButton.SetActive(true);
                    IdentifyButton.SetActive(true);
                    SwapCollectionButton.SetActive(true);
                    UpdateButton.SetActive(Helpers.UpdateHelpers.UpdateHelper.IsUpdateAvailable());
                    DisconnectButton.SetActive(true);
                    CollectionStatsButton.SetActive(true);
                    NasStatsButton.SetActive(true);
                    break;
            }

            // At most one parental button shows: Disable when control is configured and active,
            // Enable when it is configured and inactive, and neither when it is not configured.
            DisableParentalControlUpdateButton.SetActive(ZappitiBusiness.Instance.IsParentalControlConfigured && ZappitiBusiness.Instance.IsParentalControlActive);
            EnableParentalControlButton.SetActive(ZappitiBusiness.Instance.IsParentalControlConfigured && !ZappitiBusiness.Instance.IsParentalControlActive);
        }

        /// <summary>
        /// The handlers below only forward to controller singletons and hold no state of their own.
        /// </summary>
        public void SwitchFullscreenWindowed()
        {
            RootController.Instance.SwitchFullScreenMode();
        }

        public void GoToPreviousMenu()
        {
            ZappitiController.Instance.GoToPreviousMenu();
        }

        public void GoToHomeMenu()
        {
            Controllers.Applications.ZappitiController.Instance.GoToHomeMenu();
        }

        public void ShowNotificationsCenter()
        {
            ZappitiController.Instance.ShowNotificationsCenter();
        }

        public void ShowSettings()
        {
            ZappitiController.Instance.ShowSettings();
        }

        public void OfflineBackup()
        {
            ZappitiController.Instance.ShowOfflineDialog();
        }

        public void ShowNasStats()
        {
            ZappitiBusiness.Instance.ShowZappitiNasStats();
        }


        public void ShowCollectionStats()
        {
            ZappitiController.Instance.ShowCollectionStat();
        }

        public void ShowCacheManager()
        {
            ZappitiController.Instance.ShowCacheManager();
        }

        public void ShowContactSupport()
        {
            RootController.Instance.ContactSupport();
        }

        public void SendCollectionCsv()
        {
            ZappitiController.Instance.SendCollectionCsv();
        }

        public void StartScas()
        {
            ZappitiController.Instance.Scan(false, false, false);
        }

        public void EnableParentalControl()
        {
            ZappitiController.Instance.SwitchChildrenMode(true);
        }

        public void DisableParentalControl()
        {
            ZappitiController.Instance.SwitchChildrenMode(false);
        }

        /// <summary>
        /// Each call toggles the name: a first call adds it and a repeat call removes it. For
        /// example, if A locks, then B locks, then A calls again, only B remains and the bar stays
        /// forced visible.
        /// </summary>
        public void LockTopBar(string who)
        {
            if (!_currentLockers.Contains(who))
            {
                _currentLockers.Add(who);
            }
            else
            {
                _currentLockers.Remove(who);
            }

            // The bar is forced visible while at least one name is held.
            _forceVisible = _currentLockers.Count > 0;
        }

        public void OnSearch()
        {
            // Passes the search field's current text.
            Controllers.Applications.ZappitiController.Instance.SearchCoroutine(Search.value);
        }

        public void ShowSortOptions()
        {
            Controllers.Applications.ZappitiController.Instance.ShowSortPopup();
        }

        public void ShowAbout()
        {
            Controllers.Applications.ZappitiController.Instance.ShowAbout();
        }

        public void Disconnect()
        {
            Controllers.Applications.ZappitiController.Instance.GoToLogin();
        }

        public void SwapCollection()
        {
            Controllers.Applications.ZappitiController.Instance.SwapCollection();
        }

        public void UpdateZmc()
        {
            var updateHelper = Helpers.UpdateHelpers.UpdateHelperFactory.Create();
            // The coroutine runs on RootController, so it keeps going even if this bar is
            // destroyed.
            RootController.Instance.StartCoroutine(updateHelper.CheckUpdateCoroutine(RootController.Instance.CurrentApplication.Canvas, false));
        }
    }
}
