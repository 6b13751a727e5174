/*
 * Base for components that render a SeenState value in the UI.
 */
using Renvetec.Api.Common;

namespace Assets.Scripts.Components.Synopsis
{
    public abstract class SeenStateComponent : UnityEngine.MonoBehaviour
    {
        public abstract void SetSeenState(SeenState state);
    }
}
