/*
 * Explorer visual themes: Classic, the default, or Silver.
 */
namespace Assets.Scripts.Components.RenvetecExplorer
{
    public enum RenvetecExplorerThemes
    {
        Classic,
        Silver
    }
}
