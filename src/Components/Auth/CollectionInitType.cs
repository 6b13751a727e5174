/*
 * Collection initialization status: initialized, to initialize, or ToInitFromV3.
 */
namespace Assets.Scripts.Components.Auth
{
    public enum CollectionInitType
    {
        Initialized,
        ToInit,
        ToInitFromV3
    }
}
