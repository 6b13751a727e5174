/*
 * Stores four float widths as plain settable properties with no checks, so negative values pass
 * through; the parameterless constructor leaves all four at zero.
 */
namespace Assets.Scripts.Models
{
    /// <summary>
    /// Four side widths of a margin or padding.
    /// </summary>
    public class Thickness
    {
        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }

        public Thickness()
        {
        }

        public Thickness(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}
