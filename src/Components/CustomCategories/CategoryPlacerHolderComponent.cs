using UnityEngine;
using Assets.Scripts.Businesses;
using Assets.Scripts.Business;
using Assets.Scripts.UI.Actions;
using Assets.Scripts.UI.Cameras;
using Assets.Scripts.UI.Controls.Buttons;
using Assets.Scripts.UI.Containers.ItemsLists;
using Assets.Scripts.UI.Containers.Panels;
using Assets.Scripts.UI.Containers.Panels.Behaviors;
using Assets.Scripts.UI.Containers.Panels.Panning;
using Assets.Scripts.UI.Effects;
using Assets.Scripts.UI.Externals.VirtualKeyboards;
using Assets.Scripts.UI.Feedback;
using Assets.Scripts.UI.Feedback.Menubars.Contextual;
using Assets.Scripts.UI.Feedback.Sounds;
using Assets.Scripts.UI.Medias;
using Assets.Scripts.UI.Medias.Covers.Cached;
using Assets.Scripts.UI.Misc;
using Assets.Scripts.UI.Misc.Pagination;
using Assets.Scripts.UI.Misc.ParentalControl;
using Renvetec.Unity.Plugins.NCL.Kodi.JSONRPC.VideoLibrary;
using Renvetec.Unity.Plugins.NCL.Kodi.JSONRPC;
using Renvetec.Unity.Plugins.NCL.Renvetec.UPnP;
using Renvetec.Unity.Plugins.NCL;
using JsonFx.Json;
using Renvetec.Api.Common.DTO.Responses;

namespace Assets.Scripts.Components.CustomCategories
{
    /// <summary>
    /// Empty placeholder component. It holds no state and has no behaviour.
    /// </summary>
    public class CategoryPlacerHolderComponent : MonoBehaviour
    {
    }
}
