/*
 * Chooses the cloud server address and stores it through ZappitiBusiness.SetServerUrl. For a Cloud
 * runtime it first reads a major version from the configured address. When that version matches
 * the client's major version, it asks that address for an attribution. If that gives no result, it
 * tries each URL from the cloud server list in order, and the first one that answers wins.
 * Requests run as coroutines, so callers must run ComputeCloudServerAttribution through
 * StartCoroutine.
 */
using System.Collections;
using System.Text.RegularExpressions;
using Renvetec.Api.Common.Helpers;
using Renvetec.Api.Common.Results;
using Renvetec.Api.Common.UdpMessage;

namespace Assets.Scripts.Helpers
{
    public class ClientCloudServerAttributionHelper
    {
        public IEnumerator ComputeCloudServerAttribution()
        {
            // Stays null unless the direct attempt below produces an attribution, and that decides
            // whether the URL list is searched.
            ServerAttributionResult result = null;

            var cloudServerAttributionHelper = new CloudServerAttributionHelper();

            //Share this version to cloud servers
            Business.ZappitiBusiness.GetCurrentCloudVersion();

            if (Business.ZappitiBusiness.Instance.Configuration.ServerRuntimeType == ServerRuntimeType.Cloud)
            {
                //Fastest and easy attribution if url do not contain a uuid (not assigned to test)
                int majorVersion = 0;

                try
                {
                    // Captures the digits after a digit and hyphen. For example, "a1-12" gives
                    // group "12", so the major version is 12.
                    var matches = Regex.Matches(Business.ZappitiBusiness.Instance.Configuration.Ip, "\\d-(\\d+)");

                    foreach (Match match in matches)
                    {
                        var str = match.Groups[1].Value;
                        // Each match overwrites the previous one, so the last match in the address
                        // wins. A number too large for int throws, and the catch below keeps the
                        // value parsed so far.
                        majorVersion = int.Parse(str);
                    }

                }
                catch (System.Exception ex)
                {
                    Debug.LogError(ex);
                }




                // With no match the major version stays 0, so the direct attempt is skipped unless
                // the client's major version is also 0.
                if (majorVersion == new System.Version(Business.UnityVersion.Version).Major)
                {
                    // Runs on RootController so the request continues as its own coroutine while
                    // this one waits for it to finish.
                    yield return Controllers.RootController.Instance.StartCoroutine(TryCloudServerUrl(Business.ZappitiBusiness.Instance.Configuration.Ip, res => { result = res; }));
                }
            }

            // A null result, from a non-Cloud runtime, a version mismatch or a failed request,
            // falls through to the list search.
            if (result != null)
            {
                Business.ZappitiBusiness.SetServerUrl(result.ServerAddress);
            }
            else
            {
                // Search the fastest url
                yield return TestAllServersUrl(
                    cloudServerAttributionHelper.GetCloudServersUrlList(Business.ZappitiBusiness.GetCurrentCloudVersion()),
                    res =>{ Business.ZappitiBusiness.SetServerUrl(res?.ServerAddress); }
                );
            }
        }


        /// <summary>
        /// Does nothing, not even a request, when OnResult is null. Otherwise it always invokes
        /// OnResult once, possibly with null.
        /// </summary>
        public IEnumerator TryCloudServerUrl(string ipAddress, System.Action<ServerAttributionResult> OnResult)
        {
            if (OnResult == null)
            {
                yield break;
            }

            ServerAttributionResult requestResult = null;

            yield return Business.RenvetecCloudClient.GetServerAttributionTask(ipAddress, (result) =>
            {
                requestResult = result;
            });

            OnResult(requestResult);
        }

        /// <summary>
        /// OnResult is called only for the first URL whose request returns a non-null result. If
        /// none do, it is never called and the server URL stays as it was.
        /// </summary>
        private IEnumerator TestAllServersUrl(System.Collections.Generic.List<string> cloudServersUrlList, System.Action<ServerAttributionResult> OnResult)
        {
            if (OnResult == null)
            {
                yield break;
            }

            ServerAttributionResult requestResult = null;

            foreach (var url in cloudServersUrlList)
            {
                yield return Business.RenvetecCloudClient.GetServerAttributionTask(
                    url,
                    (result) => { requestResult = result; }
                );

                // The loop ends at the first success, so later URLs are never contacted.
                if (requestResult != null)
                {
                    OnResult(requestResult);

                    break;
                }
            }
        }
    }
}
