/*
 * Scroll list of MediaScas entries whose context is the ScasErrorLoaderComponent filling it.
 */
using Assets.Scripts.Components.ScasError;
using Renvetec.Api.Common;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListScasMediaError : ScrollListComponent<MediaScas, ScasErrorLoaderComponent>
    {
    }
}
