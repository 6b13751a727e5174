/*
 * Sizes a popup to a fixed Width by Height, except that a screen under 500 pixels wide or 350 tall
 * gets 85% of that screen dimension instead. Start applies the size once, and Update repeats it
 * every frame while AutoResize is set. Destroying the object, by Destroy or otherwise, raises
 * onDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class PopupNoScrollNewViewComponent : MonoBehaviour
    {
        public GameObject Content;
        public Text title;
        public RectTransform popupRectTransform;
        public UnityEvent onDestroy;
        public float Width = 500;
        public float Height = 350;
        public bool AutoResize = true;

        private float _width;
        private float _height;

        void Start()
        {
            // The thresholds are the literals 500 and 350, not the Width and Height fields: a 400
            // px wide screen gives 340, while Width 800 on a 600 px screen stays 800.
            _width = Screen.width < 500 ? Screen.width * 0.85f : Width;
            _height = Screen.height < 350 ? Screen.height * 0.85f : Height;

            popupRectTransform.sizeDelta = new Vector2(_width, _height);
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
