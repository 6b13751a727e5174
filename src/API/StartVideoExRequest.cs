/*
 * Request to start playback of a media item by Guid, carrying API and auth keys, collection name,
 * host IP and port, database path and folder.
 */
using System;
using System.ComponentModel;
using Renvetec.Api.Common;

namespace Assets.Scripts.API
{
    [Description("Start the playback")]
    public class StartVideoExRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public String Ip { get; set; }
        public int Port { get; set; }
        public Guid MediaId { get; set; }
        public string DatabasePath { get; set; }
        public Folder Folder { get; set; }
    }
}
