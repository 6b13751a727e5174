/*
 * Records user notifications against the current collection in the saved configuration and shows
 * them in the notification zone. Show(message, type) picks a display time from the severity and
 * builds the entity. Show(entity) stores the entity, saves the configuration and then displays it.
 * Stored messages are deduplicated by text, and the stored list is cut to NotificationsMaxCount
 * entries.
 */
using System;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class NotifierHelper
    {
        /// <summary>
        /// Take keeps the first entries, so once 20 are stored a new distinct message is appended
        /// and then cut off again.
        /// </summary>
        public static int NotificationsMaxCount = 20;
        public static Color ColorInformation = new Color(29f / 255f, 167f / 255f, 39f / 255f);
        public static Color ColorWarning = new Color(0.13f, 99f / 255f, 173f / 255f);
        public static Color ColorError = new Color(195f / 255f, 45f / 255f, 11f / 255f);

        public static void Show(NotificationEntity notification)
        {
            AddNotification(notification);
            ZappitiBusiness.Instance.SaveConfiguration();
            NotificationZoneComponent.Instance.Show(notification.Message, notification.Duration, notification.Type);
        }

        public static void Show(string message, NotificationType type)
        {
            // Information shows for 3 seconds, Warning for 4, Error for 5; any other type keeps 3.
            float duration = 3f;
            switch (type)
            {
                case NotificationType.Information:
                    break;
                case NotificationType.Warning:
                    duration = 4f;
                    break;
                case NotificationType.Error:
                    duration = 5f;
                    break;
            }

            Show(new NotificationEntity
                 {
                     CreationTime = DateTime.Now,
                     Message = message,
                     Type = type,
                     Duration = duration
                 });
        }

        public static void AddNotification(NotificationEntity notification)
        {
            // With no current collection nothing is stored, but Show still saves and displays the
            // notification.
            if (ZappitiBusiness.Instance.Collection == null)
                return;

            var collectionDate = ZappitiBusiness.Instance.Configuration.GetCollectionDate(ZappitiBusiness.Instance.Collection);

            if (collectionDate.Notifications == null)
                collectionDate.Notifications = new System.Collections.Generic.List<NotificationEntity>();

            // Matching is on exact message text; a repeat only raises the stored entry's Count and
            // keeps its original CreationTime.
            var existing = collectionDate.Notifications.FirstOrDefault(k => k.Message == notification.Message);

            if (existing != null)
                existing.Count++;
            else
                collectionDate.Notifications.Add(notification);

            collectionDate.Notifications = collectionDate.Notifications.Take(NotificationsMaxCount).ToList();
        }

        /// <summary>
        /// Empties the stored list without calling SaveConfiguration itself.
        /// </summary>
        public static void ClearAllNotifications()
        {
            var collectionDate = ZappitiBusiness.Instance.Configuration.GetCollectionDate(ZappitiBusiness.Instance.Collection);

            if (collectionDate.Notifications == null)
                return;

            collectionDate.Notifications.Clear();
        }
    }
}
