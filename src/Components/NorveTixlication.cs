/*
 * Two values, with the media-center member first and so the default.
 */
namespace Assets.Scripts.Components
{
    public enum NorveTixlication
    {
        RenvetecMediaCenter,
        RenvetecExplorer
    }
}
