/*
 * Process-wide static record of the last video played (its mount path, button and media), replaced
 * together by Set and shared by every caller.
 */
using Renvetec.Api.Common;

namespace Assets.Scripts.Helpers.PlayerHelpers
{
    static public class LastVideoPlayedInfo
    {
        static public string VideoMountPath;
        static public Button VideoButton;
        static public Media Media;

        static public void Set(string mountpath, Button button, Media media)
        {
            VideoMountPath = mountpath;
            VideoButton = button;
            Media = media;
        }
    }
}
