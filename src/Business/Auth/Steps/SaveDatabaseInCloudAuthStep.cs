/*
 * Auth step that asks the cloud service to save the current collection's database, only when the
 * server's runtime type is Amazon. Other runtime types end at once. In both cases the connect
 * error ends as None, whatever the save result holds.
 */
using System.Collections;
using Assets.Scripts.Components;
using Renvetec.Api.Common.Results;
using Renvetec.Api.Common.UdpMessage;

namespace Assets.Scripts.Business.Auth.Steps
{
    class SaveDatabaseInCloudAuthStep : IAuthStep
    {
        AuthSequenceContext _context;
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            _context = context;
            if (ZappitiBusiness.Instance.Configuration.ServerRuntimeType != ServerRuntimeType.Amazon)
            {
                _context.CurrentConnectError = ConnectErrorEnum.None;
                yield break;
            }
            SaveDatabaseInCloudResult result = null;

            // Waits for the save, which uses the business instance's auth key and collection; the
            // callback stores the result.
            yield return AuthSequence.Instance.StartCoroutine(RenvetecCloudClient.SaveDatabaseInCloud(ZappitiBusiness.Instance.AuthKey,ZappitiBusiness.Instance.Collection , k => { result = k; }));
            _context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            // The progress message uses the last collection's alias.
            return string.Format(LocalizationComponent.TranslateText("AuthView.CheckDatabase"), ZappitiBusiness.Instance.Configuration.LastCollectionUsedAlias);
        }
        
    }
}
