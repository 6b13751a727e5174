using System;
using Assets.Scripts.Business;
using Assets.Scripts.Business.EPG;
using Assets.Scripts.Business.Loading;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Business.ScanService;
using Assets.Scripts.Business.ScanService.ScasServer;
using Assets.Scripts.Business.Specific;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Configuration;
using Assets.Scripts.Components.Configuration.ConfigurationPanelSecondLevelComponents;
using Assets.Scripts.Components.Explorer;
using Assets.Scripts.Components.Explorer.EmptyCase;
using Assets.Scripts.Components.Explorer.FilterSortContexts;
using Assets.Scripts.Components.Explorer.Mediathek;
using Assets.Scripts.Components.Explorer.MediapathComponent;
using Assets.Scripts.Components.Explorer.Search;
using Assets.Scripts.Components.Explorer.Sort;
using Assets.Scripts.Components.Explorer.ZappitiModulesComponents;
using Assets.Scripts.Components.Explorer.ZappitiModulesComponents.Parsers;
using Assets.Scripts.Components.Explorer.ZappitiModulesComponents.Showcase;
using Assets.Scripts.Components.Explorer.ZappitiModulesComponents.Showcase.ShowcaseHeader;
using Assets.Scripts.Components.Explorer.ZappitiStoreComponents;
using Assets.Scripts.Components.Explorer.ZappitiStoreComponents.ZappitiNasStations;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.GroupComponents;
using Assets.Scripts.Components.ModuleContent;
using Assets.Scripts.Components.ModuleContent.GridFullContentComponents;
using Assets.Scripts.Components.ModuleContent.GridFullContentComponents.TypeHelpers;
using Assets.Scripts.Components.ModuleContent.GridThreeContentComponents.GridThreeContent;
using Assets.Scripts.Components.Notifications;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.Series;
using Assets.Scripts.Components.Videos.MediathekComponents;
using Assets.Scripts.Controllers.Player;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.ArtWork;
using Assets.Scripts.Helpers.ImageHelpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Models.Bonus;
using Assets.Scripts.Models.Explorer;
using Assets.Scripts.Models.Gallery;
using Assets.Scripts.Models.Library;
using Assets.Scripts.Models.LiveTv;
using Assets.Scripts.Models.MediaMenu;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.Models.Mime;
using Assets.Scripts.Models.Player.Common;
using Assets.Scripts.Models.Popups;
using Assets.Scripts.Models.ScanService;
using Assets.Scripts.Models.Search;
using Assets.Scripts.Models.Specific;
using Assets.Scripts.Models.Src;
using Assets.Scripts.Models.Videos.ContinueWatchingModels;
using Assets.Scripts.Models.Videos.MediathequeModels;
using Assets.Scripts.Models.ZappitiStores;
using Assets.Scripts.Undock;
using Assets.Scripts.Zesty;
using Assets.Scripts.Zesty.Components.MediaBrowser;
using Assets.Scripts.Zesty.Components.MediaBrowser.MediaInformations;
using Assets.Scripts.Zesty.Models;
using JCT;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.UI;
using Zappiti.Api.Common;
using Random = System.Random;
using Action = System.Action;
using ModuleButton = Zappiti.Api.Common.ModuleButton;
using ZappitiSoundtrackServices;
using Assets.Scripts.Components.NorveTixsComponents;
using ArabicSupport;

namespace Assets.Scripts.Controllers.Applications
{
    /// <summary>
    /// Application controller for the explorer. It exposes the root canvas for messages and lets
    /// callers switch UI hit-testing on or off.
    /// </summary>
    public class ZappitiExplorerController : AbstractApplicationController
    {
        public GameObject CanvasScaler;

        /// <summary>
        /// Messages go to the root controller's canvas rather than to this controller's own Canvas.
        /// </summary>
        public override GameObject CanvasDisplayMessage
        {
            get { return RootController.Instance.Canvas.gameObject; }
        }

        /// <summary>
        /// Turns pointer and raycast input on or off for this canvas. A canvas without a
        /// GraphicRaycaster is left as it is.
        /// </summary>
        public override void setCanvasRaycasterActive(bool enable)
        {
            GraphicRaycaster graphicRaycaster = Canvas.GetComponent<GraphicRaycaster>();

            // The null check lets this run on canvases that were built without a raycaster.
            if (graphicRaycaster != null)
                graphicRaycaster.enabled = enable;
        }
        private static ZappitiExplorerController _instance;
        public global::Assets.Scripts.Components.ZappitiExplorer.ZappitiExplorerComponent ZappitiExplorerRef;
        private CleverSpriteBufferHelper _cleverBuffer;


    }
}
