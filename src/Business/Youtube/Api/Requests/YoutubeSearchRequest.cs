namespace Assets.Scripts.Business.Youtube.Api.Requests
{
    /// <summary>
    /// Query of a search; each property is sent as the parameter of the same lower-case name.
    /// </summary>
    public class YoutubeSearchRequest
    {
        public string part { get; set; }

        public string key { get; set; }

        public string q { get; set; }

        public string maxResults { get; set; }

        public string type { get; set; }

        public string order { get; set; }

        public string topicId { get; set; }

        public string relevanceLanguage { get; set; }
    }
}
