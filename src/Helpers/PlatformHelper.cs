/*
 * Reports a fixed platform name, "OSX", whatever platform the code runs on.
 */
namespace Assets.Scripts.Helpers
{
    public class PlatformHelper
    {
        public static string Platform
        {
            get { return "OSX"; }
        }
    }
}
