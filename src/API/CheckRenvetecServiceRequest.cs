using System;
using System.ComponentModel;

namespace Assets.Scripts.API
{
    /// <summary>
    /// Request to check the state of the Renvetec Service app on the player.
    /// </summary>
    [Description("Check if Renvetec Service app status on the player")]
    // ReSharper disable once InconsistentNaming
    public class CheckRenvetecServiceRequest
    {
        public Guid ApiKey { get; set; }
    }
}
