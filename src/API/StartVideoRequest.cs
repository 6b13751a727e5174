/*
 * Minimal playback request naming only the API key and the media item's Guid.
 */
using System;
using System.ComponentModel;

namespace Assets.Scripts.API
{
    [Description("Start the playback")]
    public class StartVideoRequest
    {
        public Guid ApiKey { get; set; }
        public Guid MediaId { get; set; }
    }
}
