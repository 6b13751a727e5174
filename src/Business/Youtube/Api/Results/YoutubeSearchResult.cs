/*
 * Top level of a search response: the array of result items.
 */
namespace Assets.Scripts.Business.Youtube.Api.Results
{
    public class YoutubeSearchResult
    {
        public Item[] items { get; set; }
    }
}
