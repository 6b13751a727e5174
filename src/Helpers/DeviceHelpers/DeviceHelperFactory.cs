/*
 * Returns a new DeviceHelper on every call, so callers never share an instance.
 */
namespace Assets.Scripts.Helpers.DeviceHelpers
{
    public class DeviceHelperFactory
    {
        public static DeviceHelper Create()
        {
            return new DeviceHelper();
        }
    }
}
