using System.Collections.Generic;

namespace Assets.Scripts.Components.Auth
{
    /// <summary>
    /// Lower-case addresses whose saved sign-in is not copied over from the explorer's
    /// configuration. None are listed.
    /// </summary>
    public static class DeviceLicenceEmailExceptions
    {
        public static readonly List<string> Emails = new List<string>();
    }
}
