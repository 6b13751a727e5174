/*
 * Popup for entering a login and password for a network path. InitTextField prefills the fields,
 * decrypting the stored password, and makes OK the selected element when a login is present.
 * OnValidatePress copies the fields into UserResult and PasswordResult, raises OnConfirm and
 * closes. Destroy raises OnCancel and closes.
 */
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.FolderMobile
{
    internal class PopupFolderAdvancedSmbNfsComponent : MonoBehaviour
    {

        public string Path { get; set; }
        public Text title;
        public string UserResult { get; set; }
        public string PasswordResult { get; set; }

        public Text ErrorText;
        public UnityEvent OnConfirm;
        public UnityEvent OnCancel;
        public Button ButtonOk;

        public InputField Login;
        public InputField Password;



        private void Start()
        {
            Login.interactable = true;
            Password.interactable = true;

            Login.onValidateInput = InputFieldExtension.ValidateNoNewLine;
            Password.onValidateInput = InputFieldExtension.ValidateNoNewLine;
        }

        public void InitTextField(string user, string password)
        {
            // A null user shows as an empty field.
            Login.text = user ?? "";
            var key = "YOUR_ENCRYPTION_KEY";
            Password.text = CryptoHelper.Decrypt(password, key);
            if (!string.IsNullOrEmpty(Login.text))
            {
                GetComponent<ViewComponent>().SelectedElement = ButtonOk.gameObject;
            }
        }

        public void OnValidatePress()
        {
            // Results are stored before OnConfirm is raised so its listeners can read them; the
            // password is kept as typed.
            UserResult = Login.text;
            PasswordResult = Password.text;

            if (OnConfirm != null)
                OnConfirm.Invoke();

            Destroy(this.gameObject);
        }

        public void OnChangeValueinputField()
        {
            Login.textComponent.color = Color.white;
            Password.textComponent.color = Color.white;
        }

        public void Destroy()
        {
            if (OnCancel != null)
                OnCancel.Invoke();
            Destroy(this.gameObject);
        }
    }
}
