/*
 * Builds and manages the collection chooser on the connect screen. Fill authenticates the selected
 * user and rebuilds _collections from the auth reply, or from a single local placeholder when the
 * reply lists none. It then fills the popup, picks a default entry and saves the credentials and
 * chosen key to configuration. The tabs set up in Init route add, rename, delete and cloud import
 * actions to the coroutines here or on the connect component. Rename and delete reach the server
 * only for entries whose Type is Initialized; other entries change only in the local map and
 * popup. _collections and Popup.Items are kept in step by hand, and the rename, delete and add
 * paths need Fill to have run so that _collections is not null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

using Assets.Scripts.Business;
using Assets.Scripts.Business.Results;

using Assets.Scripts.Components;
using Assets.Scripts.Components.CollectionChoice;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.TaskList;
using Assets.Scripts.Components.PutInCache;

using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;

using Assets.Scripts.Helpers;

using Assets.Scripts.Models;
using Assets.Scripts.Models.Popups;

using Assets.Scripts.UI;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Auth
{

    /// <summary>
    /// Component responsible of the collection drop down
    /// </summary>
    public class ConnectCollectionDropDown : ConnectAbstractDropBox
    {

        /// <summary>
        /// Result of the latest auth request made by Fill. It is cleared before each request, so a
        /// callback that never fires leaves it null and Fill stops.
        /// </summary>
        private AuthResult _lastAuth;

        /// <summary>
        /// Collections keyed the way the popup keys them: by CollectionInfo.Collection for entries
        /// from the auth reply, and by the generated Id for entries created locally. Rename and
        /// delete look entries up by that key, and every Fill replaces the whole map.
        /// </summary>
        private Dictionary<string, Collection> _collections;

        /// <summary>
        /// Basic update
        /// </summary>
        void Update()
        {
            // Per-frame work is handed to the base drop box.
            BaseUpdate();
        }

        /// <summary>
        /// Initialize the component
        /// </summary>
        public override void Init()
        {
            // The base setup runs first; the title and the four tabs are then assigned to the
            // Popup it provides.
            base.Init();
            // Popup initialization
            this.Popup.Title = "Connect.Collection";
            // Tab order is choose (the default tab, with an add button), rename, delete and
            // import. Rename and delete receive the chosen entry as a string through
            // OnSelectChoiceAction.
            Popup.MultiActionTabs = new[]
            {
                new MultiActionTab()
                {
                    Header = "Connect.ChooseCollection",
                    Icon = "ContextualViews/icons/96x96/icones-barre-haut-changer-bibliotheque-96x96",
                    IsChoicesVisible = true,
                    IsDefaultTab = true,
                    ActionElements = new[] {
                        new UiElement() {
                            Type = UiElementTypes.Button,
                            Caption = "Connect.AddCollection",
                            Icon = "ContextualViews/icons/24x24/icones-barre-haut-add-24x24",
                            OnClickAction = new Action(() =>
                                {
                                    // This button skips the name dialog. CreateCollectionAutomatic
                                    // picks a "Collection N" name and connects to the new entry at
                                    // once.
                                    this.CreateCollectionAutomatic();
                                })
                        }
                    }
                },
                new MultiActionTab()
                {
                    Header = "Connect.RenameCollection",
                    Icon = "ContextualViews/icons/96x96/icones-barre-haut-rename-96x96",
                    IsChoicesVisible = true,
                    OnSelectChoiceAction = ZappitiController.Instance.AuthSequence.ConnectComponent.ShowRenameCollectionPopup
                },
                new MultiActionTab()
                {
                    Header = "Connect.DeleteCollection",
                    Icon = "ContextualViews/icons/96x96/icones-barre-haut-delete2-96x96",
                    IsChoicesVisible = true,
                    OnSelectChoiceAction = AskDeleteCollection
                },
                new MultiActionTab()
                {
                    Header = "Connect.ImportCollection",
                    Icon = "ContextualViews/icons/96x96/icones-barre-haut-x-a-identifier-96x96",
                    IsChoicesVisible = false,
                    ActionElements = new []
                    {
                        new UiElement()
                        {
                            // IsVisible is a delegate, so it reads SelectedServer when it is
                            // invoked rather than at Init. It hides cloud import for servers whose
                            // runtime type is Local.
                            Type = UiElementTypes.Button,
                            Caption = "Connect.ImportFromCloud",
                            Icon = "ContextualViews/icons/24x24/icones-barre-haut-x-a-identifier-24x24",
                            OnClickAction = ConnectComponent.CollectionDropDown.ImportFromCloud,
                            IsVisible = () => ConnectComponent.SelectedServer.ServerRuntimeType != Renvetec.Api.Common.UdpMessage.ServerRuntimeType.Local
                        }

                    }
                }

            };
        }

        /// <summary>
        /// Handle the ask to delete the collection
        /// </summary>
        /// <param name="collection">Collection to delete</param>
        private void AskDeleteCollection(string collection)
        {
            // The confirmation view is loaded asynchronously, so the work runs as a coroutine.
            StartCoroutine(AskDeleteCollectionCoroutine(collection));
        }

        /// <summary>
        /// Handle the ask to delete the collection
        /// </summary>
        /// <param name="collection">Collection to delete</param>
        private IEnumerator AskDeleteCollectionCoroutine(string collection)
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;

            // The load callback sets confirmPop. If loading fails it stays null and the coroutine
            // ends without asking anything.
            yield return StartCoroutine(
                Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>(
                    "ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup",
                    RootController.Instance.CurrentApplication.Canvas, (result) =>
                    {
                        confirmPop = result;
                    }));

            if (confirmPop == null)
            {
                yield break;
            }

            // Menus are hidden while the question is shown, but the contextual menu is kept.
            confirmPop.GetComponent<ViewComponent>().HideMenus = true;
            confirmPop.GetComponent<ViewComponent>().HideContextualMenuOnHideMenu = false;

            // Two answers are offered. The confirm answer hands the key to the connect component's
            // DeleteCollection. Cancel is selected by default and destroys the popup when chosen,
            // so deleting requires moving off the default.
            List<SimpleFlexibleAnswerModel> answers = new List<SimpleFlexibleAnswerModel>();
            answers.Add(new SimpleFlexibleAnswerModel()
            {
                OnSelected = () =>
                {
                    ZappitiController.Instance.AuthSequence.ConnectComponent.DeleteCollection(collection);
                },
                AnswerValue = "Connect.DeleteCollectionConfirmSure"
            });

            answers.Add(new SimpleFlexibleAnswerModel()
            {
                DefaultSelected = true,
                DestroyOnSelect = true,
                AnswerValue = "Button.Cancel"
            });

            // The final delegate destroys the popup; it is passed as the last argument of Init
            // together with the question and disclaimer keys.
            confirmPop.Init(answers.ToArray(), "Connect.DeleteCollectionConfirm", "Connect.DeleteCollectionConfirmDisclaimer",
                () => confirmPop.DestroyThis());
        }


        /// <summary>
        /// Fill the drop down values
        /// </summary>
        public override IEnumerator Fill()
        {
            // Reset drop down value
            Popup.Clear();
            // The selection is cleared and the drop-down, connect and offline buttons are disabled
            // first. Every early exit below (no user, no reachable server, failed auth) therefore
            // leaves them disabled.
            Popup.SetSelectedKey(null);
            this.DropDown.Button.interactable = false;
            this.ConnectComponent.ConnectButton.interactable = false;
            this.ConnectComponent.OfflineWithServerButton.interactable = false;

            // If no user is selected quit
            if (this.ConnectComponent.SelectedUser == null)
                yield break;

            // if no server selected, or server is not reachable
            if (this.ConnectComponent.SelectedServer == null ||
                this.ConnectComponent.SelectedServer.IsJoinable == Compatibility.NotReachable)
                yield break;

            // Wait for the user auth and change actions
            this.ConnectComponent.CanvasGroup.interactable = false;
            // Cleared so a stale result from an earlier Fill cannot pass the check below.
            _lastAuth = null;
            yield return StartCoroutine(ZappitiClient.Auth(this.ConnectComponent.SelectedUser.Email, this.ConnectComponent.SelectedUser.AuthKey,
                            (result) => _lastAuth = result));

            // If the auth failed or the products is null or empty, cancel
            if (_lastAuth == null || _lastAuth.Products == null || _lastAuth.ErrorCode != ErrorCode.Success)
            {
                // Only the canvas group is re-enabled on failure; the drop-down and connect
                // buttons stay disabled.
                this.ConnectComponent.CanvasGroup.interactable = true;
                yield break;
            }

            // Clear the collections list and check if any was found
            string defaultName = null;
            // A new map replaces the old one, so entries added or renamed locally since the last
            // Fill are dropped.
            _collections = new Dictionary<string, Collection>();
            if (_lastAuth.CollectionInfos != null && _lastAuth.CollectionInfos.Length > 0)
            {
                // If any, add them to the list
                foreach (CollectionInfo collectionInfo in _lastAuth.CollectionInfos)
                {
                    // Dictionary.Add throws if two CollectionInfo entries share the same
                    // Collection key, which would end Fill at this point.
                    _collections.Add(collectionInfo.Collection, Collection.From(collectionInfo));
                }
            }
            else
            {
                // With no collections on the server, one placeholder is offered with a translated
                // alias, a fresh Guid and Type ToInit. Rename and delete then handle it locally
                // until it is initialized.
                Collection cinfo = new Collection()
                {
                    Alias = LocalizationComponent.TranslateText("AuthView.NewCollection"),
                    Id = Guid.NewGuid().ToString(),
                    Type = CollectionInitType.ToInit
                };

                // The placeholder is keyed by its Id, so key and Id match for it.
                _collections.Add(cinfo.Id, cinfo);
            }

            // Add the collections to the popup
            Popup.Fill(_collections);

            // Auto-select the default collection
            defaultName = _collections.Select(k => new { k, collection = k.Value })
                                      .Where(a => a.collection != null)
                                      .Where(a => a.collection.Id == ZappitiBusiness.Instance.Configuration.LastCollectionUsed)
                                      .Select(a => a.k.Key).FirstOrDefault();

            // The first pass matches LastCollectionUsed against each collection's Id and returns
            // that entry's key. When nothing matches, this fallback takes the first non-null entry
            // in dictionary order. For example, with no saved value the first collection from the
            // reply is selected. defaultName stays null only if every value is null.
            if (defaultName == null)
                defaultName = _collections.Select(k => new { k, collection = k.Value })
                                          .Where(a => a.collection != null)
                                          .Select(a => a.k.Key).FirstOrDefault();

            // The drop-down and the connect button are enabled only when a default was selected.
            // The offline button is enabled unless the server's Name equals the one literal
            // checked below.
            if (defaultName != null)
            {
                Popup.SetSelectedKey(defaultName);
                this.DropDown.Button.interactable = true;

                // update buttons state
                this.ConnectComponent.ConnectButton.interactable = true;
                // Disble offline mode if the selected server is Renvetec Cloud
                this.ConnectComponent.OfflineWithServerButton.interactable = (this.ConnectComponent.SelectedServer.Name != "Renvetec Cloud");
            }

            // Credentials and the chosen key are saved after every successful auth, including when
            // defaultName is null.
            ZappitiBusiness.Instance.Configuration.AuthKey = _lastAuth.Key.ToString();
            ZappitiBusiness.Instance.Configuration.Email = this.ConnectComponent.SelectedUser.Email;
            ZappitiBusiness.Instance.Configuration.LastCollectionUsed = defaultName;
            ZappitiBusiness.Instance.SaveConfiguration();

            // Enable the popup
            this.ConnectComponent.CanvasGroup.interactable = true;
            // Input is re-enabled and focus is moved to the connect screen's default element.
            this.ConnectComponent.SetDefaultSelectedElement();
        }

        /// <summary>
        /// Rename the collection
        /// </summary>
        /// <param name="targetCollection">Key of the collection to rename</param>
        /// <param name="newCollectionName">New name of the collection</param>
        public IEnumerator OnRenameCollection(string targetCollection, string newCollectionName)
        {
            Collection target = null;
            // TryGetValue leaves target null for an unknown key, which leads to the error
            // notification below.
            _collections.TryGetValue(targetCollection, out target);

            if (target == null)
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.CollectionNotRenamed"), NotificationType.Error);
                yield break;
            }

            // Only Initialized collections exist on the server; ToInit and ToInitFromV3 entries are
            // renamed locally without a request.
            if (target.Type == CollectionInitType.Initialized)
            {
                // Stays null if the rename callback never fires, and that case is reported as not
                // renamed.
                ErrorCodeResult errorCode = null;

                yield return StartCoroutine(ZappitiClient.RenameCollection(targetCollection, newCollectionName,
                                   (result) => errorCode = result));

                if (errorCode != null && errorCode.ErrorCode == ErrorCode.Success)
                {
                    NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.CollectionRenamed"), NotificationType.Information);
                }
                else
                {
                    NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.CollectionNotRenamed"), NotificationType.Error);
                }
            }

            // The alias is updated and the popup reloaded whichever branch ran, including when the
            // server reported failure.
            target.Alias = newCollectionName;
            ReloadPopup();
        }

        /// <summary>
        /// Deletes the entry keyed by coll. For Initialized collections it removes the entry on the
        /// server, then the local folder, then refills the list from a new auth. For other entries
        /// it drops them from the popup and the map only.
        /// </summary>
        public IEnumerator DeleteCollectionCoroutine(string coll)
        {
            Collection targetCollection = null;
            _collections.TryGetValue(coll, out targetCollection);

            if (targetCollection == null)
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.CollectionNotRenamed"), NotificationType.Error);
                yield break;
            }

            if (targetCollection.Type == CollectionInitType.Initialized)
            {
                ErrorCodeResult errorCode = null;

                // The server removal finishes before any local files are touched.
                yield return StartCoroutine(ZappitiClient.RemoveCollection(coll, (result) => errorCode = result));

                try
                {
                    // Removes only this collection's local folder under the current auth key; the
                    // other collections keep their data.
                    string collectionPath = BusinessPath.GetCollectionPath(ZappitiBusiness.Instance.AuthKey, coll);

                    // The folder is deleted recursively, and only after the server reports success
                    // and the folder exists. A failed server call leaves local data in place.
                    if (errorCode != null && errorCode.ErrorCode == ErrorCode.Success && Directory.Exists(collectionPath))
                    {
                        Directory.Delete(collectionPath, true);
                    }
                }
                catch
                {
                    // Any exception while building the path or deleting the folder turns the
                    // result into NotAuthaurizedFile. The error notice is then shown and the
                    // refill is skipped.
                    errorCode.ErrorCode = ErrorCode.NotAuthaurizedFile;
                }

                if (errorCode != null && errorCode.ErrorCode == ErrorCode.Success)
                {
                    NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.CollectionDeleted"), NotificationType.Information);
                }
                else
                {
                    NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.CollectionNotDeleted"), NotificationType.Error);
                    yield break;
                }

                // The list is refilled from the server rather than edited locally. This coroutine
                // is started without waiting for it to finish.
                StartCoroutine(Fill());
            }
            else
            {
                // need to remove the collection entierly
                Popup.Items.Remove(targetCollection.Id);
                // Removal is by Id. For locally created entries the key and the Id are the same
                // value, since they were added that way.
                _collections.Remove(targetCollection.Id);

                // When the last entry is gone, Fill rebuilds the list, which brings back the
                // placeholder if the server has none.
                if (_collections.Any())
                {
                    ReloadPopup();
                }
                else
                {
                    StartCoroutine(Fill());
                }
            }
        }

        /// <summary>
        /// Create a new collection with an automatic name
        /// </summary>
        private void CreateCollectionAutomatic(bool isV3Migration = false)
        {
            // The number is one more than the current item count, or 1 for a null or empty list.
            // For example, two items give "Collection 3". After a deletion an alias can repeat,
            // but keys are Guids, so entries never clash.
            int count = Popup.Items != null && Popup.Items.Any() ? Popup.Items.Keys.Count + 1 : 1;
            string newCollectionName = $"Collection {count}";
            StartCoroutine(OnAddCollection(newCollectionName, isV3Migration));
        }

        /// <summary>
        /// Add a new collection and connect to it
        /// </summary>
        /// <param name="newCollectionName">Name of the new collection</param>
        /// <param name="isMigratedV3">Whether the collection comes from a V3 migration</param>
        private IEnumerator OnAddCollection(string newCollectionName, bool isMigratedV3 = false)
        {
            // A migration produces ToInitFromV3 instead of ToInit. In both cases the entry is
            // local until a connect initializes it.
            Collection newCollection = new Collection()
            {
                Alias = newCollectionName,
                Id = Guid.NewGuid().ToString(),
                Type = isMigratedV3 ? CollectionInitType.ToInitFromV3 : CollectionInitType.ToInit
            };

            // The same key goes into both the map and the popup items so later lookups by key
            // agree. Add would throw on a Guid collision.
            _collections.Add(newCollection.Id, newCollection);
            Popup.Items.Add(newCollection.Id, newCollection);
            Popup.SetSelectedKey(newCollection.Id);

            // The popup is closed and Connect is called with the new entry already selected.
            Popup.Close();

            ConnectComponent.Connect();
            // The method does no asynchronous work; it is an IEnumerator only so callers can start
            // it with StartCoroutine.
            yield break;
        }

        /// <summary>
        /// Show the add collection dialog
        /// </summary>
        /// <param name="isV3Migration">Whether the collection comes from a V3 migration</param>
        public void ShowAddColectionPopup(bool isV3Migration = false)
        {
            // Public entry point that starts the coroutine which loads the name dialog.
            StartCoroutine(ShowAddCollectionPopup(isV3Migration));
        }

        /// <summary>
        /// Coroutine to show the add collection dialog
        /// </summary>
        /// <param name="isV3Migration">Whether the collection comes from a V3 migration</param>
        private IEnumerator ShowAddCollectionPopup(bool isV3Migration)
        {
            // Set by the load callback; null means the view failed to load and nothing is shown.
            PopupInputFieldComponent collectionChoiceComponent = null;

            yield return StartCoroutine(
                Prefabs.Instance.InstanciateAssetBundleView<PopupInputFieldComponent>(
                    "ContextualViews/PopupWindows/PopupInputFieldView",
                    ZappitiController.Instance.Canvas, (result) =>
                    {
                        collectionChoiceComponent = result;
                    }));

            if (collectionChoiceComponent == null)
            {
                yield break;
            }

            // The title and placeholder are given localization keys, and the disclaimer object is
            // removed from this dialog.
            collectionChoiceComponent.Title.text = "AddCollection.TitleRename";

            collectionChoiceComponent.PlaceHolder.text = "AddCollection.placeholder";
            Destroy(collectionChoiceComponent.Disclaimer);

            // Each submit starts OnAddCollection with the field's current text, used as the alias
            // as it stands, including empty text.
            collectionChoiceComponent.OnSubmit.AddListener(() =>
            {
                StartCoroutine(OnAddCollection(collectionChoiceComponent.TargetField.text, isV3Migration));
            });
        }

        private void ImportFromCloud()
        {
            // The main chooser is closed before the cloud list is requested.
            Popup.Close();
            StartCoroutine(GetCollectionsFromCloud());
        }

        /// <summary>
        /// Coroutine to handle the import of a collection from cloud
        /// handle displaying the collection choice popup
        /// </summary>
        private IEnumerator GetCollectionsFromCloud()
        {
            // Preset so the foreach below has an object to read if the request callback does not
            // replace it.
            CollectionsFromCloudResult onGetCollections = new CollectionsFromCloudResult();

            // Create an overlay while loading
            LoadingOverlayComponent overlay = null;
            // The overlay covers the screen while the cloud request runs. If it fails to load, the
            // import is abandoned.
            yield return StartCoroutine(
                Prefabs.Instance.InstanciateAssetBundleView<LoadingOverlayComponent>(
                    "ContextualViews/PopupWindows/LoadingOverlay",
                    ZappitiController.Instance.Canvas, (result) =>
                    {
                        overlay = result;
                    }));

            if (overlay == null)
            {
                yield break;
            }

            // The request callback replaces onGetCollections with the server's answer.
            yield return StartCoroutine(RenvetecCloudClient.CollectionFromCloud((result) => onGetCollections = result));

            // We got the collections, Listing popup creation
            Popup popup = this.gameObject.AddComponent<Popup>();
            // A separate Popup is added to this GameObject to list the cloud collections.
            popup.LookforTextInChildren = false;

            // Keys are collection identifiers and values are aliases. A duplicate identifier would
            // make Add throw.
            Dictionary<string, object> items = new Dictionary<string, object>();
            foreach (CollectionInfo collInfo in onGetCollections.ArrayCollections)
            {
                items.Add(collInfo.Collection, collInfo.Alias);
            }

            popup.Fill(items, LocalizationComponent.TranslateText("MigrationCloud.CollectionList"));

            // Destroy the overlay
            Destroy(overlay.gameObject);

            // The overlay is destroyed before the list is shown.
            popup.Show(null, true);
            // The handler is registered after Show. Every change of selection starts a download
            // using the selected key and the alias text.
            popup.SelectedValueChanged += (val) =>
            {
                StartCoroutine(StartDownloadCollectionAction(popup.SelectedKey, popup.SelectedValue.ToString()));
            };
        }

        /// <summary>
        /// This coroutine handle the import from cloud process
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="alias"></param>
        private IEnumerator StartDownloadCollectionAction(string collection, string alias)
        {
            // colinfo carries the chosen key and alias to the request and, on success, becomes the
            // new entry.
            ErrorCodeResult error = new ErrorCodeResult();
            CollectionInfo colinfo = new CollectionInfo() { Collection = collection, Alias = alias };

            // Create an overlay while loading
            LoadingOverlayComponent overlay = null;
            yield return StartCoroutine(
                Prefabs.Instance.InstanciateAssetBundleView<LoadingOverlayComponent>(
                    "ContextualViews/PopupWindows/LoadingOverlay",
                    ZappitiController.Instance.Canvas, (result) =>
                    {
                        overlay = result;
                    }));

            // The import stops if the loading overlay could not be created.
            if (overlay == null)
            {
                yield break;
            }

            // Start request and destroy the overlay
            yield return StartCoroutine(ZappitiClient.StartCollectionRequest(colinfo,
                            (result) => error = result));
            // The overlay is removed once the request returns, whatever its result.
            overlay.Destroy();

            // Show the task list
            TaskNotificatorComponent taskNotificator = null;

            // The task list for this collection is shown whether or not the request succeeded. The
            // callback supplies the component.
            yield return
                StartCoroutine(
                    ZappitiController.Instance.ShowTaskListCoroutine(collection,
                        (component) =>
                        {
                            taskNotificator = component;
                        }));
            // The modal's close check is set to the required-task test.
            taskNotificator.CheckDestroyModal = TaskNotificatorComponent.IsRequiredTaskOver;

            // Verify that the import is ok
            if (error.ErrorCode == ErrorCode.Success)
            {
                // Add it to the collection list and select it
                Collection newColl = Collection.From(colinfo);
                // On success the entry is added to Popup.Items and selected. _collections is not
                // updated here, so the two stay apart until the next Fill rebuilds both.
                this.Popup.Items.Add(newColl.Id, newColl);
                this.Popup.SetSelectedKey(newColl.Id);
            }
        }

    }
}
