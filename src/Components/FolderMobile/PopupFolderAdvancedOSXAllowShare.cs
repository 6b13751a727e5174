/*
 * Popup sized to the screen once at start. Validating it raises OnConfirm and closes it, while
 * Destroy just closes it.
 */
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.FolderMobile
{
    public class PopupFolderAdvancedOSXAllowShare : MonoBehaviour
    {
        public Renvetec.Api.Common.Folder Folder;
        public RectTransform popupRectTransform;
        public UnityEvent OnConfirm;

        private float _width;
        private float _height;

        public void Start()
        {
            // Width is 500, or 85% of the screen when it is narrower than 500 pixels, so a
            // 400-pixel screen gives 340. Height works the same with 350.
            _width = Screen.width < 500 ? Screen.width * 0.85f : 500;
            _height = Screen.height < 350 ? Screen.height * 0.85f : 350;
            popupRectTransform.sizeDelta = new Vector2(_width, _height);
        }

        public void Update()
        {
        }

        public void OnValidatePress()
        {
            OnConfirm.Invoke();
            Destroy(this.gameObject);
        }

        public void Destroy()
        {
            Destroy(this.gameObject);
        }
    }
}
