/*
 * Severity of a notification: information, warning or error.
 */
namespace Assets.Scripts.Business
{
    public enum NotificationType
    {
        Information,
        Warning,
        Error
    }
}
