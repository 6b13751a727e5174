/*
 * Auth step that brings the stored data for the current collection up to date by running migration
 * tasks in array order. A task runs only if its DbVersion is above the collection's recorded
 * MigrationVersion. If a task throws, the step logs the error, notifies the user, marks
 * DatabaseUpgradeFailed and skips the remaining tasks.
 */
using Assets.Scripts.Business.Migration;
using Assets.Scripts.Components;
using Assets.Scripts.Helpers;
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class ClientMigrationAuthStep : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            // Success is set first, so the migration only has to overwrite it on failure.
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield return AuthSequence.Instance.StartCoroutine(MigrationTask(context));
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.UpdateClient");
        }

        private IEnumerator MigrationTask(AuthSequenceContext context)
        {
            // Runs in array order. A task that raises MigrationVersion changes the comparison for
            // every task after it.
            var tasks = new MigrationTask[]
            {
                new MigrationToV01(),
                new MigrationToV02(),
                new MigrationToV03()
            };

            var currentCollectionDate = ZappitiBusiness.Instance.Configuration.GetCollectionDate(ZappitiBusiness.Instance.Collection);
            foreach (var task in tasks)
            {
                if (currentCollectionDate.MigrationVersion < task.DbVersion)
                {
                    try
                    {
                        task.DoWork();
                    }
                    catch (Exception ex)
                    {
                        Debug.Log(ex);
                        NotifierHelper.Show("AuthView.ErrorUpdateClient", NotificationType.Error);
                        context.CurrentConnectError = ConnectErrorEnum.DatabaseUpgradeFailed;
                        yield break;
                    }

                    // The version is saved after each task, so a later failure keeps the progress
                    // of earlier ones.
                    if (task.SetVersion)
                    {
                        currentCollectionDate.MigrationVersion = task.DbVersion;
                        ZappitiBusiness.Instance.SaveConfiguration();
                    }
                }
            }
        }
    }
}
