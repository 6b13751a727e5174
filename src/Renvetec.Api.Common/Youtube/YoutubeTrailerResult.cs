namespace Renvetec.Api.Common.Youtube
{
    /// <summary>
    /// A trailer of an item: the site that hosts it and its key on that site.
    /// </summary>
    public class YoutubeTrailerResult
    {
        public string Site { get; set; }
        public string Key { get; set; }
    }
}
