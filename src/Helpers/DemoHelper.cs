/*
 * Holds the demo account's email, authentication key and a settable demo id.
 */
namespace Assets.Scripts.Helpers
{
    public class DemoHelper
    {
        public const string DemoAccountEmail = "demo@demo-account.example";

        public static string DemoAuthKey = "DEMO_AUTH_KEY_PLACEHOLDER";
        public static string DemoId;
    }
}
