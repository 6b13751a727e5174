using System;
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Controllers.Applications.Settings;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Models.Collections;
using Assets.Scripts.Models.Medias;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Unity.Plugins.NCL;
using Renvetec.Unity.Plugins.NCL.FileManager;
using Renvetec.Unity.Plugins.NCL.Kodi.JSONRPC;
using Renvetec.Unity.Plugins.NCL.Kodi.JSONRPC.VideoLibrary;
using Renvetec.Unity.Plugins.NCL.Renvetec;
using Renvetec.Unity.Plugins.NCL.Renvetec.UPnP;
using Renvetec.Api.Common.DTO.Responses;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.WindowsPopups.Stores;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Misc.Bubble;
using Renvetec.Unity.ThirdParty.libvideo;
namespace Assets.Scripts.Components.Demo
{
    /// <summary>
    /// Keeps the update button only when the configured version channel offers a version; otherwise
    /// the button removes itself.
    /// </summary>
    public class GetRenvetecComponent : MonoBehaviour
    {
        public Button UpdateButton;

        IEnumerator Start()
        {
            var helper = UpdateHelperFactory.Create();

            Renvetec.Api.Common.Results.AvailableVersionResult allVersions = null;
            // Waits until every version is fetched, so that allVersions is assigned before it is
            // read below.
            yield return StartCoroutine(helper.GetAllVersions((s) =>
            {
                allVersions = s;
            }));

            // An empty or null version string means nothing is offered on this channel.
            if (!string.IsNullOrEmpty(helper.GetLastVersion(RenvetecBusiness.Instance.Configuration.VersionChannel, allVersions).Version))
            {
                UpdateButton.onClick.AddListener(() => { RenvetecBusiness.Instance.GotoZMCGeneralPage(); });
            }
            else
            {
                // Destroyed after a 0.1 second delay, not immediately.
                Destroy(gameObject, 0.1f);
            }
        }

    }
}
