/*
 * Auth step that, when online, asks the server for its state since the last known state and opens
 * the task list if the task count is not zero. The connect error ends as None either way.
 */
using System;
using System.Collections;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class ShowTasksAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            if (!context.Configuration.IsOffline)
            {
                // The state's Date is in ticks. With no current state, DateTime.MinValue.Ticks,
                // which is 0, is sent.
                var lastDate = ZappitiController.Instance.CurrentState?.Date ?? DateTime.MinValue.Ticks;
                StateResult stateResult = new StateResult();
                yield return AuthSequence.Instance.StartCoroutine(ZappitiClient.GetState(lastDate, result =>
                {
                    stateResult = result;
                }));

                // A null result from the callback skips the task list. The prefilled StateResult
                // is read only if the callback never runs.
                if (stateResult != null && stateResult.TaskCount != 0)
                {
                    ZappitiController.Instance.ShowTaskList(null);
                }
            }

            context.CurrentConnectError = ConnectErrorEnum.None;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.ShowTasks");
        }
    }
}
