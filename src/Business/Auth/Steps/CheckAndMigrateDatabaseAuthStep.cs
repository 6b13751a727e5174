/*
 * Asks the server whether the current collection's database can be used, and walks the user
 * through each outcome: success, a version too new for this client, a failed migration, or an
 * update or upgrade run as a task list. DoWork stores the context in _context. CheckDatabase, the
 * error popup and every answer callback write their result there. DoWork then checks without
 * forcing migration, and repeats with forcing on for as long as a Retry answer leaves
 * ForceMigrationAsked. The step's outcome is whatever CurrentConnectError holds when that loop
 * ends.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.TaskList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.UpdateHelpers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Popups;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class CheckAndMigrateDatabaseAuthStep : IAuthStep
    {
        /// <summary>
        /// Set by DoWork before CheckDatabase runs; the answer lambdas read this field when they
        /// are invoked, not when they are built.
        /// </summary>
        private AuthSequenceContext _context;

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            _context = context;
            yield return AuthSequence.Instance.StartCoroutine(CheckDatabase(false));
            // The loop stops as soon as an attempt leaves any other value; for example, Cancel in
            // the migration-fail popup sets GoToManualConnect.
            while (context.CurrentConnectError == ConnectErrorEnum.ForceMigrationAsked)
            {
                yield return AuthSequence.Instance.StartCoroutine(CheckDatabase(true));
            }
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return string.Format(LocalizationComponent.TranslateText("AuthView.CheckDatabase"), ZappitiBusiness.Instance.Configuration.LastCollectionUsedAlias);
        }

        /// <summary>
        /// Public, but it writes to _context, so it needs DoWork to have set the context first.
        /// </summary>
        public IEnumerator CheckDatabase(bool forceMigration)
        {
            yield return AuthSequence.Instance.StartCoroutine(ZappitiClient.CheckDatabase(forceMigration,
                result =>
                {
                    _context.CheckDatabaseResult = result;
                }));

            // A null answer skips every popup and reports CheckDatabaseFailed directly.
            if (_context.CheckDatabaseResult == null)
            {
                _context.CurrentConnectError = ConnectErrorEnum.CheckDatabaseFailed;
                yield break;
            }

            TaskNotificatorComponent taskNotificator = null;
            switch (_context.CheckDatabaseResult.ErrorCode)
            {
                case ErrorCode.CollectionVersionTooHigh:
                    // Falls back to a fixed version string when the server sends none or an empty
                    // one; this value fills the message and the Update now answer's VersionInfo.
                    string minimumRequiredVersion = string.IsNullOrEmpty(_context.CheckDatabaseResult.MinimumClientVersion) ? "4.19.223" : _context.CheckDatabaseResult.MinimumClientVersion;
                    SimpleFlexibleAnswerModel[] actions = ActionForIncompatibleDatabaseVersionPopUp(minimumRequiredVersion);
                    // Set before the popup opens, so closing the popup without an answer keeps
                    // this error; Cancel overwrites it with GoToManualConnect.
                    _context.CurrentConnectError = ConnectErrorEnum.CollectionVersionTooHigh;

                    yield return AuthSequence.Instance.StartCoroutine(ShowErrorCoroutine(actions, ConnectErrorEnum.CollectionVersionTooHigh, minimumRequiredVersion));
                    break;
                case ErrorCode.CannotUpgradeDatabase:
                    SimpleFlexibleAnswerModel[] cloudMigrationActions = ActionForMigrationFail();
                    // Retry overwrites this with ForceMigrationAsked, which sends DoWork around
                    // its loop; Contact support and Cancel set GoToManualConnect instead.
                    _context.CurrentConnectError = ConnectErrorEnum.MigrationFail;

                    yield return AuthSequence.Instance.StartCoroutine(ShowErrorCoroutine(cloudMigrationActions, ConnectErrorEnum.MigrationFail));
                    break;
                case ErrorCode.NeedDatabaseUpgraded:
                case ErrorCode.NeedDatabaseUpdated:
                    // Opens the task list for the current collection and receives its notificator
                    // through the callback; the following lines use it to decide when the modal
                    // may close.
                    yield return AuthSequence.Instance.StartCoroutine(ZappitiController.Instance.ShowTaskListCoroutine(ZappitiBusiness.Instance.Collection, component => {
                        taskNotificator = component;
                    }));
                    taskNotificator.CheckDestroyModal = TaskNotificatorComponent.IsRequiredTaskOver;
                   
                    // Holds the step until the task list closes; TaskFinished then tells whether
                    // the update or upgrade completed.
                    yield return new WaitUntil(() => { return taskNotificator.IsClosed(); });
                    if (taskNotificator.TaskFinished)
                    {
                        if (_context.CheckDatabaseResult.ErrorCode == ErrorCode.NeedDatabaseUpdated)
                        {
                            NotifierHelper.Show(LocalizationComponent.TranslateText("MigrationBase.Success"), NotificationType.Information);
                        }
                        else if (_context.CheckDatabaseResult.ErrorCode == ErrorCode.NeedDatabaseUpgraded)
                        {
                            NotifierHelper.Show(LocalizationComponent.TranslateText("MigrationCloud.Success"), NotificationType.Information);
                        }
                        // The nested call repeats the whole check without forcing, so the final
                        // state comes from the server's fresh answer; if the server still asks for
                        // an update, the task list opens again.
                        yield return AuthSequence.Instance.StartCoroutine(CheckDatabase(false));
                    }
                    else
                    {
                        // A task list that closed without finishing abandons the automatic
                        // connection.
                        _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
                    }
                    break;
                case ErrorCode.Success:
                    _context.CurrentConnectError = ConnectErrorEnum.None;
                    break;
                default:
                    // Any other server error code shows no popup and is reported as a plain check
                    // failure.
                    _context.CurrentConnectError = ConnectErrorEnum.CheckDatabaseFailed;
                    yield break;
            }
        }

        /// <summary>
        /// Loads the question popup from an asset bundle onto the current application's canvas,
        /// fills it with the given answers and the message key Connect.{error}Msg, and waits until
        /// it closes. If the popup fails to load, it returns at once and leaves CurrentConnectError
        /// as the caller set it. With additionalMessage, the message is translated here and
        /// formatted with that value, for example the minimum version; otherwise the key itself is
        /// passed to Init.
        /// </summary>
        private IEnumerator ShowErrorCoroutine(SimpleFlexibleAnswerModel[] possibleActions, ConnectErrorEnum errorHandler, string additionalMessage = null)
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            yield return AuthSequence.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>(
                "ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", RootController.Instance.CurrentApplication.Canvas,
                result =>
                {
                    confirmPop = result;
                }));
            if (confirmPop == null)
            {
                yield break;
            }
            if (additionalMessage == null)
            {
                confirmPop.Init(possibleActions, "Connect.AutoConnectError", $"Connect.{errorHandler}Msg");
            }
            else
            {
                confirmPop.Init(possibleActions, "Connect.AutoConnectError", string.Format(LocalizationComponent.TranslateText($"Connect.{errorHandler}Msg"), additionalMessage));
            }
            // Adds a key-code listener to the popup; when it fires, the mode returns to Standard,
            // the popup is destroyed and the flow falls back to manual connection.
            KceeHelper kceeHelper = confirmPop.gameObject.AddComponent<KceeHelper>();
            kceeHelper.keycodes = KceeHelper.GetStandardCode();
            kceeHelper.onKc = new UnityEvent();
            kceeHelper.onKc.AddListener(() =>
            {
                ZappitiBusiness.Instance.ChangeCurrentMode(RenvetecBehaviourModeEnum.Standard);
                confirmPop.DestroyThis();
                _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
            });
            yield return confirmPop.WaitForClose();
        }

        /// <summary>
        /// Cancel is always offered. On the five listed platforms an Update now answer is inserted
        /// ahead of it, which opens the update controller for versionString and leaves
        /// CurrentConnectError at CollectionVersionTooHigh. Any other platform gets Cancel alone.
        /// </summary>
        private SimpleFlexibleAnswerModel[] ActionForIncompatibleDatabaseVersionPopUp(string versionString)
        {
            var updateHelper = UpdateHelperFactory.Create();
            var answerModels = new List<SimpleFlexibleAnswerModel>()
            {
                    new SimpleFlexibleAnswerModel()
                    {
                        AnswerValue = "Button.Cancel",
                        OnSelected = () =>
                        {
                            _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
                        }
                    }
            };
            switch (PlatformHelper.Platform)
            {
                case "Windows":
                case "OSX":
                case "Player4K":
                case "PlayerHDR":
                case "PlayerDolbyVision":
                    answerModels.Insert(0, new SimpleFlexibleAnswerModel()
                    {
                        AnswerValue = "Update.NowButton",
                        OnSelected = () =>
                        {
                            var versionInformation = new VersionInfo()
                            {
                                ApplicationPlatform = PlatformHelper.Platform,
                                Version = versionString
                            };

                            RootController.Instance.InstanciateUpdateController(versionInformation);
                        }
                    });
                    break;
            }
            return answerModels.ToArray();
        }

        /// <summary>
        /// Three answers in this order: contact support, retry, cancel. Only contact support is
        /// flagged to destroy the popup on select; it starts the support process without waiting
        /// and sets GoToManualConnect.
        /// </summary>
        private SimpleFlexibleAnswerModel[] ActionForMigrationFail()
        {
            return new[] {
                new SimpleFlexibleAnswerModel()
                {
                    AnswerValue = "Button.ContactSupport",
                    DestroyOnSelect = true,
                    OnSelected = () => {
                        AuthSequence.Instance.StartCoroutine(RootController.Instance.ContactSupportProcess());
                        _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
                    }
                },
                new SimpleFlexibleAnswerModel()
                {
                    AnswerValue = "Button.Retry",
                    OnSelected = () => {
                        _context.CurrentConnectError = ConnectErrorEnum.ForceMigrationAsked;
                    }
                },
                new SimpleFlexibleAnswerModel()
                {
                    AnswerValue = "Button.Cancel",
                    OnSelected = () => {
                        _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
                    }
                } };
        }
    }
}
