/*
 * Request to launch the application named by ApplicationName, sent with the ApiKey.
 */
using System;

namespace Assets.Scripts.API
{
    public class LaunchAppRequest
    {
        public Guid ApiKey { get; set; }
        public string ApplicationName { get; set; }
    }
}
