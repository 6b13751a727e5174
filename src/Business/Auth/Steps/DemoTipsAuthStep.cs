/*
 * Auth step with no work: it reports success at once and returns a null status message.
 */
using Assets.Scripts.Components;
using System.Collections;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class DemoTipsAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return null;
        }
    }
}
