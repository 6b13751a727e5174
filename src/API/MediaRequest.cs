/*
 * Request for the details of the media whose Id is given.
 */
using System;
using System.ComponentModel;

namespace Assets.Scripts.API
{
    [Description("Request media details for the current Renvetec Collection")]
    public class MediaRequest
    {
        public Guid ApiKey { get; set; }
        public Guid Id { get; set; }
    }
}
