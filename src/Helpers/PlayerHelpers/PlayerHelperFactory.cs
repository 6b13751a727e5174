/*
 * Always returns a new OSXPlayerHelper as the player helper.
 */
namespace Assets.Scripts.Helpers.PlayerHelpers
{
    public class PlayerHelperFactory
    {
        public static AbstractPlayerHelper Create()
        {
            return new OSXPlayerHelper();
        }
    }
}
