/*
 * Holds the package identifiers of five separate applications as public, mutable static string
 * fields.
 */
namespace Assets.Scripts.Business
{
    internal class AppPackages
    {
        public static string Explorer = "com.elvenix.zappitiexplorer";
        public static string Video = "com.elvenix.zmc4k";
        public static string ScreenSaver = "com.elvenix.zappitiscreensaver";
        public static string Music = "com.elvenix.zappitimusic";
        public static string Service = "com.elvenix.zappitiservice";
    }
}
