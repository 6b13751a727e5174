/*
 * Media stream kinds, General at zero through Video, Audio, Text, Other, Image and Menu at six.
 */
namespace Assets.Scripts.Framework.MediaInfoClass
{
    //---------------------------------------------------------------------------
    public enum StreamKind
    {
        General,
        Video,
        Audio,
        Text,
        Other,
        Image,
        Menu
    };
}
