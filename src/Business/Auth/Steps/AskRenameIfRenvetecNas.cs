using Assets.Scripts.Components;
using Assets.Scripts.Components.Auth;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.TaskList;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using Assets.Scripts.Models.Popups;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Business.Auth.Steps
{
    /// <summary>
    /// Ask to rename if Player is a Renvetec NAS, and the rename has not been asked before
    /// </summary>
    class AskRenameIfRenvetecNas : IAuthStep
    {
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            // Only on a Renvetec NAS, and only while the settings say the rename question has not
            // been asked yet.
            if (ZappitiBusiness.Instance.IsZappitiNas && !ZappitiBusiness.Instance.Settings.IsRenameAsked)
            {
                // The rename prompt runs as a component of its own; this step does not wait for
                // the answer.
                ZappitiController.Instance.gameObject.AddComponent<AskRenameComponent>();
            }

            // The step always succeeds, whether or not the prompt was shown.
            context.CurrentConnectError = ConnectErrorEnum.None;
            yield break;
        }

        public string GetMessage(AuthSequenceContext context)
        {
            if (ZappitiBusiness.Instance.IsZappitiNas)
            {
                return LocalizationComponent.TranslateText("AuthView.AskRenameNas");
            }

            // Outside a NAS the message comes from translating an empty key.
            return LocalizationComponent.TranslateText("");
        }
    }
}
