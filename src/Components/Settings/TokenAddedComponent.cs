/*
 * Shows one account token as a list row with a revoke button. Revoking asks the cloud client to
 * release the token, then either shows a mapped error message or asks the parent account view to
 * refetch its tokens. Neighbour links set by the parent become the revoke button's explicit
 * navigation when the row starts or is rewired.
 */
using Assets.Scripts.Business;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components.Settings {
#pragma warning disable 649
    public class TokenAddedComponent : MonoBehaviour
    {
        public Text TokenText;
        public Text TokenType;
        public Text State;
        public Image Background;
        /// <summary>
        /// Zero-based position in the list, used for row striping.
        /// </summary>
        public int index;
        public Selectable onUp;
        public Selectable OnDown;
        public Selectable OnLeft;
        public AccountViewDesktopComponent parent;
        public Button RevokeButton;

        public string TokenTextString
        {
            set { TokenText.text = value; }
            get { return TokenText.text; }
        }

        public string TokenTypeString
        {
            set { TokenType.text = value; }
            get { return TokenType.text; }
        }

        public string StateText
        {
            set { State.text = value; }
            get { return State.text; }
        }
#pragma warning restore 649
        void Start()
        {
            // Rows at odd positions get a 20% white background, so positions 1, 3 and 5 are
            // striped and 0, 2 and 4 keep their default colour.
            if (index % 2 != 0)
            {
                Background.color = new Color(1f, 1f, 1f, 0.2f);
            }
            InitNavigation();
        }

        public void RevokeToken()
        {
            StartCoroutine(MakeRemoveTokenRequest());
        }

        /// <summary>
        /// Shows a localised "trying" state, then releases the token whose text is displayed in
        /// TokenText.
        /// </summary>
        public IEnumerator MakeRemoveTokenRequest()
        {
            State.text = LocalizationComponent.TranslateText("ReleaseToken.Trying");
            ErrorCodeResult resultRemoveTokens = null;
            yield return StartCoroutine(RenvetecCloudClient.ReleaseToken(TokenText.text, k => {
                resultRemoveTokens = k;
            }));
            if (resultRemoveTokens.ErrorCode != ErrorCode.Success)
            {
                // Unmapped error codes show the Failed message, so that key must exist
                // in the dictionary.
                State.text = parent.ReleaseTokenMsgDictionary.ContainsKey(resultRemoveTokens.ErrorCode) ? parent.ReleaseTokenMsgDictionary[resultRemoveTokens.ErrorCode] : parent.ReleaseTokenMsgDictionary[ErrorCode.Failed];
                Debug.Log("Something gone wrong on RemoveTokenRequest.");
            }
            else
            {
                // On success the row does not update itself; the parent's refetch rebuilds the
                // list.
                parent.GetTokenRequestCoroutine();
            }
        }

        public Selectable GetFirstElement()
        {
            return RevokeButton;
        }

        /// <summary>
        /// Up, Down and Left come from the fields the parent set. Right keeps the button's current
        /// target. The parent must set these fields before calling this method again for the change
        /// to take effect.
        /// </summary>
        public void InitNavigation()
        {
            RevokeButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = onUp,
                selectOnDown = OnDown,
                selectOnLeft = OnLeft,
                selectOnRight = RevokeButton.navigation.selectOnRight
            };
        }
    }
}
