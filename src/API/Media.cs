/*
 * Media record built by ApiHelper.Convert. PosterUrl and BackgroundUrl are null when the theme
 * settings give no size for the media type, and TechnicalInfo is null when the source had none.
 * SeenState never holds an unknown value.
 */
using System;

namespace Assets.Scripts.API
{
    public class Media
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public string PosterUrl { get; set; }
        public string BackgroundUrl { get; set; }
        public MediaType Type { get; set; }
        public SeenState SeenState { get; set; }
        public bool AllowedForChildren { get; set; }
        public int Episode { get; set; }
        public int Season { get; set; }
        public string TvShowName { get; set; }
        public string Synopsis { get; set; }
        public int Rating100 { get; set; }
        public long? Aired { get; set; }
        public string[] Actors { get; set; }
        public string[] Directors { get; set; }
        public TechnicalInfo TechnicalInfo { get; set; }
    }
}
