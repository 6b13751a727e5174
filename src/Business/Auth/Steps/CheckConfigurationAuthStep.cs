/*
 * Auth step that records whether the local configuration is complete as the context's connect
 * error, Failed or None. When no server runtime type has been chosen yet, it runs the cloud server
 * attribution helper as a coroutine and waits for it before finishing.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Helpers;
using System.Collections;
using Renvetec.Api.Common.UdpMessage;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class CheckConfigurationAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            if (!ZappitiBusiness.Instance.IsConfigurationCompleted())
            {
                context.CurrentConnectError = ConnectErrorEnum.Failed;
            }
            else
            {
                context.CurrentConnectError = ConnectErrorEnum.None;
            }

            // default(ServerRuntimeType) is the enum's zero value, which is the case that triggers
            // attribution here.
            if (context.Configuration.ServerRuntimeType == default(ServerRuntimeType))
            {
                var clientCloudServerAttributionHelper = new ClientCloudServerAttributionHelper();
                yield return AuthSequence.Instance.StartCoroutine(clientCloudServerAttributionHelper.ComputeCloudServerAttribution());
            }
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.CheckConfig");
        }
    }
}
