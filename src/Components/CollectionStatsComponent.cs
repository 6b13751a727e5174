using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using UnityEngine;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Collection statistics window. It asks the server for the statistics of the current
    /// collection when shown, and closes with an error notice when the server does not answer with
    /// a success.
    /// </summary>
    public class CollectionStatsComponent : MonoBehaviour
    {
        private IEnumerator Start()
        {
            GetStatisticsCollectionResult result = null;
            yield return StartCoroutine(ZappitiClient.GetCollectionStats(r => result = r));

            if (result == null || result.ErrorCode != ErrorCode.Success)
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText($"ErrorCode.{(result != null ? result.ErrorCode : ErrorCode.Failed)}"), NotificationType.Error);
                Destroy(gameObject);
            }
        }
    }
}
