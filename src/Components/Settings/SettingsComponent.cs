/*
 * Runs the settings screen. It initialises five settings views and shows one at a time inside a
 * shared ScrollRect. Each time the view changes, it rewires explicit keyboard or gamepad
 * navigation between the side menu toggles, the visible view and the save button. Start opens on
 * the folder view, waits a frame, chooses the first selection and fires the "Open" animator
 * trigger. Leaving the screen, by cancel or SaveSettings, saves the views, applies theme and
 * overscan changes, optionally starts a scan and destroys the screen object. ThemeChanged and
 * NeedToResetOverscan are public static flags that are only read when saving.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.AutoUI;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using TMPro;

namespace Assets.Scripts.Components.Settings
{
    public class SettingsComponent : MonoBehaviour
    {
        public GameObject FolderView;
        public GameObject InterfaceView;
        public GameObject IdentificationView;
        public GameObject AccountView;
        public GameObject ShareView;
        public ScrollRect Scroll;
        public ScrollFollowSelection scrollFollow;
        public SettingsFooterComponent Footer;
        /// <summary>
        /// View component on the same object; it supplies the cancel event and focus state and
        /// receives the selected element.
        /// </summary>
        private ViewComponent _view;
        private GameObject _currView;
        public SettingsMenuToggleComponent MenuComponents;
        public Button  SaveButton;
        /// <summary>
        /// When true and the theme did not change, SaveSettings starts a scan just before the
        /// screen is destroyed.
        /// </summary>
        public bool LaunchScrap;
        /// <summary>
        /// Shared by all instances and reachable from other classes. Start resets it to false, and
        /// SaveSettings reads it to choose overscan handling, whether to scan, and the argument
        /// passed to the controller's save.
        /// </summary>
        public static bool ThemeChanged;
        /// <summary>
        /// Consulted only when ThemeChanged is true and the theme variation lacks "2-35". This
        /// class reads the flag but never sets it.
        /// </summary>
        public static bool NeedToResetOverscan;
        bool _settingSaved = false;



        /// <summary>
        /// Runs as a coroutine so it can wait one frame between switching to the folder view and
        /// choosing the initial selection.
        /// </summary>
        IEnumerator Start()
        {
            _view = GetComponent<ViewComponent>();
            // Cancel is routed to Escape, which calls SaveSettings, so backing out of the screen
            // keeps the edits and closes it.
            _view.OnCancel.AddListener(Escape);
            ThemeChanged = false;
            // Every view is given this component as its parent before any switch happens, because
            // views such as the share view call back into InitNavigation on it.
            FolderView.GetComponent<SettingsAutoUiView>().Init(this);
            InterfaceView.GetComponent<SettingsAutoUiView>().Init(this);
            IdentificationView.GetComponent<SettingsAutoUiView>().Init(this);
            AccountView.GetComponent<SettingsAutoUiView>().Init(this);
            ShareView.GetComponent<SettingsAutoUiView>().Init(this);
            SwitchToFolder();
            // Waits one frame so the initial selection is chosen after the folder view activated
            // just above has had a frame to start.
            yield return null;
            SetStartSelection();
            Footer.SaveButton.gameObject.SetActive(true);
            Footer.ServerAndCollection.gameObject.SetActive(true);
            // Shows the configured server name and last used collection alias, for example "Server
            // / Movies".
            Footer.ServerAndCollection.text = ZappitiBusiness.Instance.Configuration.ServerName + " / " +  ZappitiBusiness.Instance.Configuration.LastCollectionUsedAlias;
            GetComponent<Animator>().SetTrigger("Open");

        }

        /// <summary>
        /// When at least one folder is configured, focus starts on the Folders menu toggle. With
        /// zero folders it goes straight to the folder view's first element instead.
        /// </summary>
        void SetStartSelection()
        {
            if (ZappitiBusiness.Instance.Settings.Folders.Length > 0)
            {
                NavigationController.Instance.SetCurentlyActive(_view, MenuComponents.FoldersToggle.gameObject);
            }
            else
            {
                SetSelection(FolderView);
            }
        }

        public void Escape()
        {
            SaveSettings();
        }

        /// <summary>
        /// Each SwitchTo method follows the same pattern: it hides the other four views, shows one,
        /// relinks navigation, and points the ScrollRect and scroll follower at the shown view's
        /// RectTransform.
        /// </summary>
        public void SwitchToFolder()
        {
            InterfaceView.SetActive(false);
            AccountView.SetActive(false);
            IdentificationView.SetActive(false);
            ShareView.SetActive(false);
            FolderView.SetActive(true);
            _currView = FolderView;
            InitNavigation(FolderView.GetComponent<AutoUiView>());
            Scroll.content = FolderView.GetComponent<RectTransform>();
            scrollFollow.ScrollContent = Scroll.content;
            // With a scrollbar in the default bottom-to-top direction, a value of 1 is the top, so
            // the newly shown view starts scrolled to its beginning.
            Scroll.verticalScrollbar.value = 1;
        }

        /// <summary>
        /// Takes the view's first element. The EventSystem selection moves to it only when the
        /// navigation controller reports that this screen has focus.
        /// </summary>
        private void SetSelection(GameObject view)
        {
            var firstElem = view.GetComponent<AutoUiView>().GetFirstElement().gameObject;
            if (NavigationController.Instance.HasFocus(_view))
            {
                EventSystem.current.SetSelectedGameObject(firstElem);
            }
            // Recorded on the view component regardless of focus, so SelectedElement names this
            // element even when the live selection was left alone.
            _view.SelectedElement = firstElem;
        }

        public void SelectFolder()
        {
            SetSelection(FolderView);
        }

        public void SwitchToInterface()
        {
            FolderView.SetActive(false);
            AccountView.SetActive(false);
            IdentificationView.SetActive(false);
            ShareView.SetActive(false);
            InterfaceView.SetActive(true);
            _currView = InterfaceView;
            Scroll.content = InterfaceView.GetComponent<RectTransform>();
            scrollFollow.ScrollContent = Scroll.content;
            InitNavigation(InterfaceView.GetComponent<AutoUiView>());
            Scroll.verticalScrollbar.value = 1;
        }

        public void SelectInterface()
        {
            SetSelection(InterfaceView);
        }
        public void SwitchToAccount()
        {
            FolderView.SetActive(false);
            InterfaceView.SetActive(false);
            IdentificationView.SetActive(false);
            ShareView.SetActive(false);
            AccountView.SetActive(true);
            _currView = AccountView;
            InitNavigation(AccountView.GetComponent<AutoUiView>());
            Scroll.content = AccountView.GetComponent<RectTransform>();
            scrollFollow.ScrollContent = Scroll.content;
            Scroll.verticalScrollbar.value = 1;
        }

        public void SelectAccount()
        {
            SetSelection(AccountView);
        }
        public void SwitchToShare()
        {
            FolderView.SetActive(false);
            InterfaceView.SetActive(false);
            IdentificationView.SetActive(false);
            AccountView.SetActive(false);
            ShareView.SetActive(true);
            _currView = ShareView;
            Scroll.content = ShareView.GetComponent<RectTransform>();
            scrollFollow.ScrollContent = Scroll.content;
            InitNavigation(ShareView.GetComponent<AutoUiView>());
            Scroll.verticalScrollbar.value = 1;
        }

        public void SelectShare()
        {
            SetSelection(ShareView);
        }
        public void SwitchToIdentification()
        {
            FolderView.SetActive(false);
            InterfaceView.SetActive(false);
            AccountView.SetActive(false);
            ShareView.SetActive(false);
            IdentificationView.SetActive(true);

            _currView = IdentificationView;
            InitNavigation(IdentificationView.GetComponent<AutoUiView>());
            Scroll.content = IdentificationView.GetComponent<RectTransform>();
            scrollFollow.ScrollContent = Scroll.content;
            Scroll.verticalScrollbar.value = 1;
        }

        public void SelectIdentification()
        {
            SetSelection(IdentificationView);
        }

        /// <summary>
        /// Writes the folder, interface, identification and account views in that order, then hands
        /// ThemeChanged to the controller's save.
        /// </summary>
        public void SaveSettings()
        {
            FolderView.GetComponent<SettingsAutoUiView>().Save();
            InterfaceView.GetComponent<SettingsAutoUiView>().Save();
            IdentificationView.GetComponent<SettingsAutoUiView>().Save();
            AccountView.GetComponent<SettingsAutoUiView>().Save();
            ZappitiController.Instance.SaveSettings(ThemeChanged);

            // The overscan ratio is only touched after a theme change. A "2-35" variation forces
            // 2.35; otherwise the ratio is reset only if NeedToResetOverscan is set.
            if (ThemeChanged)
            {
                // Apply overscan 2.35 if variation contains 2-35
                if (ZappitiBusiness.Instance.Configuration.ThemeVariation.Contains("2-35"))
                {
                    ZappitiController.Instance.ApplyOverscanRatio(2.35f);
                }
                else if (NeedToResetOverscan)
                {
                    ZappitiController.Instance.ResetOverscanRatio();
                }
            }

            // A scan is skipped whenever the theme changed, even if LaunchScrap is true.
            if (LaunchScrap && !ThemeChanged)
            {
                ZappitiController.Instance.Scan(false, false, false);
            }
            // Destroying the object is how the screen closes, both from the save button and from
            // Escape.
            Destroy(gameObject);
        }

        /// <summary>
        /// Makes the save button wrap into the view: Down goes to the view's last element and Up to
        /// its first. If either element is null, the save button keeps its previous target. The
        /// menu toggles' Right target becomes the view's first element, and then the view wires its
        /// own controls.
        /// </summary>
        public void InitNavigation(AutoUiView currAutoUiView)
        {
            if (SaveButton != null)
            {
                SaveButton.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnDown = currAutoUiView.GetLastElement() ?? SaveButton.navigation.selectOnDown,
                    selectOnLeft = SaveButton.navigation.selectOnLeft,
                    selectOnRight = SaveButton.navigation.selectOnRight,
                    selectOnUp = currAutoUiView.GetFirstElement() ?? SaveButton.navigation.selectOnUp
                };
            }
            // For example, after SwitchToShare with no shares, every menu toggle's Right target is
            // the share view's add button.
            MenuComponents.SetRightNavigation(currAutoUiView.GetFirstElement());
            currAutoUiView.InitNavigation();
        }
    }
}
