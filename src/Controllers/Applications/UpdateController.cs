/*
 * Runs an update flow as a Unity coroutine. On start it obtains a task notificator, makes it a
 * modal view that hides menus and blocks the screen saver, then attaches an UpdateTask and waits
 * for it to finish. The task shares this controller's UpdateHelper, Canvas and LastVersion.
 * Killing the notificator invokes OnExit.
 */
using System;
using System.Collections;
using Assets.Scripts.Components.ClientTasks;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.TaskList;
using Assets.Scripts.Helpers.UpdateHelpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Controllers.Applications
{
    public class UpdateController : AbstractApplicationController
    {
        public VersionInfo LastVersion;
        internal UpdateHelper UpdateHelper;

        private IEnumerator Start()
        {
            // A helper assigned before Start runs is kept; otherwise the factory supplies one.
            if (UpdateHelper == null) UpdateHelper = UpdateHelperFactory.Create();
            setCanvasRaycasterActive(RootController.Instance.IsMouseEnabled);
            TaskNotificatorComponent component = null;
            // The callback is the only way the coroutine hands back the component; if it stays
            // null, Start ends without setting up the update.
            yield return StartCoroutine(ShowTaskListCoroutine(null, comp => component = comp));
            if (component == null) yield break;
            component.Collection = null;
            component.IsModal = true;
            component.OnKill = new UnityEvent();
            component.OnKill.AddListener(() =>
            {
                if (OnExit != null) OnExit.Invoke();
            });
            var view = component.GetComponent<ViewComponent>();
            if (view == null) throw new Exception("Unable to get view component");
            // Cancelling the view calls CancelDownload on the same helper the task receives below.
            view.OnCancel.AddListener(UpdateHelper.CancelDownload);
            view.HideMenus = true;
            view.HideContextualMenuOnHideMenu = false;
            view.ForbidScreenSaver = true;
            var task = gameObject.AddComponent<UpdateTask>();
            task.TaskNotificatorComponent = component;
            task.UpdateHelper = UpdateHelper;
            task.Canvas = Canvas;
            task.LastVersion = LastVersion;
            yield return StartCoroutine(task.Run());
        }

        private void Update()
        {
        }

        public override void setCanvasRaycasterActive(bool enable)
        {
            // Turning the raycaster off stops pointer input to this canvas; Start sets it from
            // RootController's mouse setting.
            Canvas.GetComponent<GraphicRaycaster>().enabled = enable;
        }
    }
}
