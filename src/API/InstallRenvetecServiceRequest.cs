using System;
using System.ComponentModel;

namespace Assets.Scripts.API
{
    /// <summary>
    /// Request to open the install popup for Renvetec Service, when it is not yet installed.
    /// </summary>
    [Description("Open a popup that allow the user to install Renvetec Service, if not already installed")]
    // ReSharper disable once InconsistentNaming
    public class InstallRenvetecServiceRequest
    {
        public Guid ApiKey { get; set; }
    }
}
