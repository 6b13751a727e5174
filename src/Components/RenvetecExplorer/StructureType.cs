
/*
 * Disc folder structure of a video: none, DVD or BDMV.
 */
namespace Assets.Scripts.Components.RenvetecExplorer
{
    public enum StructureType
    {
        None,
        DVD,
        BDMV
    }
}
