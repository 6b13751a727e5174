/*
 * Values 0, 1, 2 and 4 are distinct bits, so options combine with bitwise OR, for example 0x01 |
 * 0x02 gives 0x03.
 */
namespace Assets.Scripts.Framework.MediaInfoClass
{
    //---------------------------------------------------------------------------
    public enum InfoFileOptions
    {
        FileOption_Nothing = 0x00,
        FileOption_NoRecursive = 0x01,
        FileOption_CloseAll = 0x02,
        FileOption_Max = 0x04
    };
}
