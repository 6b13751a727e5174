/*
 * Editor tabs General and Technical, plus an Exiting state.
 */
namespace Assets.Scripts.Components.EditMedia
{
    public enum EditMediaTab
    {
        General,
        Technical,
        Exiting
    }
}
