/*
 * Displays the task list panel. A coroutine merges client-side tasks with tasks fetched from the
 * server for a collection, reuses or creates TaskComponent rows for them, chains explicit
 * controller navigation between the row buttons and the close button, and hides surplus rows.
 * Update reruns that coroutine every three seconds, or sooner when the client task controller or
 * AskToRefresh asks for it, and the _isRefreshing flag keeps runs from overlapping. In modal mode
 * the panel cannot be cancelled, and the CheckDestroyModal predicate can close it once the tasks
 * it waits for are gone.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.NavigationHelpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components.TaskList
{
    public class TaskNotificatorComponent : MonoBehaviour
    {
        public GameObject taskPrefab;
        public GameObject container;
        public GameObject EmptyDisclaimer;
        public GameObject Footer;
        public Button CloseButton;
        /// <summary>
        /// Fetched in Start; used to move focus onto task buttons and to change input handling in
        /// modal mode.
        /// </summary>
        private ViewComponent _viewComponent;
        /// <summary>
        /// Pool of rows in display order. Rows are reused by index and are never removed; when
        /// there are fewer tasks, the extra rows are only deactivated.
        /// </summary>
        private List<TaskComponent> _taskList = new List<TaskComponent>();
        private const float _taskListRefreshInterval = 3.0f;
        /// <summary>
        /// Called with the merged list on every refresh; returning true sets TaskFinished and
        /// destroys the panel through Kill.
        /// </summary>
        public Func<List<TaskItemModel>, bool> CheckDestroyModal;
        public bool TaskFinished;
        /// <summary>
        /// Collection sent to the server task query. When it is empty, Start falls back to the
        /// business default; if it is still empty, no server tasks are fetched.
        /// </summary>
        public string Collection;
        public bool IsModal = false;

        /// <summary>
        /// Set in Start and cleared in OnDestroy, so it refers to the most recently started panel
        /// while that panel exists.
        /// </summary>
        public static TaskNotificatorComponent Instance { get; private set; }

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {
            Instance = this;

            if (string.IsNullOrEmpty(Collection))
                Collection = ZappitiBusiness.Instance.Collection;

            EmptyDisclaimer.SetActive(false);

            GetComponent<Animator>().SetTrigger("Open");
            // The first refresh is started here rather than waiting for Update's three-second
            // timer, which starts from zero.
            StartCoroutine(CheckCoroutine());
            _viewComponent = gameObject.GetComponent<ViewComponent>();
            // Modal mode removes the footer and replaces the view's directional and submit events
            // with empty ones, so those inputs no longer reach their previous handlers; cancel
            // also stops destroying the view.
            if (IsModal)
            {
                // With CloseButton null, CheckCoroutine does not link the last task button to a
                // close button.
                CloseButton = null;
                Destroy(Footer);

                _viewComponent.DestroyOnCancel = false;
                _viewComponent.OnUp = new UnityEvent();
                _viewComponent.OnDown = new UnityEvent();
                _viewComponent.OnRight = new UnityEvent();
                _viewComponent.OnSubmit = new UnityEvent();
                _viewComponent.OnLeft = new UnityEvent();
            };
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        /// <summary>
        /// Guards CheckCoroutine against overlapping runs: a start made while another run waits on
        /// the server returns at once.
        /// </summary>
        private bool _isRefreshing;
        /// <summary>
        /// Coroutine checking available tasks.
        /// </summary>
        /// <returns>The coroutine.</returns>
        private IEnumerator CheckCoroutine()
        {
            if (_isRefreshing) yield break;
            _isRefreshing = true;

            // The finally block clears the flag when the body ends, including when an exception
            // escapes it.
            try
            {

                var allTasks = new List<TaskItemModel>();

                // Client Tasks
                allTasks.AddRange(ClientTasksController.Instance.GetAllClientTask());

                /// Get task from server
                if (!string.IsNullOrEmpty(Collection))
                {
                    TaskListResult taskListResult = null;
                    // Waits for the server call. The callback stores the result; a null result or
                    // a null task array adds no server tasks.
                    yield return StartCoroutine(ZappitiClient.GetTaskList(Collection, result => { taskListResult = result; }));
                    if (taskListResult != null && taskListResult.TaskArrays != null)
                    {
                        foreach (var taskItemInfo in taskListResult.TaskArrays)
                        {
                            var item = new TaskItemModel
                            {
                                Id = taskItemInfo.Id,
                                Info = taskItemInfo.Info,
                                ValueActuel = taskItemInfo.ValueActuel,
                                ValueMax = taskItemInfo.ValueMax,
                                Canceled = taskItemInfo.Canceled,
                            };

                            // Only the task with this id gets a cancel button. Its coroutine is
                            // started on the controller, so it keeps running even if this panel is
                            // destroyed.
                            if (taskItemInfo.Id == "SCAS")
                            {
                                item.UiElement = new UiElement
                                {
                                    Type = UiElementTypes.Button,
                                    Caption = LocalizationComponent.TranslateText("Button.Cancel"),
                                    OnClickAction = () => { ZappitiController.Instance.StartCoroutine(ZappitiController.Instance.CancelScasTask()); },
                                };
                            }

                            allTasks.Add(item);
                        }
                    }
                }

                /// Check if modal must be destroyed
                if (CheckDestroyModal != null && CheckDestroyModal(allTasks))
                {
                    // Destroy takes effect at the end of the frame, so the rest of this pass still
                    // updates the rows.
                    TaskFinished = true;
                    Kill(); // If mandatory tasks finished, quit.
                }
                else
                    TaskFinished = false;

                // Previous task button in the chain, used to link each new button for up and down
                // navigation.
                Button lastButton = null;
                // If there is some tasks
                if (allTasks.Any())
                {
                    EmptyDisclaimer.SetActive(false);

                    // Now manage visibility and update every single task
                    int i;
                    for (i = 0; i < allTasks.Count; i++)
                    {
                        TaskComponent task;
                        // Get the task object or instantiate a new one
                        if (i < _taskList.Count())
                            task = _taskList[i].GetComponent<TaskComponent>();
                        else
                        {
                            // New rows are created only when the task list outgrows the pool.
                            task = GUIHelper.Instanciate(taskPrefab, container).GetComponent<TaskComponent>();
                            _taskList.Add(task);
                        }

                        task.itemModel = allTasks[i];
                        task.Refresh();

                        if (task.itemModel.UiElement?.Type == UiElementTypes.Button)
                        {
                            // Rewrites the previous button's navigation so that down and right
                            // lead to this button, keeping its existing left and up links.
                            if (lastButton != null)
                                lastButton.navigation = new Navigation
                                {
                                    mode = Navigation.Mode.Explicit,
                                    selectOnLeft = lastButton.navigation.selectOnLeft,
                                    selectOnUp = lastButton.navigation.selectOnUp,
                                    selectOnDown = task.TaskButton,
                                    selectOnRight = task.TaskButton
                                };

                            if (task.TaskButton != null)
                            {
                                // The new button points up and left to the previous button, which
                                // is null for the first one. It has no down link until a later
                                // button or the close button is chained to it.
                                task.TaskButton.navigation = new Navigation()
                                {
                                    mode = Navigation.Mode.Explicit,
                                    selectOnUp = lastButton,
                                    selectOnLeft = lastButton,
                                };
                                // Focus moves to each button in turn, so after the loop it rests
                                // on the last one.
                                NavigationController.Instance.SetCurentlyActive(_viewComponent, task.TaskButton.gameObject);
                                lastButton = task.TaskButton;
                            }
                        }
                    }

                    // Closes the chain by linking the last task button to the close button and
                    // back.
                    if (lastButton != null && CloseButton != null)
                    {
                        lastButton.navigation = new Navigation
                        {
                            mode = Navigation.Mode.Explicit,
                            selectOnLeft = lastButton.navigation.selectOnLeft,
                            selectOnUp = lastButton.navigation.selectOnUp,
                            selectOnDown = CloseButton,
                            selectOnRight = CloseButton
                        };
                        // The close button's down and right targets take its previous up and left
                        // targets.
                        CloseButton.navigation = new Navigation()
                        {
                            mode = Navigation.Mode.Explicit,
                            selectOnLeft = lastButton,
                            selectOnUp = lastButton,
                            selectOnDown = CloseButton.navigation.selectOnUp,
                            selectOnRight = CloseButton.navigation.selectOnLeft,
                        };
                    }

                    // ... and turn off the others
                    for (var j = i; j < _taskList.Count; j++)
                        _taskList[j].gameObject.SetActive(false);
                }
                else
                {
                    // With no tasks, every pooled row is hidden and only the empty notice shows.
                    foreach (var t in _taskList)
                        t.gameObject.SetActive(false);
                    EmptyDisclaimer.SetActive(true);
                }

                // If the focused object was just hidden, focus moves to the last task button so
                // that controller input keeps a visible target.
                if (EventSystem.current.currentSelectedGameObject != null && !EventSystem.current.currentSelectedGameObject.activeInHierarchy && lastButton != null)
                    NavigationController.Instance.SetCurentlyActive(_viewComponent, lastButton.gameObject);
            }
            finally
            {
                _isRefreshing = false;
            }
        }

        /// <summary>
        /// Seconds since the last timed refresh. Setting it to the interval forces a refresh on the
        /// next Update that finds no run in progress.
        /// </summary>
        float _timeElapsedSinceLastRefresh;

        /// <summary>
        /// Update this instance.
        /// </summary>
        public void Update()
        {
            _timeElapsedSinceLastRefresh += Time.deltaTime;

            if (ClientTasksController.Instance.NeedRefresh)
            {
                ClientTasksController.Instance.NeedRefresh = false;
                // Consumes the controller's flag and forces an immediate refresh.
                _timeElapsedSinceLastRefresh = _taskListRefreshInterval;
            }

            // /// Refresh each 3 seconds.
            if (_timeElapsedSinceLastRefresh >= _taskListRefreshInterval && !_isRefreshing)
            {
                // The timer restarts only when a run is launched. While a run is in progress, the
                // check repeats every frame until it ends.
                _timeElapsedSinceLastRefresh = 0.0f;
                StartCoroutine(CheckCoroutine());
            }
        }

        /// <summary>
        /// Asks for a refresh on the next Update, with the same effect as the client controller's
        /// flag.
        /// </summary>
        public void AskToRefresh()
        {
            _timeElapsedSinceLastRefresh = _taskListRefreshInterval;
        }

        /// <summary>
        /// Returns true when neither migration task is in the list, including when the list is
        /// empty; its signature fits CheckDestroyModal.
        /// </summary>
        public static bool IsRequiredTaskOver(List<TaskItemModel> taskListResult)
        {
            // if the tasks we're waiting for are done, we take the control off
            if (taskListResult.Where(a => a.Id == "MigrationBase" || a.Id == "MigrationCloud").FirstOrDefault() ==
                null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses Unity's overloaded equality, which treats a destroyed object as null, so this
        /// becomes true once the panel has been destroyed.
        /// </summary>
        public bool IsClosed()
        {
            return this == null;
        }


        /// <summary>
        /// Optional event that Kill raises before destroying the panel; Close does not raise it.
        /// </summary>
        public UnityEvent OnKill { get; set; }

        public void Kill()
        {
            if (OnKill != null)
                OnKill.Invoke();
            Destroy(gameObject);

        }

        public void Close()
        {
            Destroy(gameObject);
        }
    }
}
