/*
 * Sets up a menu or synopsis canvas. Start fills unset references from the same GameObject, binds
 * the canvas to the main camera, places it by the owner's MenuIndex and registers it in a static
 * list. Every frame, Update enables the raycaster only while its view has navigation focus and the
 * mouse is enabled. The static list lets SetRaycastersEnable switch all registered canvases at
 * once, and OnDestroy removes the entry.
 */
using System.Collections.Generic;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Synopsis;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;

namespace Assets.Scripts.Components
{
    public class MenuCanvasComponent : MonoBehaviour
    {
        /// <summary>
        /// Shared by every instance and created on the first registration; Lock is taken when
        /// creating, removing from and iterating it.
        /// </summary>
        public static List<MenuCanvasComponent> InstanciatedCanvases;
        public static object Lock = new object();

        public Canvas Canvas;
        public GraphicRaycaster GraphicRaycaster;
        public CanvasScaler CanvasScaler;

        public MenuComponent MenuComponent;
        public SynopsisComponent SynopsisComponent;
        private ViewComponent _viewComponent;

        void Start()
        {
            if (this.Canvas == null)
                this.Canvas = this.GetComponent<Canvas>();

            if (this.MenuComponent == null)
                this.MenuComponent = this.GetComponent<MenuComponent>();

            if (this.SynopsisComponent == null)
                this.SynopsisComponent = this.GetComponent<SynopsisComponent>();

            if (MenuComponent == null)
                MenuComponent = GetComponent<MenuComponent>();

            // MenuComponent wins over SynopsisComponent; with neither present, _viewComponent
            // stays null and that null is what Update passes to HasFocus.
            if (MenuComponent != null)
                _viewComponent = MenuComponent.GetComponent<ViewComponent>();
            else if (SynopsisComponent != null)
                _viewComponent = SynopsisComponent.GetComponent<ViewComponent>();

            if (this.GraphicRaycaster == null)
                this.GraphicRaycaster = this.GetComponent<GraphicRaycaster>();

            if (this.CanvasScaler == null)
                this.CanvasScaler = this.GetComponent<CanvasScaler>();

            if (this.Canvas != null)
            {
                this.Canvas.worldCamera = RootController.Instance.MainCamera;
                UpdateCanvasPosition();
            }

            // Registration happens even when no Canvas was found, so SetRaycastersEnable still
            // reaches this instance.
            AddCanvasCompoonent(this);
            if (this.GraphicRaycaster != null)
            {
                SetRaycasterEnable(RootController.Instance.IsMouseEnabled);
            }
        }

        private void UpdateCanvasPosition()
        {
            if (MenuComponent != null)
            {
                // Example: farClipPlane 1000 and MenuIndex 2 give planeDistance 1000 - 500 - 1 -
                // 10 = 489 and sortingOrder -98; a higher index sits nearer the camera and sorts
                // later.
                Canvas.planeDistance = RootController.Instance.MainCamera.farClipPlane - 500 - 1 - MenuComponent.MenuIndex * 5;
                Canvas.sortingOrder = MenuComponent.MenuIndex - 100;
            }
            else if(SynopsisComponent != null)
            {
                Canvas.planeDistance = RootController.Instance.MainCamera.farClipPlane - 500 - 1 - SynopsisComponent.MenuIndex * 5;
                Canvas.sortingOrder = SynopsisComponent.MenuIndex - 100;
            }
        }

        void Update()
        {
            if (this.GraphicRaycaster != null)
            {
                // Recomputed every frame, so a value set through SetRaycastersEnable only lasts
                // until this instance's next Update.
                SetRaycasterEnable((NavigationController.Instance.HasFocus(_viewComponent)) && RootController.Instance.IsMouseEnabled);
            }
        }

        void OnDestroy()
        {
            RemoveCanvasCompoonent(this);
        }

        public void SetRaycasterEnable(bool enable)
        {
            if (this.GraphicRaycaster != null)
                this.GraphicRaycaster.enabled = enable;
        }

        public static void AddCanvasCompoonent(MenuCanvasComponent canvasComponent)
        {
            lock (MenuCanvasComponent.Lock)
            {
                if (MenuCanvasComponent.InstanciatedCanvases == null)
                {
                    MenuCanvasComponent.InstanciatedCanvases = new List<MenuCanvasComponent>();
                }
            }
            MenuCanvasComponent.InstanciatedCanvases.Add(canvasComponent);
        }

        public static void RemoveCanvasCompoonent(MenuCanvasComponent canvasComponent)
        {
            lock (MenuCanvasComponent.Lock)
            {
                // Removing a canvas that was never registered, or removing one before the list
                // exists, does nothing.
                if (MenuCanvasComponent.InstanciatedCanvases != null &&
                    MenuCanvasComponent.InstanciatedCanvases.Contains(canvasComponent))
                {
                    MenuCanvasComponent.InstanciatedCanvases.Remove(canvasComponent);
                }
            }

        }

        public static void SetRaycastersEnable(bool enable)
        {
            lock (MenuCanvasComponent.Lock)
            {
                if (MenuCanvasComponent.InstanciatedCanvases != null)
                {
                    // Every registered canvas is switched while the lock is held; canvases without
                    // a raycaster ignore the call.
                    foreach (var c in MenuCanvasComponent.InstanciatedCanvases)
                    {
                        c.SetRaycasterEnable(enable);
                    }
                }
            }

        }

        public void Refresh()
        {
            // Re-applies the plane distance and sorting order from the current MenuIndex; Start
            // has to have run first so that the references are filled.
            UpdateCanvasPosition();
        }

    }
}
