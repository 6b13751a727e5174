/*
 * Shows a popup listing migration paths that could not be reached, and lets the user retry or
 * cancel. Reset hides the loader, shows the popup, moves view focus to the Retry button and
 * rebuilds one text item per path. OnRetry swaps the popup for the loader and runs RetryCoroutine,
 * which authenticates again through ZappitiClient.Auth with the stored email and auth key. A
 * successful result with an empty DiskConnectMigrate list calls OnOkAction and destroys this
 * object; any other result brings the popup back. OnCancel destroys the object without calling
 * OnOkAction.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components.Migration
{
    public class MigrationUnreachablePathComponent : MonoBehaviour
    {
        [SerializeField]
        public GameObject UnreachablePathContainer;

        [SerializeField]
        public GameObject UnreachablePathPrefab;

        [SerializeField] public Button Cancel;
        [SerializeField] public Button Retry;

        [SerializeField] public GameObject Popup;

        [SerializeField] public GameObject Loader;

        /// <summary>
        /// Called only after a retry succeeds with no paths left, just before this object is
        /// destroyed; it may be left null.
        /// </summary>
        public Action OnOkAction;

        // Use this for initialization
        void Start () {
		
        }
	
        // Update is called once per frame
        void Update () {
		
        }

        public void Reset(string[] unreachablePaths)
        {
            Loader.SetActive(false);
            Popup.SetActive(true);
            
            // SelectedElement is set after FocusOut because FocusOut can overwrite it with the
            // navigation controller's current selection, which would drop Retry as the element
            // FocusIn should use.
            ViewComponent view = GetComponent<ViewComponent>();
            view.FocusOut();
            view.SelectedElement = Retry.gameObject;
            view.FocusIn();
            // Old items are cleared first so that repeated Reset calls replace the list instead of
            // adding to it.
            UnreachablePathContainer.ClearChilds();

            foreach (var unreachablePath in unreachablePaths)
            {
                var instancePathItem = GUIHelper.Instanciate(UnreachablePathPrefab, UnreachablePathContainer);

                var text = instancePathItem.GetComponent<Text>();
                text.text = unreachablePath;
            }
        }

        public void OnRetry()
        {
            Popup.SetActive(false);
            Loader.SetActive(true);
            StartCoroutine(RetryCoroutine());
        }

        public void OnCancel()
        {
            Destroy(gameObject);            
        }

        public IEnumerator RetryCoroutine()
        {
            // Stays null if the Auth callback never runs, and that case is handled below.
            AuthResult auth = null;
            yield return StartCoroutine(ZappitiClient.Auth(ZappitiBusiness.Instance.Configuration.Email, ZappitiBusiness.Instance.AuthKey.ToString(),
                result =>
                {
                    auth = result;
                }));

            if (auth != null)
            {
                // Success alone is not enough: if the result still lists paths, for example two of
                // them, the code falls through and Reset shows those two.
                if (ErrorCode.Success.Equals(auth.ErrorCode) && !auth.DiskConnectMigrate.Any())
                {
                    if (OnOkAction != null)
                    {
                        OnOkAction();
                    }
                    Destroy(gameObject);
                    yield break;
                }
            }

            // If Auth returns no result, the popup is shown again with the previous list.
            if (auth != null) Reset(auth.DiskConnectMigrate);
            else
            {
                // With no result the container keeps the items from the last Reset, so only the
                // popup and loader are switched.
                Loader.SetActive(false);
                Popup.SetActive(true);
            }

        }
    }
}
