/*
 * Holds a wrapped UI object with its canvas, raycaster, transform, index and active and focus
 * flags, and keeps raycasting in step with mouse input.
 */
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Prototype
{
    public class CanvasWrapperComponent : MonoBehaviour
    {
        public GameObject WrappedUiElement { get; set; }
        public Canvas Canvas;
        public GraphicRaycaster GraphicRaycaster;
        public RectTransform RectTransform;
        public int Index;
        public bool IsActive { get; set; }
        public bool HasFocus { get; set; }

        void Start()
        {
            // Starts disabled; Update then sets it every frame from RootController's mouse-enabled
            // flag, so the canvas receives pointer hits only while the mouse is enabled.
            GraphicRaycaster.enabled = false;
        }

        void Update()
        {
            GraphicRaycaster.enabled = RootController.Instance.IsMouseEnabled;
        }
    }
}
