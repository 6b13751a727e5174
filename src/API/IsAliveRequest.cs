/*
 * Server status request; it carries only the caller's ApiKey.
 */
using System;
using System.ComponentModel;

namespace Assets.Scripts.API
{
    [Description("Get server status")]
    public class IsAliveRequest
    {
        public Guid ApiKey { get; set; }
    }
}
