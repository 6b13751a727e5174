/*
 * Runs the group flows for a selected button: choosing a target group from a popup, naming and
 * creating a new group, and adding to, removing from and renaming groups. Each flow is a coroutine
 * started on the controller singleton. It may load a loading overlay, waits for an API call that
 * reports through a callback, and destroys the overlay. It then shows a notification and, on
 * success, refreshes the current menu and, when active, the showcase. The last group chosen or
 * created is kept in the business singleton so the popup can offer it first next time.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.PutInCache;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Controllers.Applications
{
    public class GroupController
    {

        #region Properties

        private ZappitiController ParentController;
        /// <summary>
        /// Parent for the overlay and namer views loaded by these flows.
        /// </summary>
        private GameObject _canvas;
        /// <summary>
        /// Replaced by each freshly loaded overlay and destroyed once that flow's request returns,
        /// so the value passed to the constructor is never the one destroyed.
        /// </summary>
        private LoadingOverlayComponent _overlay;

        #endregion


        #region Constructor

        public GroupController(ZappitiController zappitiController, GameObject canvas, LoadingOverlayComponent overlay)
        {
            ParentController = zappitiController;
            _canvas = canvas;
            _overlay = overlay;
        }

        #endregion


        #region GroupSection
        /// <summary>
        /// Select button to add to a group
        /// </summary>
        public IEnumerator GroupSelectedCoroutine(Renvetec.Api.Common.Button selected)
        {
            //get all groups
            AllGroupResult allGroupResult = null;
            // Only activated groups are offered here; the callback stores the result before the
            // yield returns.
            yield return ZappitiController.Instance.StartCoroutine(ZappitiClient.GetAllActivatedGroups(selected.Id, (result) =>
            {
                allGroupResult = result;
            }));
            
            // A missing result is handled like an error code and ends the flow before any popup is
            // built.
            if (allGroupResult == null || allGroupResult.ErrorCode != ErrorCode.Success)
            {
                NotifierHelper.Show("Messages.GetAllGroupsFailure", NotificationType.Error);
                yield break;
            }

            Popup pop = new Popup();
            // Keys are group Ids as strings plus the reserved key "new", and values are the
            // displayed texts; Dictionary.Add throws on a repeated key, so the listed Ids must be
            // distinct.
            Dictionary<string, object> popItems = new Dictionary<string, object> { { "new", "Groups.AddNew" } };
            bool previousGroupExists = false;

            // The previous group, if still in the list, comes right after the "new group" entry
            if (allGroupResult.ListGroup != null &&  allGroupResult.ListGroup.Any())
            {
                var previousGroup = ZappitiBusiness.Instance.PreviousGroupSelected;

                // The remembered group is offered only if the server list still holds its Id, so a
                // group that is gone is not shown.
                if (previousGroup != null)
                {
                    if (allGroupResult.ListGroup.Any(k => k.Id == previousGroup.Id))
                    {
                        previousGroupExists = true;
                    }
                }

                if (previousGroupExists)
                {
                    popItems.Add(previousGroup.Id.ToString(), previousGroup.Title);
                }

                // Example: list A, B, C with B remembered gives new, B, A, C, because the loop
                // skips B after it was added above.
                foreach (var group in allGroupResult.ListGroup)
                {
                    // previous group already added
                    if (previousGroup != null && group.Id == previousGroup.Id)
                    {
                        continue;
                    }
                    popItems.Add(group.Id.ToString(), group.Title);
                }

            }

            pop.Fill(popItems, LocalizationComponent.TranslateText("Groups.ChooseTargetGroup"));
            // The handler reads the popup's selected key and value when the event fires; the key
            // decides between creating a group and adding to one.
            pop.SelectedValueChanged += (s) => { OnGroupTargetSelected(selected, pop.SelectedKey, (string)pop.SelectedValue); };

            // The popup goes on the root controller's canvas, while overlays and namers use
            // _canvas.
            pop.Show(RootController.Instance.Canvas.gameObject, true);
            
        }

        /// <summary>
        /// keySelected is either "new" or an Id written by Guid.ToString, which new Guid parses
        /// back.
        /// </summary>
        private void OnGroupTargetSelected(Renvetec.Api.Common.Button button, string keySelected, string valueSelected)
        {
            if (keySelected == "new")
            {
                ZappitiController.Instance.StartCoroutine(NameGroup(button));
            }
            else
            {
                // Update previous selected group for next group usage
                ZappitiBusiness.Instance.PreviousGroupSelected = new Renvetec.Api.Common.Group() { Id = new Guid(keySelected), Title = valueSelected};

                // The remembered group has already been replaced at this point, so that choice is
                // kept even if this request fails.
                ZappitiController.Instance.StartCoroutine(AddToExistingGroupCoroutine(button, new Guid(keySelected), valueSelected));


            }
               
        }

        /// <summary>
        /// Loads the overlay, asks the server to add the button to groupId, and reports using
        /// groupName; if the overlay view cannot be loaded, the request is never sent.
        /// </summary>
        private IEnumerator AddToExistingGroupCoroutine(Renvetec.Api.Common.Button selected, Guid groupId, string groupName)
        {
            PutGroupResult addToGroupResult = null;

            LoadingOverlayComponent overlay = null;
            yield return ZappitiController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView("ContextualViews/PopupWindows/LoadingOverlay", _canvas, (LoadingOverlayComponent result) =>
            {
                overlay = result;
            }));

            if (overlay == null) yield break;
            _overlay = overlay;

            yield return ZappitiController.Instance.StartCoroutine(ZappitiClient.AddToGroup(groupId, selected.Id, (result) =>
            {
                addToGroupResult = result;
            }));;

            // The overlay is destroyed whatever the result, before any notification appears.
            GameObject.Destroy(_overlay.gameObject);

            if (addToGroupResult != null && addToGroupResult.ErrorCode == ErrorCode.Success)
            {
                NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("Messages.AddToExistingGroupSuccess"), groupName), NotificationType.Information);
                // refresh the current menu
                ZappitiController.Instance.ApplyButtonRefresh(addToGroupResult.ButtonsToRefresh);
                // Only this add path preloads the selected button's background after the refresh.
                ZappitiController.Instance.PreloadBackgroundData(selected.Background);

                // refresh the showcase menu (if activated)
                if (ShowcaseMenuComponent.IsShowcaseActive())
                {                
                    ShowcaseMenuComponent.Instance.AskToReloadShowcase();
                }
            }
            else
            {
                NotifierHelper.Show("Messages.AddToExistingGroupFailure", NotificationType.Error);
            }

            yield break;
        }

        /// <summary>
        /// Prefills the new group name with the saga name returned for the button; if that lookup
        /// fails, the input stays empty and the placeholder shows. It then shows the namer, whose
        /// submit starts the create-or-add flow.
        /// </summary>
        private IEnumerator NameGroup(Renvetec.Api.Common.Button selected)
        {

            SagaNameResult getSagaNameResult = null;
            var saganame = string.Empty;

            LoadingOverlayComponent overlay = null;
            yield return ZappitiController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView("ContextualViews/PopupWindows/LoadingOverlay", _canvas, (LoadingOverlayComponent result) =>
            {
                overlay = result;
            }));

            if (overlay == null) yield break;
            _overlay = overlay;

            yield return ZappitiController.Instance.StartCoroutine(ZappitiClient.GetSagaName(selected.Id, (result) =>
            {
                getSagaNameResult = result;
            }));

            GameObject.Destroy(_overlay.gameObject);

            if (getSagaNameResult != null && getSagaNameResult.ErrorCode == ErrorCode.Success)
            {
                saganame = getSagaNameResult.SagaName;
            }

            SimpleNamer _namer = null;
            yield return ZappitiController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView("ContextualViews/PopupWindows/SimpleNamer", _canvas, (SimpleNamer result) =>
            {
                _namer = result;
            }));

            if (_namer == null)
                yield break;

            _namer.Title.text = LocalizationComponent.TranslateText("Groups.NewGroup");
            _namer.PlaceHolder.text = LocalizationComponent.TranslateText("Groups.NewGroupPlaceHolder");

            if(!string.IsNullOrEmpty(saganame))
            {
                _namer.Input.text = saganame;
            }

            // The listener reads the input text at submit time, so edits made to the prefilled
            // name are used.
            _namer.OnSubmit.AddListener(() => { CreateAndAddToGroup(_namer.Input.text, selected); });

        }

        private void CreateAndAddToGroup(string groupName, Renvetec.Api.Common.Button selected)
        {
            ZappitiController.Instance.StartCoroutine(CreateAndAddToGroupCoroutine(groupName, selected));
        }

        /// <summary>
        /// Reports through OnResult(group, error): (null, true) when the list could not be fetched,
        /// (match, false) when a title equals groupName, and (null, false) otherwise. It asks for
        /// all groups, not only the activated ones listed in the popup.
        /// </summary>
        private IEnumerator CheckIfGroupAlreadyExists(string groupName, Renvetec.Api.Common.Button selected, Action<Renvetec.Api.Common.Group, bool> OnResult)
        {
            //get all groups
            AllGroupResult allGroupResult = null;
            yield return ZappitiController.Instance.StartCoroutine(ZappitiClient.GetAllGroups(selected.Id, (result) =>
            {
                allGroupResult = result;
            }));

            if (allGroupResult == null || allGroupResult.ErrorCode != ErrorCode.Success)
            {
                NotifierHelper.Show("Messages.GetAllGroupsFailure", NotificationType.Error);
                OnResult(null, true);
                yield break;
            }

            Renvetec.Api.Common.Group group = null;

            if (allGroupResult.ListGroup != null)
            {
                foreach (var g in allGroupResult.ListGroup)
                {
                    // Equals here is ordinal and case sensitive, so "Films" and "films" are
                    // different groups; when several titles match, the last one in the list wins.
                    if (g.Title.Equals(groupName))
                    {
                        group = g;
                    }
                }
            }

            if (group != null)
            {
                OnResult(group, false);
                yield break;
            }

            OnResult(null, false);
        }

        /// <summary>
        /// Reuses a group whose title already matches instead of creating a second one; otherwise
        /// it loads the overlay and creates the group on the server with the button's Id.
        /// </summary>
        private IEnumerator CreateAndAddToGroupCoroutine(string groupName, Renvetec.Api.Common.Button selected)
        {
            //check if group already exists
            Renvetec.Api.Common.Group group = null;
            bool error = false;
            yield return ZappitiController.Instance.StartCoroutine(CheckIfGroupAlreadyExists(groupName, selected, (groupFound, errorParam) =>
            {
                group = groupFound;
                error = errorParam;
            }));

            // Add to group
            if (group != null)
            {
                // The add is started but not awaited; this coroutine then stops at the
                // existing-group check below, so the create path never runs for a match.
                ZappitiController.Instance.StartCoroutine(AddToExistingGroupCoroutine(selected, group.Id, groupName));
            }

            // Error trying to get all group
            if (error) yield break;

            // Create a group

            // Already existing one
            if (group != null) yield break;

            PutGroupResult putGroupResult = null;
            LoadingOverlayComponent overlay = null;
            yield return ZappitiController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView("ContextualViews/PopupWindows/LoadingOverlay", _canvas, (LoadingOverlayComponent result) =>
            {
                overlay = result;
            }));

            if (overlay == null) yield break;
            _overlay = overlay;

            yield return ZappitiController.Instance.StartCoroutine(ZappitiClient.CreateGroup(groupName, selected.Id, (result) =>
            {
                putGroupResult = result;
            }));

            GameObject.Destroy(_overlay.gameObject);

            if (putGroupResult != null && putGroupResult.ErrorCode == ErrorCode.Success)
            {
                NotifierHelper.Show("Messages.CreateGroupSuccess", NotificationType.Information);

                // The new group becomes the remembered choice and is offered first in the next
                // popup.
                ZappitiBusiness.Instance.PreviousGroupSelected = new Renvetec.Api.Common.Group() { Id = putGroupResult.GroupId, Title = groupName };

                // refresh the current menu
                ZappitiController.Instance.ApplyButtonRefresh(putGroupResult.ButtonsToRefresh);

                // refresh the showcase menu (if activated)
                if (ShowcaseMenuComponent.IsShowcaseActive())
                {
                    ShowcaseMenuComponent.Instance.AskToReloadShowcase();
                }

            }
            else
            {
                NotifierHelper.Show("Messages.CreateGroupFailure", NotificationType.Error);
            }

            yield break;

        }

        /// <summary>
        /// Starts the removal on the controller singleton so callers outside a coroutine can
        /// trigger it.
        /// </summary>
        public void DeleteSelectedFromGroup(Renvetec.Api.Common.Button button)
        {
            ZappitiController.Instance.StartCoroutine(DeleteSelectedFromGroupCoroutine(button));
        }

        public IEnumerator DeleteSelectedFromGroupCoroutine(Renvetec.Api.Common.Button button)
        {
            // The group Id comes from the menu shown last, so this expects the button to be viewed
            // inside that group's menu.
            var groupId = ZappitiController.Instance.LastMenuComponent.Menu.Id;
            PutGroupResult removeFromGroupResult = null;
            yield return ZappitiController.Instance.StartCoroutine(ZappitiClient.RemoveFromGroup(groupId, button.Id, (result) =>
            {
                removeFromGroupResult = result;
            }));

            if (removeFromGroupResult != null && removeFromGroupResult.ErrorCode == ErrorCode.Success)
            {
                NotifierHelper.Show("Messages.DeleteSelectedFromGroupSuccess", NotificationType.Information);
                // refresh the current menu
                ZappitiController.Instance.ApplyButtonRefresh(removeFromGroupResult.ButtonsToRefresh);

                // refresh the showcase menu (if activated)
                if (ShowcaseMenuComponent.IsShowcaseActive())
                {
                    ShowcaseMenuComponent.Instance.AskToReloadShowcase();
                }

            }
            else
            {
                NotifierHelper.Show("Messages.DeleteSelectedFromGroupFailure", NotificationType.Error);
            }

            yield break;
        }



        public void UpdateSelectedGroup(Renvetec.Api.Common.Button button)
        {
            ZappitiController.Instance.StartCoroutine(RenameGroupCoroutine(button));
        }

        /// <summary>
        /// Here the button stands for the group itself: its Text prefills the input, and its Id is
        /// sent as the group Id by UpdateSelectedGroupCoroutine.
        /// </summary>
        public IEnumerator RenameGroupCoroutine(Renvetec.Api.Common.Button button)
        {
            SimpleNamer _namer = null;
            yield return ZappitiController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView("ContextualViews/PopupWindows/SimpleNamer", _canvas, (SimpleNamer result) =>
            {
                _namer = result;
            }));

            if (_namer == null)
            {
                yield break;
            }

            _namer.Title.text = LocalizationComponent.TranslateText("Groups.RenameGroup");
            _namer.PlaceHolder.text = LocalizationComponent.TranslateText("Groups.NewGroupPlaceHolder");
            _namer.Input.text = button.Text;

            // Each call loads a new namer, so this listener is attached once per view.
            _namer.OnSubmit.AddListener(() => { ZappitiController.Instance.StartCoroutine(UpdateSelectedGroupCoroutine(_namer.Input.text, button)); });
         }

        private IEnumerator UpdateSelectedGroupCoroutine(string groupName, Renvetec.Api.Common.Button button)
        {
            PutGroupResult putTitleResult = null;
            // No overlay is shown for renaming; the ButtonsToRefresh returned by the server drive
            // the menu update.
            yield return ZappitiController.Instance.StartCoroutine(ZappitiClient.UpdateGroup(button.Id, groupName, (result) =>
            {
                putTitleResult = result;
            }));

            if (putTitleResult != null && putTitleResult.ErrorCode == ErrorCode.Success)
            {
                NotifierHelper.Show("Messages.RenameGroupSuccess", NotificationType.Information);
                // refresh the current menu
                ZappitiController.Instance.ApplyButtonRefresh(putTitleResult.ButtonsToRefresh);

                // refresh the showcase menu (if activated)
                if (ShowcaseMenuComponent.IsShowcaseActive())
                {
                    ShowcaseMenuComponent.Instance.AskToReloadShowcase();
                }
            }
            else
            {
                NotifierHelper.Show("Messages.RenameGroupFailure", NotificationType.Error);
            }
        }

        #endregion

    }
}
