/*
 * Application controller whose CanvasDisplayMessage hands out the root controller's canvas object
 * instead of this controller's own canvas. setCanvasRaycasterActive switches input on this
 * controller's canvas by enabling or disabling its GraphicRaycaster.
 */
using System;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.ImageHelpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.Models.Popups;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Random = System.Random;
using Action = System.Action;
using ModuleButton = Renvetec.Api.Common.ModuleButton;
using ArabicSupport;

namespace Assets.Scripts.Controllers.Applications
{
    public class ZappitiExplorerController : AbstractApplicationController
    {
        public GameObject CanvasScaler;

        public override GameObject CanvasDisplayMessage
        {
            get { return RootController.Instance.Canvas.gameObject; }
        }

        public override void setCanvasRaycasterActive(bool enable)
        {
            GraphicRaycaster graphicRaycaster = Canvas.GetComponent<GraphicRaycaster>();

            // Without a GraphicRaycaster on the canvas, the call does nothing.
            if (graphicRaycaster != null)
                graphicRaycaster.enabled = enable;
        }
        private static ZappitiExplorerController _instance;
        public global::Assets.Scripts.Components.RenvetecExplorer.ZappitiExplorerComponent ZappitiExplorerRef;
        private CleverSpriteBufferHelper _cleverBuffer;


    }
}
