/*
 * Shows an update button only when a version is offered. Start waits for the update helper to
 * fetch all versions and asks it for the latest one on the configured channel. It then either
 * wires the button to open the general page or removes this object.
 */
using System;
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Crossbar;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using JsonFx.Json;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.UI;
namespace Assets.Scripts.Components.Demo
{
    public class GetRenvetecComponent : MonoBehaviour
    {
        public Button UpdateButton;

        IEnumerator Start()
        {
            var helper = UpdateHelperFactory.Create();

            Renvetec.Api.Common.Results.AvailableVersionResult allVersions = null;
            yield return StartCoroutine(helper.GetAllVersions((s) =>
            {
                allVersions = s;
            }));

            // An empty version string means no version is offered on this channel, so the object
            // is destroyed after 0.1 seconds.
            if (!string.IsNullOrEmpty(helper.GetLastVersion(ZappitiBusiness.Instance.Configuration.VersionChannel, allVersions).Version))
            {
                UpdateButton.onClick.AddListener(() => { ZappitiBusiness.Instance.GotoZMCGeneralPage(); });
            }
            else
            {
                Destroy(gameObject, 0.1f);
            }
        }

    }
}
