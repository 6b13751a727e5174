/*
 * Handles the item actions of the media controller. It deletes entries from the server and, after
 * confirmation, from disk; it changes seen state, parental permission and animated-background
 * flags; and it switches between login and offline modes. It also opens several popups and
 * screens. Most public entry points only start a coroutine. That coroutine awaits a client call or
 * a popup through a result callback that fills a local variable. On success, the server's list of
 * affected buttons goes to ApplyButtonRefresh, and an active showcase is asked to reload.
 * `_isLoadingView` is shared state that keeps view-opening coroutines from overlapping.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Demo;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.PutInCache;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.RestrictMode;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Models.Popups;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Controllers.Applications
{
    public partial class ZappitiController : AbstractApplicationController
    {
        /// <summary>
        /// Maps the button type to a server delete kind and waits for the client's delete call.
        /// VideoFolder is deleted as a folder, and the listed media types as media. Any other type
        /// ends the coroutine with no request. A null button does nothing. Nothing is refreshed
        /// unless the result is non-null with Success. Failures are silent here, so callers that
        /// need feedback must report it themselves.
        /// </summary>
        public System.Collections.IEnumerator DeleteSelectedFromRenvetecCoroutine(Button button)
        {
            if (button != null)
            {
                DeleteType deleteType;

                switch (button.Type)
                {
                    case ButtonType.Unknown:
                    case ButtonType.Movie:
                    case ButtonType.Episode:
                    case ButtonType.TvSeason:
                    case ButtonType.TvShow:
                    case ButtonType.Music:
                    case ButtonType.Photo:
                    case ButtonType.MovieGroup:
                        deleteType = DeleteType.Media;
                        break;
                    case ButtonType.VideoFolder:
                        deleteType = DeleteType.Folder;
                        break;
                    default:
                        yield break;
                }

                DeleteItemResult result = null;

                // The lambda only captures the result, and it is read after the yield. The yield
                // return makes this coroutine resume only once the client coroutine has finished.
                yield return StartCoroutine(ZappitiClient.Delete(button.Id, deleteType, (DeleteItemResult deleteResult) =>
                {
                    result = deleteResult;
                }));

                if ((result != null) && (result.ErrorCode == ErrorCode.Success))
                {

                    // The server lists which buttons in which menus changed, so only those menus
                    // are touched instead of reloading everything.
                    ApplyButtonRefresh(result.ButtonsToRefresh);

                    if (ShowcaseMenuComponent.IsShowcaseActive())
                    {
                        ShowcaseMenuComponent.Instance.AskToReloadShowcase();
                    }
                }
            }
        }

        /// <summary>
        /// Ignored while another view is being loaded, so a group selection cannot start on top of
        /// a view that is still being built.
        /// </summary>
        public void GroupSelected(Button selected)
        {
            if (_isLoadingView)
            {
                return;
            }
            StartCoroutine(this.GroupController.GroupSelectedCoroutine(selected));
        }

        /// <summary>
        /// Movies, episodes and photos first go through a popup that offers to delete only the
        /// library entry or the file as well. Every other type is sent straight to the server
        /// delete, which may still drop it silently if its type is not handled there.
        /// </summary>
        public void DeleteSelected(Button selected)
        {
            switch (selected.Type)
            {
                case ButtonType.Movie:
                case ButtonType.Episode:
                case ButtonType.Photo:
                    AskIfDeleteFile(selected);
                    break;
                default:
                    StartCoroutine(DeleteSelectedFromRenvetecCoroutine(selected));
                    break;
            }
        }

        public void DeleteFromNextModule(Button selected)
        {
            StartCoroutine(DeleteFromNextModuleCoroutine(selected.Id));
        }

        /// <summary>
        /// Removes the item from the "next" module on the server. A null result and a non-Success
        /// code are both logged, with "NULL" standing in for the missing code, and nothing is
        /// reloaded in either case.
        /// </summary>
        private IEnumerator DeleteFromNextModuleCoroutine(Guid targetId)
        {
            DeleteItemFromNextModuleResult result = null;
            yield return StartCoroutine(ZappitiClient.DeleteItemFromNextModule(targetId, (DeleteItemFromNextModuleResult deleteResult) =>
            {
                result = deleteResult;
            }));
            if (result == null || result.ErrorCode != ErrorCode.Success)
            {
                string resultCode = "NULL";
                if (result != null)
                {
                    resultCode = result.ErrorCode.ToString();
                }
                Debug.LogError($"Something went wrong while delete video from next {targetId}({resultCode})");
                yield break;
            }

            // The showcase is only flagged here rather than reloaded. The menu reload that follows
            // is what makes the change visible.
            if (ZappitiBusiness.Instance.Settings.MainMenuVariation == MainMenuVariation.Showcase.ToString())
            {
                ShowcaseMenuComponent.Instance.NeedToRefreshShowcase = true;
            }
            yield return StartCoroutine(ReloadCurrentMenu());
        }

        private void AskIfDeleteFile(Button selected)
        {
            StartCoroutine(AskIfDeleteFileCoroutine(selected));
        }

        /// <summary>
        /// First popup of the delete flow. It loads the question popup asynchronously and gives up
        /// silently if the prefab could not be instantiated.
        /// </summary>
        private IEnumerator AskIfDeleteFileCoroutine(Button selected)
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup",
                Canvas, (SimpleFlexibleQuestionPopupComponent result) =>
                {
                    confirmPop = result;
                })
                );
            if (confirmPop == null)
            {
                yield break;
            }

            // The first answer is preselected and deletes only the library entry. The second
            // answer opens a second confirmation before touching the file. Answer and title values
            // are localization keys, not display text.
            confirmPop.Init(
                            new SimpleFlexibleAnswerModel[]
                            {
                            new SimpleFlexibleAnswerModel()
                            {
                                DefaultSelected = true,
                                OnSelected = () =>
                                            {
                                                StartCoroutine(DeleteSelectedFromRenvetecCoroutine(selected));
                                            },
                                AnswerValue = "DeleteMedia.JustMedia"
                            },
                            new SimpleFlexibleAnswerModel()
                            {
                                OnSelected = () =>
                                            {
                                                AskDeleteConfimation(selected);
                                            },
                                AnswerValue = "DeleteMedia.MediaAndFile"
                            }
                            },
                            "DeleteMedia.DeleteItemOnlyOrBoth",
                            "DeleteMedia.DeleteItemOnlyOrBothDisclaimer",
                            confirmPop.DestroyThis);
        }

        private void AskDeleteConfimation(Button selected)
        {
            StartCoroutine(AskDeleteConfimationCoroutine(selected));
        }

        /// <summary>
        /// Second confirmation before deleting from disk. Cancel is preselected so that a quick
        /// confirm press does not remove files, and Cancel has no handler, so choosing it only
        /// closes the popup.
        /// </summary>
        private IEnumerator AskDeleteConfimationCoroutine(Button selected)
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup",
                Canvas, (SimpleFlexibleQuestionPopupComponent result) =>
                {
                    confirmPop = result;
                })
                );
            if (confirmPop == null)
            {
                yield break;
            }

            confirmPop.Init(
                            new SimpleFlexibleAnswerModel[]
                            {
                            new SimpleFlexibleAnswerModel()
                            {
                                OnSelected = () =>
                                            {
                                                StartCoroutine(DeleteFileThenElementFromRenvetec(selected));
                                            },
                                AnswerValue = "DeleteMedia.ImSureToDelete"
                            },
                            new SimpleFlexibleAnswerModel()
                            {
                                DefaultSelected = true,
                                AnswerValue = "Button.Cancel"
                            }
                            },
                            "Popup.AreYouSure",
                            "DeleteMedia.DeleteConfirmDisclaimer",
                            confirmPop.DestroyThis);
        }

        /// <summary>
        /// Deletes the file or folder on disk first, and removes the server entry only if that
        /// succeeded, so a failed disk delete leaves the library entry in place. A loading overlay
        /// covers the operation and is destroyed on every path after it has been created.
        /// </summary>
        private IEnumerator DeleteFileThenElementFromRenvetec(Button selected)
        {
            LoadingOverlayComponent overlay = null;

            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<LoadingOverlayComponent>("ContextualViews/PopupWindows/LoadingOverlay",
              Canvas, (LoadingOverlayComponent result) =>
              {
                  overlay = result;
              }));
            if (overlay == null)
            {
                yield break;
            }
            // Kept in the `_overlay` field. The local is still null-checked first so that a failed
            // instantiation exits before anything else runs.
            _overlay = overlay;

            var mediaResult = default(MediaResult);

            yield return StartCoroutine(ZappitiClient.GetMedia(selected.Id,
                (MediaResult result) =>
                {
                    mediaResult = result;
                }));

            // Without media info there is no path to delete, so the flow stops with an
            // informational notice instead of an error.
            if (mediaResult == null || mediaResult.ErrorCode != ErrorCode.Success)
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.UnableToGetMediaInfo"), NotificationType.Information);
                Destroy(_overlay.gameObject);
                yield break;
            }

            bool isDeleteOkay = false;
            bool isReachable = false;
            // Captured outside the using block because the MountResult is disposed before the
            // error message is built.
            MountErrorCode mountError;
            using (MountResult mountResult = new MountResult())
            {
                // Resolves the stored media path into a locally usable path, mounting it if
                // needed. The callback copies the values into the result owned by this block.
                yield return StartCoroutine(_pathHelper.GetContextualMediaPathCoroutine(mediaResult.MediaInfo.Path, true,
                  (MountResult cmp) =>
                  {
                      mountResult.CopyFrom(cmp);
                  }));

                mountError = mountResult.MountErrorCode;
                if (mountResult.MountErrorCode == MountErrorCode.Mounted)
                {
                    var contextualMediaPath = mountResult.MountedPath;
                    // The disk operations run on a worker thread so large recursive deletes do not
                    // block the main loop. The two flags are captured locals that the main thread
                    // reads only after WaitThreadOver finishes.
                    var threadedMethod = new ThreadedMethod(() =>
                    {
                        try
                        {
                            // An empty mounted path leaves both flags false. With a Mounted code,
                            // that ends in the "missing media" message below.
                            if (string.IsNullOrEmpty(contextualMediaPath))
                            {
                                return;
                            }

                            //File
                            if (File.Exists(contextualMediaPath))
                            {
                                isReachable = true;
                                File.Delete(contextualMediaPath);
                                isDeleteOkay = true;
                            }
                            //Folder
                            else if (Directory.Exists(contextualMediaPath))
                            {
                                isReachable = true;
                                // Recursive delete, so a folder entry removes everything under it.
                                Directory.Delete(contextualMediaPath, true);
                                isDeleteOkay = true;
                            }
                        }
                        catch (Exception error)
                        {
                            Debug.LogError(error);
                            // isReachable can already be true here. In that case an exception
                            // during the delete yields the generic failure message without the
                            // "missing media" line.
                            isDeleteOkay = false;
                        }
                    });
                    yield return StartCoroutine(threadedMethod.WaitThreadOver());
                }
            }
            Destroy(_overlay.gameObject);
            
            if (isDeleteOkay)
            {
                // The server entry is removed only after the disk delete. The success notice is
                // shown after that call returns, whatever its result was.
                yield return StartCoroutine(DeleteSelectedFromRenvetecCoroutine(selected));
                NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.DeleteElementSuccess"), NotificationType.Information);
                yield break;
            }
            else
            {
                var notificationErrorMsg = LocalizationComponent.TranslateText("Messages.DeleteElementFailure");
                // The extra detail is chosen by cause. A mount failure appends the translated name
                // of its code, built as "MountErrorCode." plus the enum name. A mounted path that
                // was neither a file nor a folder appends the missing-media text with the path in
                // UI form. An exception on an existing path appends nothing.
                if (mountError != MountErrorCode.Mounted)
                {
                    notificationErrorMsg += Environment.NewLine + LocalizationComponent.TranslateText("MountErrorCode." + mountError);
                }
                else
                if (!isReachable)
                {
                    var mediaPathUi = AbstractPathHelper.GetUiPath(mediaResult.MediaInfo.Path);
                    notificationErrorMsg += Environment.NewLine + LocalizationComponent.TranslateText("Messages.ErrorMissingMedia", mediaPathUi);
                }
                NotifierHelper.Show(notificationErrorMsg, NotificationType.Error);
                yield break;
            }
        }

        /// <summary>
        /// Does nothing in read-only mode. For an episode being marked Seen or Ongoing, it checks
        /// whether an earlier sibling in the current menu is still unseen. The setting and, if
        /// needed, the user then decide whether earlier episodes are marked too.
        /// </summary>
        public IEnumerator ChangeSeenStateCoroutine(Button button, SeenState state)
        {
            if (ZappitiBusiness.Instance.CurrentBehaviour == RenvetecBehaviourModeEnum.ReadOnly)
                yield break;

            bool previousEpisodeNotSeen = false;
            bool updatePreviousEpisode = false;
            if (button.Type == ButtonType.Episode)
            {
                if (state == SeenState.Seen || state == SeenState.Ongoing)
                {
                    if (ZappitiBusiness.Instance.Settings.MarkPreviousEpisodes !=
                        UpdatePreviousEpisodeEnum.Never.ToString())
                    {
                        // Siblings are scanned in menu order up to the target. For example, with
                        // E1 Seen, E2 Ongoing and target E3, the loop stops at E2, so
                        // previousEpisodeNotSeen becomes true. If the target is first in the list,
                        // nothing is checked and the flag stays false.
                        var brothers = LastMenuComponent.Menu.Buttons;
                        if (brothers != null)
                        {
                            foreach (var brother in brothers)
                            {
                                if (brother.Id == button.Id)
                                    break;

                                if (brother.SeenState != SeenState.Seen)
                                {
                                    previousEpisodeNotSeen = true;
                                    break;
                                }
                            }
                        }
                        if (previousEpisodeNotSeen)
                        {
                            // The Never case was excluded above, so any remaining value other than
                            // Always asks the user.
                            if (ZappitiBusiness.Instance.Settings.MarkPreviousEpisodes ==
                                UpdatePreviousEpisodeEnum.Always.ToString())
                            {
                                updatePreviousEpisode = true;
                            }
                            else
                            {
                                // The popup coroutine is awaited so that the flag is set before
                                // the request is sent. If the popup closes without an answer, the
                                // flag keeps its initial false.
                                yield return
                                    StartCoroutine(
                                        AskUpdatePreviousEpisode((bool update) => { updatePreviousEpisode = update; }));
                            }
                        }
                    }
                }
            }
            // Started but not awaited, so this coroutine ends before the server answers. The UI
            // update happens in the callback.
            StartCoroutine(ZappitiClient.ChangeState(button.Id, state, updatePreviousEpisode,
                ((SetSeenStateResult result) => { RefreshNewSeenState(state, result); })));
        }

        /// <summary>
        /// Ignores null and failed results. On success, it updates the open synopsis, if any, with
        /// the new state, then applies the server's button changes and reloads an active showcase.
        /// </summary>
        private void RefreshNewSeenState(SeenState state, SetSeenStateResult setSeenStateResult)
        {
            if ((setSeenStateResult != null) && (setSeenStateResult.ErrorCode == ErrorCode.Success))
            {
                var synopsisObj = CurrentSynopsis;
                if (synopsisObj != null)
                {
                    synopsisObj.Media.SeenState = state;
                    synopsisObj.Refresh();
                }

                ApplyButtonRefresh(setSeenStateResult.ButtonsToRefresh);
                if (ShowcaseMenuComponent.IsShowcaseActive())
                {
                    ShowcaseMenuComponent.Instance.AskToReloadShowcase();
                }
            }
        }

        public void ChangeSeenState(Button selected, SeenState state)
        {
            StartCoroutine(ChangeSeenStateCoroutine(selected, state));
        }

        /// <summary>
        /// Asks whether earlier unseen episodes should be marked too and reports the answer through
        /// `result`. The Always and Never answers also persist that choice, so later calls skip the
        /// popup (Always) or the whole check (Never). Returns only after the popup's WaitForClose
        /// coroutine finishes.
        /// </summary>
        public IEnumerator AskUpdatePreviousEpisode(Action<bool> result)
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup",
                Canvas, (SimpleFlexibleQuestionPopupComponent res) =>
                {
                    confirmPop = res;
                }));
            if (confirmPop == null)
            {
                yield break;
            }
            var questions = new List<SimpleFlexibleAnswerModel>();
            questions.Add(new SimpleFlexibleAnswerModel()
            {
                DefaultSelected = true,
                OnSelected = () =>
                {
                    if (result != null)
                    {
                        result(true);
                    }
                },
                AnswerValue = "UpdatePreviousEpisode.Yes"
            });

            questions.Add(new SimpleFlexibleAnswerModel()
            {
                OnSelected = () =>
                {
                    if (result != null)
                    {
                        result(false);
                    }
                },
                AnswerValue = "UpdatePreviousEpisode.No"
            });

            questions.Add(new SimpleFlexibleAnswerModel()
            {
                OnSelected = () =>
                {
                    // The setting is changed in memory right away and then saved. The save result
                    // is ignored, so a failed save leaves the in-memory value in effect for this
                    // session.
                    ZappitiBusiness.Instance.Settings.MarkPreviousEpisodes = UpdatePreviousEpisodeEnum.Always.ToString();
                    StartCoroutine(ZappitiClient.SaveSettings((SettingsResult settingsResult) =>
                    {
                    }));
                    if (result != null)
                    {
                        result(true);
                    }
                },
                AnswerValue = "UpdatePreviousEpisode.Always"
            });

            questions.Add(new SimpleFlexibleAnswerModel()
            {
                OnSelected = () =>
                {
                    ZappitiBusiness.Instance.Settings.MarkPreviousEpisodes = UpdatePreviousEpisodeEnum.Never.ToString();
                    StartCoroutine(ZappitiClient.SaveSettings((SettingsResult settingsResult) =>
                    {
                    }));
                    if (result != null)
                    {
                        result(false);
                    }
                },
                AnswerValue = "UpdatePreviousEpisode.Never"
            });

            confirmPop.Init(
                questions.ToArray(),
                "UpdatePreviousEpisode.Title",
                "UpdatePreviousEpisode.Body",
                confirmPop.DestroyThis);
            yield return StartCoroutine(confirmPop.WaitForClose());
        }

        /// <summary>
        /// Starts the parental-permission update for the button's item.
        /// </summary>
        public void UpdateAllowForChildrenValue(Button button, bool isAllowed)
        {
            StartCoroutine(UpdateAllowForChildrenValueCoroutine(button, isAllowed));
        }

        /// <summary>
        /// If no parental code exists yet, the user is first taken through registration. The
        /// configuration is checked again afterwards because the user may have abandoned it, and
        /// then nothing is sent.
        /// </summary>
        private IEnumerator UpdateAllowForChildrenValueCoroutine(Button button, bool isAllowed)
        {
            if (!ZappitiBusiness.Instance.IsParentalControlConfigured)
            {
                yield return StartCoroutine(RegisterParentalCodeCoroutine());
            }

            if (!ZappitiBusiness.Instance.IsParentalControlConfigured)
            {
                yield break;
            }

            SetAllowedForChildrenResult result = null;
            yield return StartCoroutine(ZappitiClient.UpdateAllowForChildrenValue(button.Id,
                isAllowed, (SetAllowedForChildrenResult res) =>
                {
                    result = res;
                }));

            if ((result != null) && (result.ErrorCode == ErrorCode.Success))
            {
                var synopsisObj = CurrentSynopsis;
                if (synopsisObj != null)
                {
                    synopsisObj.Media.AllowedForChildren = isAllowed;
                    synopsisObj.Refresh();
                }
                // The keys are passed to the notifier as they are, without calling TranslateText.
                NotifierHelper.Show(isAllowed ? "ParentalControl.ElementHasBeenAllowed" : "ParentalControl.ElementHasBeenRestricted", NotificationType.Information);

                ApplyButtonRefresh(result.ButtonsToRefresh);
                if (ShowcaseMenuComponent.IsShowcaseActive())
                {
                    ShowcaseMenuComponent.Instance.AskToReloadShowcase();
                }

                yield break;
            }
            NotifierHelper.Show("ParentalControl.FailedToUpdateAllowState", NotificationType.Error);
        }

        /// <summary>
        /// Starts the animated-background update for the button's item.
        /// </summary>
        public void UpdateIsAnimatedBackgroundEnabledValue(Button button, bool isEnabled)
        {
            StartCoroutine(UpdateIsAnimatedBackgroundEnabledValueCoroutine(button, isEnabled));
        }

        /// <summary>
        /// On success only the synopsis background is redrawn. A failure or null result produces no
        /// notice.
        /// </summary>
        private IEnumerator UpdateIsAnimatedBackgroundEnabledValueCoroutine(Button button, bool isEnabled)
        {
            SetIsAnimatedBackgroundEnabledResult result = null;
            yield return StartCoroutine(ZappitiClient.UpdateIsAnimatedBackgroundEnabledValue(button.Id,
                isEnabled, (SetIsAnimatedBackgroundEnabledResult res) =>
                {
                    result = res;
                }));

            if (result != null && result.ErrorCode == ErrorCode.Success)
            {
                var synopsisObj = CurrentSynopsis;
                if (synopsisObj != null)
                {
                    synopsisObj.Button.IsAnimatedBackgroundEnabled = isEnabled;
                    synopsisObj.RefreshBackground();
                }
                yield break;
            }
        }

        /// <summary>
        /// Clears offline mode and forces server selection, saves the configuration, then rebuilds
        /// the media center controller so that startup goes to login. The LoadingItem scope spans
        /// the whole switch.
        /// </summary>
        public void GoToLogin()
        {
            using (new LoadingItem())
            {
                ZappitiBusiness.Instance.Configuration.IsOffline = false;
                ZappitiBusiness.Instance.Configuration.ForceSelectServer = true;
                ZappitiBusiness.Instance.SaveConfiguration();
                RootController.Instance.InstanciateRenvetecMediaCenterController();
            }
        }

        /// <summary>
        /// The mirror of GoToLogin. It sets offline mode, turns off forced server selection, saves,
        /// and rebuilds the controller.
        /// </summary>
        public void GoToOffline()
        {
            using (new LoadingItem())
            {
                ZappitiBusiness.Instance.Configuration.IsOffline = true;
                ZappitiBusiness.Instance.Configuration.ForceSelectServer = false;
                ZappitiBusiness.Instance.SaveConfiguration();
                RootController.Instance.InstanciateRenvetecMediaCenterController();
            }
        }

        public void ShowGetRenvetecScreen()
        {
            StartCoroutine(ShowGetRenvetecScreenCoroutine());
        }

        /// <summary>
        /// Uses `_isLoadingView` as a reentrancy guard, so repeated presses while the screen is
        /// loading are ignored. The flag is cleared once instantiation returns.
        /// </summary>
        private IEnumerator ShowGetRenvetecScreenCoroutine()
        {
            if (_isLoadingView)
                yield break;

            _isLoadingView = true;

            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<GetRenvetecComponent>("ContextualViews/Demo/GetRenvetec",
                CanvasScaler, (GetRenvetecComponent result) =>
            {
            }));
            _isLoadingView = false;

        }

        public void ShowRestrictMode()
        {
            StartCoroutine(ShowRestrictModeCoroutine());
        }

        /// <summary>
        /// Same guard as above. The flag is reset on both the failure path and the success path, so
        /// a missing prefab does not leave views blocked.
        /// </summary>
        private IEnumerator ShowRestrictModeCoroutine()
        {
            if (_isLoadingView)
                yield break;

            _isLoadingView = true;

            RestrictModeComponent modeComponent = null;

            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<RestrictModeComponent>("ContextualViews/RestrictMode/RestrictMode",
                Canvas, (RestrictModeComponent result) =>
                {
                    modeComponent = result;
                }));
            if (modeComponent == null)
            {
                _isLoadingView = false;
                yield break;
            }
            _isLoadingView = false;
        }

        public void ShowSortPopup()
        {
            SortComponent.Popup.Show(RootController.Instance.Canvas.gameObject, true);
        }

        /// <summary>
        /// Refuses to clear the cache while any client task or any task of the current state is
        /// pending. For example, one queued client task plus zero state tasks gives 1, so the user
        /// gets a notice instead.
        /// </summary>
        public void ClearCache()
        {
            if (ClientTasksController.Instance.Count + CurrentState.TaskCount > 0)
            {
                Helpers.NotifierHelper.Show(Components.LocalizationComponent.TranslateText("Messages.AnotherTaskPending"), Business.NotificationType.Information);
                return;
            }
            StartCoroutine(DeleteCacheCoroutine());
        }

        public void ShowOfflineDialog()
        {
            StartCoroutine(ShowConfirmPopCoroutine());
        }

        /// <summary>
        /// Confirmation before going offline. Choosing Yes runs PutEverythingInCache, and the text
        /// is translated before Refresh shows it.
        /// </summary>
        private IEnumerator ShowConfirmPopCoroutine()
        {
            SimpleConfirmPopup confirmPop = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleConfirmPopup>("ContextualViews/PopupWindows/SimpleConfirmBox",
                Canvas, (SimpleConfirmPopup confirmPopup) =>
                {
                    confirmPop = confirmPopup;
                })
                );
            if (confirmPop == null)
            {
                yield break;
            }
            confirmPop.Title.text = Components.LocalizationComponent.TranslateText("OfflineMode.OfflinePopupTitle");
            confirmPop.Disclaimer.text = Components.LocalizationComponent.TranslateText("OfflineMode.OfflineDisclaimer");
            confirmPop.OnYes = PutEverythingInCache;
            confirmPop.Refresh();
        }

        /// <summary>
        /// Applies a server-supplied list of button changes. Each action targets a menu.
        /// Out-of-menu actions go to DeleteButton and in-menu actions go to AddOrRefreshButton, and
        /// each call returns whether the menu needs a full reload. Flags are OR-ed per menu so that
        /// each menu reloads at most once. For example, two actions on menu A returning false and
        /// then true give A = true, so A reloads once. Null or empty input does nothing.
        /// </summary>
        public void ApplyButtonRefresh(ButtonRefresh[] buttonsToRefresh)
        {
            if ((buttonsToRefresh == null) || (!buttonsToRefresh.Any()))
            {
                return;
            }

            var requiresRefreshDictionary = new Dictionary<Guid, bool>();
            foreach (var buttonToRefresh in buttonsToRefresh)
            {
                var button = buttonToRefresh.Button;

                foreach (var action in buttonToRefresh.ActionsToPerform)
                {
                    bool deleteOrNeedsRefresh = false;

                    if (!action.IsInThisMenu)
                    {
                        deleteOrNeedsRefresh = DeleteButton(button, action.TargetMenuId);
                    }
                    else
                    {
                        deleteOrNeedsRefresh = AddOrRefreshButton(button, action.TargetMenuId, action.PositionInMenu);
                    }

                    if (requiresRefreshDictionary.ContainsKey(action.TargetMenuId))
                    {
                        requiresRefreshDictionary[action.TargetMenuId] |= deleteOrNeedsRefresh;
                    }
                    else
                    {
                        requiresRefreshDictionary.Add(action.TargetMenuId, deleteOrNeedsRefresh);
                    }
                }
            }

            foreach (var menuId in requiresRefreshDictionary)
            {
                if (menuId.Value)
                {
                    RefreshMenu(menuId.Key);
                }
            }

            // Run after all reloads so that an emptied current menu is left, and assets of removed
            // buttons can be unloaded.
            LastMenuComponent.GoBackIfEmpty();
            RootController.Instance.UnloadUnusedAssets();
        }

        /// <summary>
        /// Looks up the menu by id and asks it to reload.
        /// </summary>
        private void RefreshMenu(Guid menuId)
        {
            var menu = GetMenu(menuId);
            menu.AskToReloadMenu();
        }

        /// <summary>
        /// Returns true only when the button was added, because an insertion shifts positions and
        /// needs a menu reload. An existing button is updated in place and returns false, as does a
        /// missing menu. Any exception also returns false, so one bad action does not abort the
        /// rest of ApplyButtonRefresh.
        /// </summary>
        private bool AddOrRefreshButton(Button button, Guid targetMenuId, int indexInList)
        {
            try
            {
                var menu = GetMenu(targetMenuId);
                if (menu != null)
                {
                    var buttons = menu.Menu.Buttons;

                    if (buttons.Any(btn => btn.Id == button.Id))
                    {
                        UpdateButton(button, menu, indexInList);
                        return false;
                    }
                    else
                    {
                        AddButton(button, menu, indexInList);
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
    }
}
