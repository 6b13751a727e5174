/*
 * Runs a long client operation as a Unity coroutine on this component. Run gives the operation a
 * new id, registers it with the client task controller, runs the subclass's ProtectedRun inside a
 * wrapped coroutine, and waits for it to finish. It then throws the wrapped coroutine's Exception
 * if one was set, and destroys the component either way. Cancel marks the task model as canceled
 * and also destroys the component. OnDestroy then unregisters the task, so both finishing and
 * cancelling remove it from the controller.
 */
using System;
using System.Collections;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;

namespace Assets.Scripts.Framework
{
    public abstract class ClientTask : TTMonoBehaviour
    {
        private TaskItemModel _taskItemModel;

        public Guid TaskId { get; private set; }
        public TaskItemModel TaskItemModel
        {
            get
            {
                // The subclass builds the model on first access; the same instance is cached and
                // returned on later reads.
                if (_taskItemModel == null) _taskItemModel = InitTaskItemModel();
                return _taskItemModel;
            }
        }
        public UnityEngine.Coroutine RunCoroutine { get; private set; }
        private Coroutine<object> _protectedRunCoroutine { get; set; }
        protected abstract TaskItemModel InitTaskItemModel();

        public IEnumerator Run()
        {
            // A new id is issued on every call, before registration, so the controller sees the id
            // of this run.
            TaskId = Guid.NewGuid();
            ClientTasksController.Instance.RegisterClientTask(this);
            RunCoroutine = StartCoroutine(RunTTCoroutine());
            yield return RunCoroutine;
            // Destroy runs in finally, so the component is removed and OnDestroy unregisters it
            // whether or not the stored exception is thrown.
            try
            {
                if (_protectedRunCoroutine.Exception != null)
                {
                    throw _protectedRunCoroutine.Exception;
                }
            }
            finally
            {
                Destroy(this);
            }
        }

        public IEnumerator RunTTCoroutine()
        {
            // The wrapper is kept in a field so Run can read its Exception after the wait below
            // completes.
            _protectedRunCoroutine = this.StartCoroutine<object>(ProtectedRun());
            yield return _protectedRunCoroutine.Wait();
        }

        protected abstract IEnumerator ProtectedRun();

        public void Cancel()
        {
            NotifierHelper.Show("Task.Canceled", Assets.Scripts.Business.NotificationType.Information);
            TaskItemModel.Canceled = true;
            Destroy(this);
        }

        void OnDestroy()
        {
            ClientTasksController.Instance.UnRegisterClientTask(this);
        }
    }
}
