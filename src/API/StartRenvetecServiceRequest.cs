/*
 * Request to start the service, carrying only an API key; its Description attribute documents it.
 */
using System;
using System.ComponentModel;

namespace Assets.Scripts.API
{
    [Description("Start Renvetec Service if not started yet")]
    public class StartRenvetecServiceRequest
    {
        public Guid ApiKey { get; set; }
        
    }
}
