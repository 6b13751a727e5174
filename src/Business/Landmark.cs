/*
 * Holds a page and line position; the parameterless constructor starts at 0, 0.
 */
namespace Assets.Scripts.Business
{
    public class Landmark
    {
        public int Page;

        public int Line;

        public Landmark()
        {
            Page = 0;
            Line = 0;
        }

        public Landmark(int page, int line)
        {
            Page = page;
            Line = line;
        }
    }
}
