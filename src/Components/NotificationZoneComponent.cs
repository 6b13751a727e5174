/*
 * Shows short-lived flying notifications in a fixed set of on-screen slots and merges duplicates.
 * Show either bumps the count on an existing notification with the same message or starts
 * CreateNotification, which waits for a free slot, slides the new one in from a hidden spot offset
 * from that slot, and subscribes to its end of lifetime. On leaving, a notification slides out and
 * is removed from _notifications. Once none of the rest are moving, each remaining one moves to
 * the placeholder matching its list index, keeping list order equal to slot order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using UnityEngine;

namespace Assets.Scripts.Components
{
    internal class NotificationZoneComponent : MonoBehaviour
    {
        /// <summary>
        /// Set in Start, so Instance is unset until this component has started.
        /// </summary>
        public static NotificationZoneComponent Instance;

        [Header("Animation Curves")]
        public AnimationCurve CurveCome;

        public AnimationCurve Curve;

        public AnimationCurve CurveLeave;

        /// <summary>
        /// Horizontal offset from a slot to its hidden position (-500 by default, to the left), and
        /// being static it is shared by all instances.
        /// </summary>
        public static float xAxisValueForHide = -500;

        public List<RectTransform> Placeholders;
        private List<FlyingNotificationComponent> _notifications;
        // Use this for initialization
        private void Start()
        {
            Instance = this;
            _notifications = new List<FlyingNotificationComponent>();
        }

        public void Show(string message, float duration, NotificationType type)
        {
            // Duplicates are matched by exact message text, and a match only bumps its count
            // without creating anything.
            FlyingNotificationComponent notif = IsNotificationAlreadyExists(message);
            if (notif != null)
            {
                notif.AddDoublon();
                return;
            }
            var entity = new NotificationEntity
            {
                Message = message,
                Duration = duration,
                Type = type
            };
            StartCoroutine(CreateNotification(entity));
        }

        private FlyingNotificationComponent IsNotificationAlreadyExists(string message)
        {
            foreach(FlyingNotificationComponent flying in _notifications)
            {
                if(flying.GetMessage() == message)
                {
                    return flying;
                }
            }
            return null;
        }

        private IEnumerator CreateNotification(NotificationEntity notification)
        {
            // Waits while every placeholder is taken, then checks for duplicates again because a
            // matching notification may have arrived during the wait.
            yield return new WaitUntil(()=> _notifications.Count < Placeholders.Count);
            FlyingNotificationComponent notif = IsNotificationAlreadyExists(notification.Message);
            if (notif != null)
            {
                notif.AddDoublon();
                yield break;
            }

            var notifComp = (GameObject) Instantiate(Resources.Load("Prefabs/Other/FlyingNotification"), transform);
            var flying = notifComp.GetComponent<FlyingNotificationComponent>();
            flying.Init(notification);
            flying.OnEndLifetime += LeaveNotification;
            // The new notification takes the slot equal to the current count, so with two shown it
            // goes to Placeholders[2]; this relies on the list being packed in slot order.
            var placeId = _notifications.Count;
            var placeholderPosition = Placeholders[placeId].anchoredPosition;
            var hidePosition = new Vector2(placeholderPosition.x + xAxisValueForHide, placeholderPosition.y);

            _notifications.Add(flying);

            notifComp.GetComponent<FlyingNotificationComponent>().Come(hidePosition, placeholderPosition, CurveCome);
        }

        private void LeaveNotification(FlyingNotificationComponent target)
        {
            // The hide position comes from where the notification currently sits, not from its
            // placeholder.
            var placeholderPosition = target.GetComponent<RectTransform>().anchoredPosition;
            var hidePosition = new Vector2(placeholderPosition.x + xAxisValueForHide, placeholderPosition.y);

            target.Leave(hidePosition, CurveLeave, (k) =>
            {
                RemoveNotificationFromPool(k);
            });
        }

        public void RemoveNotificationFromPool(FlyingNotificationComponent target)
        {
            // After removal the others shift up only once none of them is mid-slide, which packs
            // the list back into slot order.
            _notifications.Remove(target);
            StartCoroutine(OneNotificationIsLeaving());
        }

        public IEnumerator OneNotificationIsLeaving()
        {
            yield return new WaitUntil(() => _notifications.All(k=>!k.IsMoving));
            for (var i = 0; i < _notifications.Count; i++)
            {
                var placeholderPosition = Placeholders[i].anchoredPosition;
                _notifications[i].Movement(placeholderPosition, Curve);
            }
        }
    }
}
