using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Collection statistics window. It asks the server for the statistics of the current
    /// collection when shown and shows them, or closes with an error notice when the server does
    /// not answer with a success.
    /// </summary>
    public class CollectionStatsComponent : MonoBehaviour
    {
        public Text Movies;
        public Text TvShows;
        public Text Episodes;
        public Text Size;

        private IEnumerator Start()
        {
            GetStatisticsCollectionResult result = null;
            yield return StartCoroutine(ZappitiClient.GetCollectionStats(r => result = r));

            if (result == null || result.ErrorCode != ErrorCode.Success)
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText($"ErrorCode.{(result != null ? result.ErrorCode : ErrorCode.Failed)}"), NotificationType.Error);
                Destroy(gameObject);
                yield break;
            }

            Movies.text = LocalizationComponent.TranslateText("CollectionStats.Movies", result.Movies);
            TvShows.text = LocalizationComponent.TranslateText("CollectionStats.TvShows", result.TvShows);
            Episodes.text = LocalizationComponent.TranslateText("CollectionStats.Episodes", result.Episodes);
            Size.text = LocalizationComponent.TranslateText("CollectionStats.Size", result.Size / 1073741824.0);
        }
    }
}
