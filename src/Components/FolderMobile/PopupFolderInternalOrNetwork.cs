/*
 * Popup asking whether a folder is on internal storage or on the network. Each button sets
 * FolderShareType, raises OnConfirm so listeners can read the choice, and destroys the popup. The
 * popup is resized to the screen every frame.
 */
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.FolderMobile
{
    internal class PopupFolderInternalOrNetwork : MonoBehaviour
    {
        public FolderShareType FolderShareType;
        public Text title;
        public UnityEvent OnConfirm;

        public RectTransform popupRectTransform;

        private float _width;
        private float _height;
        public bool IsFromGtk { get; set; }

        void Start()
        {
            _width = Screen.width < 500 ? Screen.width * 0.85f : 500;
            _height = Screen.height < 350 ? Screen.height * 0.85f : 350;
            popupRectTransform.sizeDelta = new Vector2(_width, _height);
        }

        void Update()
        {
            // Repeated each frame with the same 500 by 350 cap as Start, so the size follows
            // screen changes.
            _width = Screen.width < 500 ? Screen.width * 0.85f : 500;
            _height = Screen.height < 350 ? Screen.height * 0.85f : 350;
            popupRectTransform.sizeDelta = new Vector2(_width, _height);
        }

        public void OnInternalPress()
        {
            FolderShareType = FolderShareType.LocalStorage;
            if (OnConfirm != null)
                OnConfirm.Invoke();
            Destroy(this.gameObject);
        }

        public void OnExternalPress()
        {
            // The network choice depends on IsFromGtk: SmbShare when set,
            // LocalStorageToShareFromUnity otherwise. PopupFolderAdvancedPAllowShare handles
            // SmbShare through ZappitiClient and any other type through ShareFolderBusiness.
            FolderShareType = IsFromGtk ? FolderShareType.SmbShare : FolderShareType.LocalStorageToShareFromUnity;
            if (OnConfirm != null)
                OnConfirm.Invoke();
            Destroy(this.gameObject);
        }

        public void Destroy()
        {
            Destroy(this.gameObject);
        }
    }
}
