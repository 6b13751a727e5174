/*
 * Request for details of the last media played; it carries only the ApiKey.
 */
using System;
using System.ComponentModel;

namespace Assets.Scripts.API
{
    [Description("Get informations about last media playback")]
    public class LastMediaRequest
    {
        public Guid ApiKey { get; set; }
    }
}
