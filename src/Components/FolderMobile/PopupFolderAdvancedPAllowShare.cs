/*
 * Popup that shares a folder and waits for the outcome. Start runs Retry once and then polls
 * CheckShare every second. Retry shares through ZappitiClient for SMB shares and through
 * ShareFolderBusiness otherwise, and both paths store their outcome in ShareResult. CheckShare
 * raises OnConfirm and closes on success. On failure it clears the result and shows the failed
 * panel with the retry button enabled. The popup is resized to the screen every frame.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers.BrowsingHelpers;
using System.Collections;
using System.Linq;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components.FolderMobile
{
    internal class PopupFolderAdvancedPAllowShare : MonoBehaviour
    {
        public Folder Folder;
        public Text title;
        public RectTransform popupRectTransform;
        public UnityEngine.Events.UnityEvent OnConfirm;
        public GameObject LoadingPanel;
        public GameObject FailedPanel;
        public Button ButtonRetry;
        public FolderShareType FolderShareType { get; set; }
        public ShareFolderResult ShareResult { get; set; }

        private float _width;
        private float _height;
        public string Mapped;

        // Browsing Helper
        private AbstractBrowsingHelper BrowsingHelper;

        IEnumerator Start()
        {
            _width = Screen.width < 500 ? Screen.width * 0.85f : 500;
            _height = Screen.height < 350 ? Screen.height * 0.85f : 350;
            popupRectTransform.sizeDelta = new Vector2(_width, _height);

            ButtonRetry.interactable = false;
            // Polling starts only after the first attempt's coroutine has finished.
            yield return StartCoroutine(Retry());

            // Invoked by name: the first call comes after 1 second, then one every second.
            InvokeRepeating("CheckShare", 1, 1);
        }

        void Update()
        {
            // Repeated each frame so the size follows screen changes, with the same 500 by 350 cap
            // as in Start.
            _width = Screen.width < 500 ? Screen.width * 0.85f : 500;
            _height = Screen.height < 350 ? Screen.height * 0.85f : 350;
            popupRectTransform.sizeDelta = new Vector2(_width, _height);
        }

        public void CheckShare()
        {
            if (ShareResult != null)
            {
                if (ShareResult.ErrorCode == ErrorCode.Success)
                {
                    if (OnConfirm != null)
                        OnConfirm.Invoke();
                    Destroy(this.gameObject);
                }
                else
                {
                    // Clearing the result stops later polls from reacting again until a new
                    // attempt stores one.
                    ShareResult = null;
                    LoadingPanel.SetActive(false);
                    FailedPanel.SetActive(true);
                    ButtonRetry.interactable = true;
                }
            }
        }

        public void OnValidatePress()
        {
            // Retry disables the button first, so it stays off until CheckShare sees a failure.
            StartCoroutine(Retry());
        }

        IEnumerator Retry()
        {
            ButtonRetry.interactable = false;
            LoadingPanel.SetActive(true);
            FailedPanel.SetActive(false);

            if (FolderShareType == FolderShareType.SmbShare)
            {
                yield return StartCoroutine(ZappitiClient.ShareFolder(Folder, (k) =>
                {
                    ShareResult = k;
                }));
            }
            else
            {
                yield return StartCoroutine(ShareFolderFromUnityClient());
            }
        }

        IEnumerator ShareFolderFromUnityClient()
        {
            var shareFolderBusiness = new ShareFolderBusiness(Folder);
            string uncPath = null;

            yield return StartCoroutine(shareFolderBusiness.DoWorkShareFolder(res => uncPath = res));
            // A null or empty path counts as a failure.
            ShareResult = new ShareFolderResult
            {
                ErrorCode = string.IsNullOrEmpty(uncPath) ? ErrorCode.Failed : ErrorCode.Success,
                UncPath = uncPath,
                Host = GetHost(uncPath)
            };
        }

        string GetHost(string uncPath)
        {
            // Takes the first non-empty segment, so "\\server\share" gives "server"; a null path
            // gives null.
            return uncPath?.Split(new[] { '\\', '/' }, System.StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
        }

        public void Destroy()
        {
            Destroy(this.gameObject);
        }
    }
}
