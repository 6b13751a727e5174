/*
 * Kinds of playable media: movies, TV show episodes or custom items.
 */
namespace Assets.Scripts.API
{
    public enum MediaType
    {
        Movie,
        TVShowEpisode,
        Custom
    }
}
