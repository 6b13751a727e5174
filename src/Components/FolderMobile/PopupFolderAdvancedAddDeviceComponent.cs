/*
 * Popup for adding a network device by host and shared folder. OnPressOK rejects a blank host.
 * Otherwise it updates the stored credential for the upper-cased host or adds a new one, marks the
 * host name as manual, saves the configuration, raises OnConfirm and destroys the popup. Any
 * exception shows the translated error and keeps the popup open. Cancelling raises OnCancel.
 */
using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.FolderMobile
{
    internal class PopupFolderAdvancedAddDeviceComponent : MonoBehaviour
    {
        public Text title;
        public Text ErrorText;
        public UnityEvent OnConfirm;
        public UnityEvent OnCancel;
        public InputField Ip;
        public InputField SharedFolder;


        private void Start()
        {
            Ip.interactable = true;
            Ip.onValidateInput = InputFieldExtension.ValidateNoNewLine;

            SharedFolder.interactable = true;
            SharedFolder.onValidateInput = InputFieldExtension.ValidateNoNewLine;
        }

        public void OnPressOK()
        {
            // Whitespace-only input counts as empty.
            if (string.IsNullOrEmpty(Ip.text.Trim()))
            {
                ErrorText.text = LocalizationComponent.TranslateText("PopupFolderAdvanced.ErrorAddDevice");
                ErrorText.gameObject.SetActive(true);
                return;
            }

            try
            {
                // The host is upper-cased both here and when adding, so lookup and insert use the
                // same key whatever case was typed.
                var cred = ZappitiBusiness.Instance.Configuration.GetCredential(Ip.text.ToUpper());

                if (cred != null)
                {
                    cred.IsHostNameManual = true;
                    cred.SharedFolder = SharedFolder.text;
                }
                else
                {
                    cred = new Credential
                    {
                        IsHostNameManual = true,
                        SharedFolder = SharedFolder.text
                    };
                    ZappitiBusiness.Instance.Configuration.AddCredentials(Ip.text.ToUpper(), cred);
                }
                // Both branches reach the save, so an existing credential edited in place is
                // persisted too.
                ZappitiBusiness.Instance.SaveConfiguration();
            }
            catch
            {
                // Failures from lookup, add or save land here; OnConfirm is not raised and the
                // popup stays open.
                ErrorText.text = LocalizationComponent.TranslateText("PopupFolderAdvanced.ErrorAddDevice");
                ErrorText.gameObject.SetActive(true);
                return;
            }

            if (OnConfirm != null)
                OnConfirm.Invoke();

            Destroy(this.gameObject);
        }

        public void OnChangeValueinputField()
        {
            Ip.textComponent.color = Color.white;
        }

        public void Destroy()
        {
            if (OnCancel != null)
                OnCancel.Invoke();
            Destroy(this.gameObject);
        }
    }
}
