/*
 * Base for application controllers: holds the UI canvas and an exit action, and loads the
 * task-list view into that canvas through a coroutine; subclasses decide how the canvas raycaster
 * is switched.
 */
using System;
using Assets.Scripts.Components.TaskList;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Controllers.Applications
{
    public abstract class AbstractApplicationController : MonoBehaviour
    {
        public GameObject Canvas;

        public virtual GameObject CanvasDisplayMessage
        {
            get { return Canvas; }
        }

        public Action OnExit = Application.Quit;

        public void ShowTaskList(string collection)
        {
            StartCoroutine(ShowTaskListCoroutine(collection, null));
        }
        /// <summary>
        /// Waits for the asset-bundle view to load, then sets its Collection; onResult, when given,
        /// still runs and receives null if the view could not be loaded.
        /// </summary>
        public IEnumerator ShowTaskListCoroutine(string collection, Action<TaskNotificatorComponent> onResult)
        {
            TaskNotificatorComponent task = null;
            const string taskPrefabPath = "ContextualViews/TaskView/TasksView";
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView(taskPrefabPath, Canvas, (TaskNotificatorComponent window) =>
            {
                task = window;
            }));

            if (task != null)
            {
                task.Collection = collection;
            }

            if (onResult != null)
            {
                onResult(task);
            }
        }

        public abstract void setCanvasRaycasterActive(bool enable);
    }
}
