/*
 * Info option indexes, from ShowInInform at zero to TypeOfValue at three.
 */
namespace Assets.Scripts.Framework.MediaInfoClass
{
    //---------------------------------------------------------------------------
    public enum InfoOptions
    {
        ShowInInform,
        Support,
        ShowInSupported,
        TypeOfValue
    };
}
