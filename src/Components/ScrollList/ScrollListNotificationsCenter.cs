/*
 * Scroll list binding NotificationEntity items to a NotificationsCenterComponent context.
 */
using Assets.Scripts.Business;

namespace Assets.Scripts.Components.ScrollList
{
    public class ScrollListNotificationsCenter : ScrollListComponent<NotificationEntity, NotificationsCenterComponent>
    {
    }
}
