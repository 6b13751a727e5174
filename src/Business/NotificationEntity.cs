/*
 * Settable data only: a message and details, a float duration, a NotificationType, a creation time
 * and an integer count.
 */
using System;

namespace Assets.Scripts.Business
{
    public class NotificationEntity
    {
        public string Message { get; set; }
        public string Details { get; set; }
        public float Duration { get; set; }
        public NotificationType Type { get; set; }
        public DateTime CreationTime { get; set; }
        public int Count { get; set; }
    }
}
