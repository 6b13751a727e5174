/*
 * Reply with the login details (AuthKey, Collection, server IP and port, Email), plus an
 * ErrorCode.
 */
using System;

namespace Assets.Scripts.API
{
    public class ConnectionDetailsResult
    {
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string ServerIp { get; set; }
        public int ServerPort { get; set; }
        public string Email { get; set; }

        public ErrorCode ErrorCode { get; set; }
    }
}
