/*
 * Describes one shared collection: its auth key, email, collection name, and the IP and port.
 */
using System;

namespace Assets.Scripts.Business.Results
{
    public class SharedCollectionResult
    {
        public Guid AuthKey { get; set; }

        public string Email { get; set; }

        public string Collection { get; set; }

        public string IP { get; set; }

        public Int32 Port { get; set; }
    }

}
