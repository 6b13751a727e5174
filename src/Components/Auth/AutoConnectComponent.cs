/*
 * Shows the auto-connect status text: a non-empty message is displayed as given, while null or
 * empty falls back to the localized "AutoConnect.Loading" text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Auth
{
    public class AutoConnectComponent : MonoBehaviour
    {
        public Text Status;
        public GameObject Loader;
        public GameObject AdContainer;
        public Image AdImage;

        public void ChangeLoadingMessage(string message)
        {
            if (!String.IsNullOrEmpty(message))
                Status.text = message;
            else
                Status.text = LocalizationComponent.TranslateText("AutoConnect.Loading");
        }
    }
}
