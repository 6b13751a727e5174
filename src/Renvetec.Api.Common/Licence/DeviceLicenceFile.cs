using System;

namespace Renvetec.Api.Common.Licence
{
    /// <summary>
    /// Content of the signed licence file of a device.
    /// </summary>
    public class DeviceLicenceFile
    {
        public Guid UserId { get; set; }
        public string Email { get; set; }
        public string Token { get; set; }
        public string DeviceKey { get; set; }
        public string Version { get; set; }
        public DateTime DateTime { get; set; }
        public bool IsValid { get; set; }
    }
}
