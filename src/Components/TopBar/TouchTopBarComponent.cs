/*
 * Sets up the touch top bar. On Start it shows the bar through the Animator, gives its Image a
 * private gradient material, wires the previous, misc and back-to-source buttons, and adds a
 * TouchReceiver with StopRaycast enabled. The back-to-source button follows
 * ZappitiBusiness.Instance.LaunchSource: it is refreshed once at start and again whenever
 * OpenUrlTriggered fires. It then either shows an icon for that source, loaded from a bundle by a
 * coroutine, or hides the button when no source is set. Button presses are gated by HasFocus,
 * which looks at the currently active navigation view.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Components.ScasError;
using Assets.Scripts.Components.VirtualRemote;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Controllers.ToolTips;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Components.Menu;

namespace Assets.Scripts.Components.TopBar
{
    public class TouchTopBarComponent : MonoBehaviour
    {
        private Animator _animator;
        private Components.TaskList.TaskLoaderComponent _taskLoader;

        private ScasErrorNotificatorComponent _scrapErrorNotificator;

        private TouchReceiver _touchBarReceiver;
        public TouchReceiverButton PreviousButton;
        public TouchReceiverButton MiscButton;
        public TouchReceiverButton RemoteButton;

        public TouchReceiverButton BackToSource;
        public Image BackToSourceIcon;

        void Start()
        {
            _animator = GetComponent<Animator>();

            _animator.SetBool("IsVisible", true);

            // Clones the current material and assigns the clone, so the shader and property
            // changes below apply to this Image only and not to other Images sharing the original
            // material.
            var imageMaterial = new Material(GetComponent<Image>().material);
            GetComponent<Image>().material = imageMaterial;
            imageMaterial.shader = Shader.Find("Custom/Gradiant");
            imageMaterial.SetColor("_Color", Color.black);
            imageMaterial.SetFloat("_Factor", 0.7f);
            imageMaterial.SetFloat("_Inverse", 0);
            imageMaterial.EnableKeyword("_MODE_VERTICAL");
            imageMaterial.SetFloat("_XOffset", 0);
            imageMaterial.SetFloat("_YOffset", 0);

            InitTouchComponents();

            // Refreshes the button whenever OpenUrlTriggered fires; the direct call after it
            // covers a LaunchSource that was already set before this listener existed.
            ZappitiBusiness.Instance.OpenUrlTriggered.AddListener(UpdateBackToSourceButton);
            UpdateBackToSourceButton();
        }

        private void UpdateBackToSourceButton()
        {
            // A null or empty source hides the button; any other value starts the icon coroutine,
            // which shows the button only once loading ends.
            var source = ZappitiBusiness.Instance.LaunchSource;
            if (!string.IsNullOrEmpty(source))
            {
                StartCoroutine(UpdateBackToSourceButtonCoroutine(source));
            }
            else
            {
                BackToSource.gameObject.SetActive(false);
            }
        }

        private IEnumerator UpdateBackToSourceButtonCoroutine(string source)
        {
            Sprite iconToUse = null;
            string iconName = "ContextualViews/icons/96x96/icones-barre-haut-integration-defaut"; //is used as default, so we don't need the "default" entry in the switch
            switch (source)
            {
                case "rtipanel://":
                    iconName = "ContextualViews/icons/96x96/icones-barre-haut-integration-rti";
                    break;
                case "control4://":
                    iconName = "ContextualViews/icons/96x96/icones-barre-haut-integration-control4";
                    break;
                case "savant://":
                    iconName = "ContextualViews/icons/96x96/icones-barre-haut-integration-savant";
                    break;
                case "crestron://":
                    iconName = "ContextualViews/icons/96x96/icones-barre-haut-integration-crestron";
                    break;
            }

            // Waits for the bundle lookup to finish; the callback stores whatever sprite it
            // returns, possibly null.
            yield return StartCoroutine(ZappitiBusiness.Instance.GetSpriteFromBundle(iconName, res =>
            {
                iconToUse = res;
            }));

            // fallback to default
            if (iconToUse == null)
            {
                // Second attempt with the default icon; if this also yields null, the sprite is
                // set to null and the button is still shown.
                yield return StartCoroutine(ZappitiBusiness.Instance.GetSpriteFromBundle("ContextualViews/icons/96x96/icones-barre-haut-integration-defaut", res =>
                {
                    iconToUse = res;
                }));
            }

            BackToSourceIcon.sprite = iconToUse;
            BackToSource.gameObject.SetActive(true);
        }

        void InitTouchComponents()
        {
            InitTouchButton(PreviousButton, () => GoToPreviousMenu());
            InitTouchButton(MiscButton, () => ShowMisc());
            InitTouchButton(BackToSource, () => BackToSourceApp());

            _touchBarReceiver = gameObject.AddComponent<TouchReceiver>();
            _touchBarReceiver.StopRaycast = true;
        }

        /// <summary>
        /// Reads LaunchSource again at press time, so it reopens the current source rather than the
        /// one the icon was chosen for.
        /// </summary>
        void BackToSourceApp()
        {
            var source = ZappitiBusiness.Instance.LaunchSource;
            if (!string.IsNullOrEmpty(source))
            {
                Application.OpenURL(source); //just open back to the original source (e.g. "control4://")
            }
        }

        /// <summary>
        /// HasFocus is passed as a delegate, so it is evaluated each time the button calls it, not
        /// once here.
        /// </summary>
        void InitTouchButton(TouchReceiverButton receiver, System.Action shortPressAction)
        {
            receiver.ParentView = null;
            receiver.HasFocus = HasFocus;
            receiver.OnShortPressAction = shortPressAction;
        }

        /// <summary>
        /// True only when the active view carries a MenuComponent or a SynopsisComponent; both
        /// lookups read CurrentActiveView afresh.
        /// </summary>
        private bool HasFocus()
        {
            return NavigationController.Instance.CurrentActiveView.GetComponent<MenuComponent>() != null || NavigationController.Instance.CurrentActiveView.GetComponent<SynopsisComponent>() != null;
        }
        void GoToPreviousMenu()
        {
            ZappitiController.Instance.GoToPreviousMenu();
        }

        void ShowMisc()
        {
            NavigationController.Instance.ReactToOptionPress();
        }

        void ShowVirtualRemote()
        {
            ZappitiController.Instance.ShowVirtualRemote();
        }
    }
}
