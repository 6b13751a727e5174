/*
 * Always returns a new OsxPathHelper as the path helper.
 */
namespace Assets.Scripts.Helpers.PathHelpers
{
    public class PathHelperFactory
    {
        public static AbstractPathHelper Create()
        {
            return new OsxPathHelper();
        }
    }
}
