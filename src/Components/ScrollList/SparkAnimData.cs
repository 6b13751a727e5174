/*
 * Plain holder of three floats: rotation speed, scale and alpha.
 */
namespace Assets.Scripts.Components.ScrollList
{
    public class SparkAnimData
    {
        public float RotateSpeed { get; set; }
        public float Scale { get; set; }
        public float Alpha { get; set; }
    }
}
