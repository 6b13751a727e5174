/*
 * Policy for updating previous episodes: ask, always or never.
 */
namespace Assets.Scripts.Business
{
    public enum UpdatePreviousEpisodeEnum
    {
        Ask,
        Always,
        Never
    }
}
