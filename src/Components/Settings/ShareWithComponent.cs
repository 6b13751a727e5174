using Assets.Scripts.Business;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components.Settings {
#pragma warning disable 649
    /// <summary>
    /// One row of the share list: the e-mail the collection is shared with, the share state and a
    /// revoke button.
    /// </summary>
    public class ShareWithComponent : MonoBehaviour
    {
        public Text Email;
        public Text State;
        public Image Background;
        public int index;
        public Selectable onUp;
        public Selectable OnDown;
        public ShareViewComponent parent;
        public UnityEngine.UI.Button RevokeButton;

        public string EmailText
        {
            set { Email.text = value; }
            get { return Email.text; }
        }

        public string StateText
        {
            set { State.text = value; }
            get { return State.text; }
        }
#pragma warning restore 649
        void Start()
        {
            // Odd rows are tinted, as in the token list.
            if (index % 2 != 0)
            {
                Background.color = new Color(1f, 1f, 1f, 0.2f);
            }
            InitNavigation();
        }

        public void RevokeShare()
        {
            StartCoroutine(MakeRemoveShareRequest());
        }

        /// <summary>
        /// On success the owning view reloads the whole list. Rows of the desktop view have no
        /// parent and are left as they are.
        /// </summary>
        public IEnumerator MakeRemoveShareRequest()
        {
            RemoveShareResult resultRemoveShare = null;
            yield return StartCoroutine(ZappitiClient.RemoveShareRequest(EmailText, k => {
                resultRemoveShare = k;
            }));
            if (resultRemoveShare == null || resultRemoveShare.ErrorCode != ErrorCode.Success)
            {
                Debug.Log("Something gone wrong on RemoveShareRequest.");
                yield break;
            }

            if (parent != null)
            {
                parent.GetSharesRequestCoroutine();
            }
        }

        public Selectable GetFirstElement()
        {
            return RevokeButton;
        }

        public void InitNavigation()
        {
            RevokeButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = onUp,
                selectOnDown = OnDown,
                selectOnLeft = RevokeButton.navigation.selectOnLeft,
                selectOnRight = RevokeButton.navigation.selectOnRight
            };
        }
    }
}
