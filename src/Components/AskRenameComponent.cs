/*
 * Asks the user once whether files should be renamed during scans, then records the answer and may
 * start a scan. The first Update sets _showing and starts a coroutine that loads the question
 * popup. Both answers and Cancel end in EndDemand, which stores the choice, marks the question as
 * asked, saves settings and then calls StartScan.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models.Popups;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class AskRenameComponent : MonoBehaviour
    {
        private bool _showing;
        private SimpleFlexibleQuestionPopupComponent _popup;

        // Use this for initialization
        void Start()
        {
            _showing = false;
        }

        // Update is called once per frame
        void Update()
        {
            // _showing is set before the coroutine starts, so the popup is requested only on the
            // first frame. It is never reset, so when the popup does not load, the question is not
            // asked again.
            if (_showing == false)
            {
                ShowWindow();
            }
        }

        private void ShowWindow()
        {
            _showing = true;
            StartCoroutine(ShowWindowCoroutine());
        }

        private IEnumerator ShowWindowCoroutine()
        {
            yield return
                StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", RootController.Instance.CurrentApplication.Canvas, result => _popup = result));

            if (_popup == null)
                yield break;

            var answers = new[]
            {
                new SimpleFlexibleAnswerModel {AnswerValue = "Button.No", DestroyOnSelect = true, DefaultSelected = true, OnSelected = UserSaidNo},
                new SimpleFlexibleAnswerModel {AnswerValue = "Button.Yes", DestroyOnSelect = true, DefaultSelected = false, OnSelected = UserSaidYes},
            };
            var title = "RenamePopup.Title";
            var disclaimer = "RenamePopup.Disclaimer";
            _popup.Init(answers, title, disclaimer, Cancel);
        }

        private void Cancel()
        {
            _popup.DestroyThis();
            UserSaidNo();
        }

        private void UserSaidNo()
        {
            ZappitiBusiness.Instance.Settings.RenameFileOnNasWhenScan = false;
            EndDemand();
        }

        private void UserSaidYes()
        {
            ZappitiBusiness.Instance.Settings.RenameFileOnNasWhenScan = true;
            EndDemand();
        }

        private void EndDemand()
        {
            ZappitiBusiness.Instance.Settings.IsRenameAsked = true;
            ZappitiController.Instance.SaveSettings(false);
            StartScan();
        }

        private void StartScan()
        {
            switch (ZappitiBusiness.Instance.CurrentBehaviour)
            {
                case RenvetecBehaviourModeEnum.ZappitiFree:
                case RenvetecBehaviourModeEnum.ZappitiOnline:
                case RenvetecBehaviourModeEnum.KodiOnline:
                    // A scan is queued only for these three behaviours, when the configuration is
                    // online, scan-at-launch is enabled and at least one folder is set. It goes
                    // through StartScanWithDelay with 5 as its first argument.
                    if (ZappitiBusiness.Instance.Configuration.IsOffline == false && ZappitiBusiness.Instance.Settings.ScanAtLauch && ZappitiBusiness.Instance.Settings.Folders.Any())
                    {
                        ZappitiController.Instance.StartScanWithDelay(5, true, false);
                    }
                    break;
            }
        }
    }
}
