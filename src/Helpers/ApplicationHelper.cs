/*
 * Reports whether the app runs in the editor; the property always returns false.
 */
namespace Assets.Scripts.Helpers
{
    public static class ApplicationHelper
    {
        public static bool IsRunningInEditor { get { return false; } }
    }
}
