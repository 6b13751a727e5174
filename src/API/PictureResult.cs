/*
 * Holds picture data as a raw byte array.
 */
namespace Assets.Scripts.API
{
    public class PictureResult
    {
        public byte[] Data { get; set; }
    }
}
