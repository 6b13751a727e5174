/*
 * Auth sequence step: a message plus enumerator work, both reading one shared context.
 */
using System.Collections;

namespace Assets.Scripts.Business.Auth.Steps
{
	public interface IAuthStep
    {
        string GetMessage(AuthSequenceContext context);
        IEnumerator DoWork(AuthSequenceContext context);
    }
}
