/*
 * Request for the user's login details; it carries only the ApiKey.
 */
using System;
using System.ComponentModel;

namespace Assets.Scripts.API
{
    [Description("Get user's login details")]
    public class ConnectionDetailsRequest
    {
        public Guid ApiKey { get; set; }
    }
}
