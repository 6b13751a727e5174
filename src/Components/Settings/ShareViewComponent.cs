/*
 * Manages the account's share list in the settings screen. On start, and after each successful
 * share request, it fetches every share and rebuilds the rows in SharedWithContainer. It chains
 * their navigation from the add button down through each row to the save button. A new email comes
 * from the input field when there is one, or from a mobile popup that this view opens. After
 * rebuilding, it asks the parent settings screen to relink its menu and save button to the
 * refreshed rows.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.AutoUI;
using Assets.Scripts.Helpers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components.Settings {
#pragma warning disable 649
    public class ShareViewComponent : SettingsAutoUiView
    {
        public GameObject SharedWithContainer;
        public InputField ShareWithInput;
        public GameObject MailMobilePrefab;
        private SettingsComponent _parent;
        /// <summary>
        /// Rows from the latest successful fetch, in server order. GetLastElement and SetNavigation
        /// read this list.
        /// </summary>
        private List<ShareWithComponent> _shares = new List<ShareWithComponent>();
        public Button SaveButton;
        public Button AddShareButton;
        private string _email;
#pragma warning restore 649
        void Start()
        {
            StartCoroutine(GetSharesRequest());
        }

        public void AddShareRequest()
        {
            StartCoroutine(MakeShareWithRequest(null));
        }

        public void MakeShareRequestCoroutine(string text)
        {
            StartCoroutine(MakeShareWithRequest(text));
        }

        /// <summary>
        /// Takes the email from ShareWithInput when that field exists, in which case text is
        /// ignored. Otherwise it uses text, and the email stays empty when both are missing or
        /// empty.
        /// </summary>
        public IEnumerator MakeShareWithRequest(string text)
        {
            string email = "";
            if (ShareWithInput != null)
            {
                email = ShareWithInput.text;
            }
            else if (!string.IsNullOrEmpty(text))
            {
                email = text;
            }
            
            
            ShareWithResult resultShareWith = null;
            yield return StartCoroutine(ZappitiClient.ShareWithRequest(email, null, k => {
                resultShareWith = k;
            }));
            // ErrorCode.Success is treated as success; any other code stops the request.
            if (resultShareWith.ErrorCode != ErrorCode.Success)
            {
                Debug.Log("Something gone wrong on sharewith request.");
                yield break;
            }

            if (ShareWithInput != null)
            {
                ShareWithInput.text = "";
            }

            // Adds a temporary row marked "Sending Request..." until the refetch below rebuilds
            // the container and replaces it.
            var go = GUIHelper.Instanciate(Prefabs.Instance.ShareWith, SharedWithContainer);
            go.GetComponent<ShareWithComponent>().EmailText = email;
            go.GetComponent<ShareWithComponent>().StateText = "Sending Request...";
            StartCoroutine(GetSharesRequest());
        }

        public void GetSharesRequestCoroutine()
        {
            StartCoroutine(GetSharesRequest());
        }

        /// <summary>
        /// Rebuilds the share rows from the server. If the fetch fails, the existing rows and
        /// navigation stay as they were.
        /// </summary>
        public IEnumerator GetSharesRequest()
        {
            SharesResult resultGetShares = null;
            yield return StartCoroutine(ZappitiClient.GetSharesRequest(null, k => {
                resultGetShares = k;
            }));
            if (resultGetShares.ErrorCode != ErrorCode.Success)
            {
                Debug.Log("Something gone wrong on getSharesRequest.");
                yield break;
            }

            foreach (Transform child in SharedWithContainer.transform)
            {
                // Unity's Destroy takes effect at the end of the frame, so the old rows are still
                // children while the new ones are being added.
                Destroy(child.gameObject);
            }

            _shares = new List<ShareWithComponent>();
            int index = 0;
            foreach (ShareResult share in resultGetShares.Shares)
            {
                // Each share state is shown through the "ShareConfigView." localisation key built
                // from it.
                string status = LocalizationComponent.TranslateText("ShareConfigView." + share.ShareState);

                var go = GUIHelper.Instanciate(Prefabs.Instance.ShareWith, SharedWithContainer);
                var tokenComponent = go.GetComponent<ShareWithComponent>();
                tokenComponent.parent = this;
                tokenComponent.EmailText = share.Email;
                tokenComponent.StateText = status;
                tokenComponent.index = index;
                // Links each row to its neighbours. With three shares A, B and C: A's Up is the
                // add button, B's Up is A's first element, and C's Up is B's. Each previous row's
                // Down is set to the new row, and that previous row's navigation is rebuilt
                // immediately.
                tokenComponent.onUp = index == 0 ? AddShareButton : _shares.LastOrDefault().GetFirstElement();
                if (_shares.LastOrDefault() != null)
                {
                    _shares.LastOrDefault().OnDown = tokenComponent.GetFirstElement();
                    _shares.LastOrDefault().InitNavigation();
                }
                    
                index++;
                _shares.Add(tokenComponent);
            }

            // The last row's Down becomes the save button. Without a save button, the last row
            // keeps whatever Down it had.
            if (SaveButton != null)
            {
                var elem = _shares.LastOrDefault();
                if (elem != null)
                {
                    elem.OnDown = SaveButton;
                    elem.InitNavigation();
                }
            }
            SetNavigation();
            // Requires Init to have set _parent before the fetch completes. This lets the screen's
            // menu toggles and save button point at the rebuilt first and last elements.
            _parent.InitNavigation(this);
        }

        public void AddShareMobile()
        {
            StartCoroutine(ShowAddShareCoroutine());
        }

        /// <summary>
        /// Loads the no-scroll popup under the app canvas. If no popup is returned, it stops
        /// without showing anything.
        /// </summary>
        private IEnumerator ShowAddShareCoroutine()
        {
            PopupNoScrollViewComponent popup = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView("ContextualViews/PopupWindows/PopupNoScroll", Controllers.Applications.ZappitiController.Instance.Canvas, (PopupNoScrollViewComponent result) =>
            {
                popup = result;
            }));
            if (popup == null)
            {
                yield break;
            }
            popup.title.text = "ShareConfigView.ShareEmail";
            var content = GUIHelper.Instanciate(MailMobilePrefab, popup.Content);
            var addShareComponent = content.GetComponentInChildren<AddShareMobileComponent>();
            // The popup content receives this view and the popup, which gives it access to
            // MakeShareRequestCoroutine.
            addShareComponent.parent = this;
            addShareComponent.parentPopup = popup;
        }

        public override void Init(SettingsComponent parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Shares are sent to the server as requests are made, so there is nothing to write on
        /// save.
        /// </summary>
        public override void Save()
        {
            
        }

        public override void InitNavigation()
        {
            SetNavigation();
        }

        public override Selectable GetFirstElement()
        {
            return AddShareButton;
        }

        /// <summary>
        /// Returns the last row's first element, or the add button when the list is empty, so
        /// callers always get a selectable.
        /// </summary>
        public override Selectable GetLastElement()
        {
            var lastToken = _shares.LastOrDefault();
            if (lastToken != null)
            {
                return lastToken.GetFirstElement();
            }
            return AddShareButton;
        }

        /// <summary>
        /// The add button's Down goes to the first row, or to the save button when there are no
        /// rows. Its other directions keep their current targets.
        /// </summary>
        private void SetNavigation()
        {
            var firstShare = _shares.FirstOrDefault();
            Selectable down = firstShare != null ? firstShare.GetFirstElement() : SaveButton;
            AddShareButton.navigation = new Navigation()
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = AddShareButton.navigation.selectOnUp,
                selectOnDown = down, 
                selectOnLeft = AddShareButton.navigation.selectOnLeft,
                selectOnRight = AddShareButton.navigation.selectOnRight,
            };
            if (SaveButton != null)
            {
                // The save button's Up is the last element and its Down wraps back to the add
                // button.
                SaveButton.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = GetLastElement(),
                    selectOnDown = GetFirstElement(),
                    selectOnLeft = SaveButton.navigation.selectOnLeft,
                    selectOnRight = SaveButton.navigation.selectOnRight
                };
            }
            
        }
    }
}
