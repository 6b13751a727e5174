/*
 * Desktop share list. Like the settings share view, it fetches shares on start, sends a new share
 * from the input field, adds a pending row, and refetches to rebuild the rows. It sets no
 * navigation links and has no parent screen.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components.Settings {
#pragma warning disable 649
    public class ShareViewDesktopComponent : MonoBehaviour
    {
        public GameObject SharedWithContainer;
        public InputField ShareWithInput;

        void Start()
        {
            StartCoroutine(MakeGetSharesRequest());
        }
        public void AddShareRequest()
        {
            StartCoroutine(MakeShareWithRequest());
        }

        public IEnumerator MakeShareWithRequest()
        {
            // The input field must be assigned, because the email is always read from it.
            string email = ShareWithInput.text;
            ShareWithResult resultShareWith = null;
            yield return StartCoroutine(ZappitiClient.ShareWithRequest(email, null, k => {
                resultShareWith = k;
            }));
            // On failure the typed email stays in the field and no row is added.
            if (resultShareWith.ErrorCode != ErrorCode.Success)
            {
                Debug.Log("Something gone wrong on sharewith request.");
                yield break;
            }

            ShareWithInput.text = "";
            // The pending row is removed again when the refetch below rebuilds the container.
            var go = GUIHelper.Instanciate(Prefabs.Instance.ShareWith, SharedWithContainer);
            go.GetComponent<ShareWithComponent>().EmailText = email;
            go.GetComponent<ShareWithComponent>().StateText = "Sending Request...";
            StartCoroutine(MakeGetSharesRequest());
        }

        public IEnumerator MakeGetSharesRequest()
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

            // Old rows are removed only after a successful fetch. If the fetch fails, the previous
            // list stays visible.
            foreach (Transform child in SharedWithContainer.transform)
            {
                Destroy(child.gameObject);
            }

            int index = 0;
            // Rows get their email, a state translated from the "ShareConfigView." key, and their
            // zero-based position in server order.
            foreach (ShareResult share in resultGetShares.Shares)
            {
                string status = LocalizationComponent.TranslateText("ShareConfigView." + share.ShareState);

                var go = GUIHelper.Instanciate(Prefabs.Instance.ShareWith, SharedWithContainer);
                var tokenComponent = go.GetComponent<ShareWithComponent>();
                tokenComponent.EmailText = share.Email;
                tokenComponent.StateText = status;
                tokenComponent.index = index;
                index++;
            }
        }
    }
}
