/*
 * Five soundtrack volume steps, from Minimum at zero to Maximum at four.
 */
namespace Assets.Scripts.Business
{
    public enum SoundtrackVolumeEnum
    {
        Minimum,
        Low,
        Medium,
        High,
        Maximum
    }
}
