/*
 * Browsing errors; the first four count from zero, Input restarts at 10 so Output is 11, and the
 * rest take fixed negative codes.
 */
namespace Assets.Scripts.Helpers.BrowsingHelpers
{
    public enum BrowsingError
    {
        FirmwareNotFound,
        OldFirmware,
        IP,
        TimeOut,
        Input = 10,
        Output,
        AccessDenied = -1073741620,
        NetworkNameNotFound = -1073741790,
        ConnectionRefused = -1073741258,
        AccountDisabled = -1073741710
    }
}
