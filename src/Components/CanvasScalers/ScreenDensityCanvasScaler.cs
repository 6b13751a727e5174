using Assets.Scripts.Helpers.ScreenHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.CanvasScalers
{
    /// <summary>
    /// Scales its canvas by the screen density, so the UI keeps the same physical size on every
    /// screen. The factor is the screen's dpi over the dpi of the 800x480, 4 inch reference screen,
    /// and is shared through CanvasZoomFactor for code that converts screen pixels to canvas units.
    /// </summary>
    [RequireComponent(typeof(CanvasScaler))]
    public class ScreenDensityCanvasScaler : MonoBehaviour
    {
        private const float ReferenceWidth = 800;
        private const float ReferenceHeight = 480;
        private const float ReferenceDiagonal = 4;

        public static float CanvasZoomFactor { get; private set; } = 1;

        private CanvasScaler _canvasScaler;

        private void Awake()
        {
            _canvasScaler = GetComponent<CanvasScaler>();
            _canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ConstantPixelSize;
        }

        /// <summary>
        /// Refreshed every frame, since the screen can change at run time. An unknown dpi (0)
        /// keeps a factor of 1.
        /// </summary>
        private void Update()
        {
            float dpi = ScreenHelper.GetDpiFromResolutionAndScreenDiag();
            float referenceDpi = new Vector2(ReferenceWidth, ReferenceHeight).magnitude / ReferenceDiagonal;
            float zoomFactor = dpi > 0 ? dpi / referenceDpi : 1;

            if (zoomFactor != CanvasZoomFactor || _canvasScaler.scaleFactor != zoomFactor)
            {
                CanvasZoomFactor = zoomFactor;
                _canvasScaler.scaleFactor = zoomFactor;
                AdaptingEventSystemDragThreshold.UpdatePixelDrag(zoomFactor);
            }
        }
    }
}
