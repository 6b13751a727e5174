/*
 * Keeps the attached RectTransform within the screen, sizing it at Awake and again whenever the
 * device changes.
 */
using UnityEngine;
using Assets.Scripts.Components.CanvasScalers;
using Assets.Scripts.Helpers.ScreenHelpers;

namespace Assets.Scripts.UI
{
    public class ResponsiveFitWindow : ResponsiveBase
    {
        public RectTransform SelectionPanel { get; set; }


        private void Awake()
        {
            SelectionPanel = GetComponent<RectTransform>();
            Refresh();
        }

        private void Update()
        {
            RefreshIfDeviceChanged();
        }

        /// <summary>
        /// The panel's on-screen size is sizeDelta times the canvas zoom. It stays unchanged only
        /// on a device with a diagonal of at least 9.1 whose screen holds it; otherwise it fills
        /// the screen, so 1920x1080 at zoom 2 gives a sizeDelta of 960x540.
        /// </summary>
        public override void Refresh()
        {
            if (SelectionPanel == null)
                return;
            
            var size = (Vector3)(SelectionPanel.sizeDelta * ScreenDensityCanvasScaler.CanvasZoomFactor);
            var newSize = new Vector2(Screen.width, Screen.height);
          
            if (ScreenHelper.CurrentDevice.Diagonal >= 9.1 && Screen.width >= size.x && Screen.height >= size.y)
            {                
                return;
            }

            SelectionPanel.sizeDelta = newSize / ScreenDensityCanvasScaler.CanvasZoomFactor;
        }
    }
}
