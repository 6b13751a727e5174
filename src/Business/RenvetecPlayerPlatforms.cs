/*
 * Platform name string constants, one per player capability level.
 */
namespace Assets.Scripts.Business
{
    public static class RenvetecPlayerPlatforms
    {
        public const string Player4k="Player4K";
        public const string PlayerHDR="PlayerHDR";
        public const string PlayerDolbyVision="PlayerDolbyVision";
    }
}
