/*
 * Polls the combined count of server-state tasks and client tasks about once a second and shows it
 * as a badge; when the count is zero, the badge is hidden by zeroing the canvas group's alpha.
 * TaskNotification uses that alpha as its visibility test, so the notificator opens only while the
 * badge is showing.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.TaskList
{
    public class TaskLoaderComponent : MonoBehaviour
    {
        public CanvasGroup canvasGroup;
        public GameObject TaskNotificatorPrefab;
        public Text text;

        /// <summary>
        /// Seconds since the last poll. It is reset after each check, so polling runs about once
        /// per second instead of every frame.
        /// </summary>
        private float CurrTime = 0;
        private int _taskCount = 0;

        public void TaskNotification()
        {
                // Alpha is either 0 or 1 here, set by Update.
                if (canvasGroup.alpha > 0)
                {
                    ZappitiController.Instance.NotificatorShow();
                }
        }

        // Update is called once per frame
        void Update ()
        {
            CurrTime += Time.deltaTime;

            if (CurrTime > 1)
            {
                int taskCount = ZappitiController.Instance.CurrentState.TaskCount + ClientTasksController.Instance.Count;

                canvasGroup.alpha = 0;

                if (taskCount != 0)
                {
                    canvasGroup.alpha = 1;
                    text.text = taskCount.ToString();
                }
                else
                {
                    canvasGroup.alpha = 0;
                }

                CurrTime = 0;
            }
        }
    }
}
