/*
 * Keeps one shared list of running client tasks behind a lazily created singleton. Registering or
 * removing a task sets NeedRefresh, so code that polls the flag can tell the list has changed.
 * Tasks are found by TaskId rather than by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.ClientTasks;
using Assets.Scripts.Framework;
using Assets.Scripts.Models;

namespace Assets.Scripts.Controllers {
public class ClientTasksController
{
    /// <summary>
    /// Guards only the creation and the reset of _instance.
    /// </summary>
    private static readonly object Lock = new object();

    private readonly List<ClientTask> _currentTasks;

    private static ClientTasksController _instance;

    public bool NeedRefresh;
        
    public static ClientTasksController Instance
    {
        get {
            // Every read of Instance takes the lock, so two threads cannot each build their own
            // controller.
            lock (Lock)
            {
                if (_instance == null)
                {
                    _instance = new ClientTasksController();
                }
                return _instance;
            }
        }
    }

    /// <summary>
    /// The next read of Instance builds a new controller with an empty task list. References
    /// already held keep the old controller and its tasks.
    /// </summary>
    public static void ResetTaskController()
    {
        lock (Lock)
        {
            _instance = null;
        }
    }
        
    private ClientTasksController()
    {
        _currentTasks = new List<ClientTask>();
    }

    public Boolean HasClientTaskRunning()
    {
        return Count != 0;
    }

    public void RegisterClientTask(ClientTask clientTask)
    {
        var backGroundTasks = _currentTasks;
        if (backGroundTasks == null) return;

        backGroundTasks.Add(clientTask);
        NeedRefresh = true;
    }

    /// <summary>
    /// Removal matches on TaskId, so a different ClientTask object with the same id removes the
    /// registered one. Only the first match is removed. An unknown id returns early and leaves
    /// NeedRefresh unchanged.
    /// </summary>
    public void UnRegisterClientTask(ClientTask clientTask)
    {
        var backGroundTasks = _currentTasks;
        if (backGroundTasks == null) return;

        var taskForRemoval = backGroundTasks.FirstOrDefault(k => k.TaskId == clientTask.TaskId);

        if (taskForRemoval == null)
            return;

        backGroundTasks.Remove(taskForRemoval);
        NeedRefresh = true;
    }

    public ClientTask GetTask(Guid taskId)
    {
        ClientTask task = null;
        var backGroundTasks = _currentTasks;
        if (backGroundTasks != null)
        {
            task = backGroundTasks.FirstOrDefault(k => k.TaskId == taskId);
        }

        return task;
    }

    /// <summary>
    /// Returns a new array holding each task's TaskItemModel in registration order, or an empty
    /// array when no tasks are registered.
    /// </summary>
    public TaskItemModel[] GetAllClientTask()
    {
        var taskList = new List<TaskItemModel>();
        foreach (var clientTask in _currentTasks)
        {
            taskList.Add(clientTask.TaskItemModel);
        }

        return taskList.ToArray();
    }

    /// <summary>
    /// Calls Cancel on each registered InternalScanTask; tasks of any other type are left
    /// untouched.
    /// </summary>
    public void CancelInternalScanIfNecessary()
    {
        foreach (var task in _currentTasks)
        {
            if (task is InternalScanTask retrieveMetadataTask)
            {
                retrieveMetadataTask.Cancel();
            }
        }
    }

    public int Count => _currentTasks.Count;
}
}
