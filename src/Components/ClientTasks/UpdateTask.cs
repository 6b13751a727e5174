/*
 * Runs the application update as a client task, handing the target version, this task's progress
 * model and a canvas to the update helper and waiting until it finishes.
 */
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Components.TaskList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Models;
using UnityEngine;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components.ClientTasks
{
    public class UpdateTask : ClientTask
    {
        #region props

        public TaskNotificatorComponent TaskNotificatorComponent { get; set; }

        public UpdateHelper UpdateHelper { get; set; }

        public GameObject Canvas { get; set; }

        public VersionInfo LastVersion { get; set; }

        #endregion

        #region Task

        protected override TaskItemModel InitTaskItemModel()
        {
            return new TaskItemModel
                   {
                       Id = "Update",
                       Info = LocalizationComponent.TranslateText("Update.DownloadUpdateInfo"),
                       ValueActuel = 0,
                       ValueMax = 0
                   };
        }
        
        #endregion

        protected override IEnumerator ProtectedRun()
        {
            // Set before the update starts: the notifier's modal may be destroyed only once the
            // controller reports no client tasks left.
            TaskNotificatorComponent.CheckDestroyModal = (taskList) => ClientTasksController.Instance.Count == 0;
            yield return StartCoroutine(UpdateHelper.StartUpdate(LastVersion, TaskItemModel, Canvas));
        }
    }
}
