/*
 * Auth step that asks the server how many media have SCAS errors and stores the count on the
 * controller when the call succeeds. A missing or failed result leaves the previous count in
 * place, and the step reports success in every case.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Controllers.Applications;
using System.Collections;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class GetCountMediaScasErrorAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            CountMediaScasErrorResult count = null;
            yield return AuthSequence.Instance.StartCoroutine(ZappitiClient.CountScasMediaError(result =>
            {
                count = result;
            }));

            if (count != null && count.ErrorCode == ErrorCode.Success)
            {
                ZappitiController.Instance.MediaScasErrorCount = count.CountMedias;
            }
            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.GetCountMediaScasError");
        }
    }
}
