using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Warning shown while the internet check reports no connection, and hidden again as soon as
    /// the connection is back.
    /// </summary>
    public class NoInternetWarnerComponent : MonoBehaviour
    {
        public GameObject Content;
        public Text Message;

        private bool _isInit;

        /// <summary>
        /// Fills the message in the current language; the warning follows the connection state
        /// from then on.
        /// </summary>
        public void Init()
        {
            Message.text = LocalizationComponent.TranslateText("LogInPopup.NoInternet");
            _isInit = true;
        }

        private void Update()
        {
            if (!_isInit)
            {
                return;
            }

            bool isOffline = !ZappitiBusiness.Instance.IsInternetActive;
            if (Content.activeSelf != isOffline)
            {
                Content.SetActive(isOffline);
            }
        }
    }
}
