/*
 * Describes a screen profile: a name, a pixel width and height, and a diagonal size.
 */
namespace Assets.Scripts.Helpers.ScreenHelpers
{
    public class PhysicalDeviceType
    {
        public string Name { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public float Diagonal { get; set; }
    }
}
