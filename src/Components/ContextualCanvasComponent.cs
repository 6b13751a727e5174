/*
 * Sets up a UI canvas on its GameObject and keeps the canvas's raycaster in step with navigation
 * focus and mouse input. Start adds any missing Canvas, GraphicRaycaster and CanvasScaler, applies
 * the chosen render and scale modes, and registers the instance in a shared static list before it
 * turns the canvas on. Each frame, Update enables the raycaster only while the ViewComponent on
 * the same object has focus and the mouse is enabled. The static list lets SetRaycastersEnable
 * switch every registered instance at once, and OnDestroy removes an instance from that list.
 */
using System.Collections.Generic;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers.ScreenHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class ContextualCanvasComponent : MonoBehaviour
    {
        /// <summary>
        /// Shared by all instances and created on the first registration, so it stays null until
        /// some instance's Start has run.
        /// </summary>
        public static List<ContextualCanvasComponent> InstanciatedCanvases;
        public static object Lock = new object();

        public bool IsBehindCrossBar = false;
        public RenderMode RenderMode = RenderMode.ScreenSpaceOverlay;
        public CanvasScaler.ScaleMode ScaleMode;

        public Canvas Canvas;
        public GraphicRaycaster GraphicRaycaster { get; set; }
        public CanvasScaler CanvasScaler { get; set; }

        private ViewComponent _viewComponent;

        private void Start()
        {
            // The canvas stays off during setup and is switched on at the end of Start, once every
            // setting is in place.
            if (Canvas == null)
                Canvas = gameObject.AddComponent<Canvas>();

            Canvas.enabled = false;

            Canvas.renderMode = RenderMode;

            _viewComponent = gameObject.GetComponent<ViewComponent>();

            if (GraphicRaycaster == null)
                GraphicRaycaster = gameObject.AddComponent<GraphicRaycaster>();

            if (CanvasScaler == null)
                CanvasScaler = gameObject.AddComponent<CanvasScaler>();

            CanvasScaler.uiScaleMode = ScaleMode;

            // ConstantPhysicalSize has no case here, so it keeps the scaler's defaults. With
            // ScaleWithScreenSize, a match value of 0 scales by width alone: a screen twice the
            // reference width doubles the size of the UI.
            switch (ScaleMode)
            {
                case CanvasScaler.ScaleMode.ConstantPixelSize:
                    CanvasScaler.referencePixelsPerUnit = 100;
                    CanvasScaler.scaleFactor = 1;
                    break;
                case CanvasScaler.ScaleMode.ScaleWithScreenSize:
                    CanvasScaler.referenceResolution = new Vector2(ScreenHelper.ReferenceWidth, ScreenHelper.ReferenceHeight);
                    CanvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
                    CanvasScaler.matchWidthOrHeight = 0;
                    break;
            }

            // Only camera-space and world-space canvases use worldCamera. Overlay canvases ignore
            // it.
            switch (RenderMode)
            {
                case RenderMode.ScreenSpaceCamera:
                case RenderMode.WorldSpace:
                    Canvas.worldCamera = RootController.Instance.MainCamera;
                    break;
            }

            Canvas.sortingOrder = 2;

            AddCanvasComponent(this);

            if (GraphicRaycaster != null)
                SetRaycasterEnable(RootController.Instance.IsMouseEnabled);

            Canvas.enabled = true;
        }

        private void Update()
        {
            // This runs every frame while a raycaster exists, so a value set through
            // SetRaycastersEnable lasts only until the next Update.
            if (GraphicRaycaster != null)
                SetRaycasterEnable(NavigationController.Instance.HasFocus(_viewComponent) && RootController.Instance.IsMouseEnabled);
        }

        private void OnDestroy()
        {
            RemoveCanvasCompoonent(this);
        }

        public void SetRaycasterEnable(bool enable)
        {
            if (GraphicRaycaster != null)
                GraphicRaycaster.enabled = enable;
        }

        public static void AddCanvasComponent(ContextualCanvasComponent canvasComponent)
        {
            lock (Lock)
            {
                if (InstanciatedCanvases == null)
                    InstanciatedCanvases = new List<ContextualCanvasComponent>();
            }

            InstanciatedCanvases.Add(canvasComponent);
        }

        public static void RemoveCanvasCompoonent(ContextualCanvasComponent canvasComponent)
        {
            lock (Lock)
            {
                if (InstanciatedCanvases != null && InstanciatedCanvases.Contains(canvasComponent))
                    InstanciatedCanvases.Remove(canvasComponent);
            }
        }

        public static void SetRaycastersEnable(bool enable)
        {
            lock (Lock)
            {
                if (InstanciatedCanvases != null)
                {
                    foreach (ContextualCanvasComponent canvasComponent in InstanciatedCanvases)
                        canvasComponent.SetRaycasterEnable(enable);
                }
            }
        }
    }
}
