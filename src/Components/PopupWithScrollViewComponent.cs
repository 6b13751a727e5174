/*
 * Keeps a popup at a fixed Width by Height, shrinking to 85% of the screen dimension on screens
 * under 500 wide or 350 tall, and raises onDestroy when destroyed. Start only hides BackButton
 * when one is set. Sizing happens solely in Update, so with AutoResize off the popup keeps its
 * authored size.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class PopupWithScrollViewComponent : MonoBehaviour
    {
        public GameObject Content;
        public Text title;
        public RectTransform popupRectTransform;
        public UnityEvent onDestroy;
        public GameObject BackButton;
        public float Width = 500;
        public float Height = 350;
        public bool AutoResize = true;

        private float _width;
        private float _height;

        void Start()
        {
            if (BackButton != null)
            {
                BackButton.SetActive(false);
            }
        }

        void Update()
        {
            if (!AutoResize) return;

            _width = Screen.width < 500 ? Screen.width * 0.85f : Width;
            _height = Screen.height < 350 ? Screen.height * 0.85f : Height;

            popupRectTransform.sizeDelta = new Vector2(_width, _height);
        }

        public void Destroy()
        {
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            onDestroy?.Invoke();
        }
    }
}
