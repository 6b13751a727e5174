namespace Assets.Scripts.Business.Youtube.Api.Results
{
    /// <summary>
    /// One search result. Lower-case names follow the field names of the JSON response.
    /// </summary>
    public class Item
    {
        public Id id { get; set; }

        public Snippet snippet { get; set; }
    }

    public class Snippet
    {
        public string title { get; set; }

        public Thumbnails thumbnails { get; set; }
    }

    public class Thumbnails
    {
        public Thumbnail high { get; set; }
    }

    public class Thumbnail
    {
        public string url { get; set; }
    }
}
