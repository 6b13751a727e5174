/*
 * Lists, adds, edits and removes the media folders in a settings panel, keeping one row component
 * per folder in a private list that Save writes back to the shared settings. Adding or editing
 * opens a folder picker popup, then routes the chosen folder by share type through optional
 * location, credential and share popups, all run as chained coroutines. Every route ends in
 * FinishWork, which checks for conflicts and either appends a row or updates the row being edited.
 * The FolderMobileComponent property carries which of those two it is, so it must be set before a
 * picker's confirm fires. Each change to the list rebuilds explicit keyboard navigation through
 * the parent settings component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.AutoUI;
using Assets.Scripts.Components.FolderMobile;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Tooltip;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Controllers.ToolTips;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.BrowsingHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Renvetec.Api.Common.UdpMessage;
using Button = UnityEngine.UI.Button;
using Selectable = UnityEngine.UI.Selectable;

namespace Assets.Scripts.Components.Settings
{
    public class FolderViewMobileComponent : SettingsAutoUiView
    {
        /// <summary>
        /// Rows in creation order. Navigation chaining and conflict checks use this list, while
        /// GetFirstElement and GetLastElement read the active children instead.
        /// </summary>
        private readonly List<FolderMobileComponent> _folders = new List<FolderMobileComponent>();
        public GameObject FolderSelectPrefab;
        public GameObject FolderMobilePrefab;
        public GameObject FolderContainer;
        public Selectable FolderTab;

        public GameObject FolderConflictInfo;

        public Button SaveButton;

        public Button AddNewFolderMovieButton;
        public Button AddNewFolderTvShowButton;
        public Button AddNewFolderCustomButton;

        private SettingsComponent _parent;
        private AbstractBrowsingHelper _browseHelper;

        /// <summary>
        /// Created on first access and attached to this GameObject, so the user, encrypted password
        /// and saved credentials it holds are shared by every popup flow in this panel.
        /// </summary>
        public AbstractBrowsingHelper BrowseHelper
        {
            get
            {
                if (_browseHelper == null)
                {
                    _browseHelper = AbstractBrowsingHelper.Create(gameObject);
                }

                return _browseHelper;
            }
        }


        public FoldersResult ListDevicesCache { get; set; }

        /// <summary>
        /// Row being edited, or null while adding. The edit coroutine sets it and the add coroutine
        /// clears it, and FinishWork branches on it. The last popup opened therefore decides what a
        /// confirm changes.
        /// </summary>
        public FolderMobileComponent FolderMobileComponent { get; set; }

        public override void Init(SettingsComponent parent)
        {
            // check for folders conflicts

            _parent = parent;

            // permet de s'assurer que l'arborescence se fait
            gameObject.SetActive(true);

            // Duplicates are removed before the loop, so a row is built only for each remaining
            // stored folder.
            ZappitiBusiness.Instance.CleanFolderDuplicates();
            // Passed by ref to every folder's volume-label check, so a change made by
            // GetLabelIfAny for one folder carries over to the next.
            bool reloadVolumeLabels = true;
            for (int i = 0; i < ZappitiBusiness.Instance.Settings.Folders.Length; i++)
            {
                // Written back to the same slot, so an updated volume label is kept in settings
                // even if the panel is never saved.
                ZappitiBusiness.Instance.Settings.Folders[i] = CheckIfVolumeLabelHasChanged(ZappitiBusiness.Instance.Settings.Folders[i], ref reloadVolumeLabels);
                // Navigation is skipped per row and built once after the loop.
                CreateNewFolder(ZappitiBusiness.Instance.Settings.Folders[i], false);
            }

            // Shows the warning only when the loaded folders overlap each other. It is checked
            // again after a delete.
            FolderConflictInfo.SetActive(ZappitiBusiness.CheckIfFoldersConflictWithThemselves(_folders.Select(k => k.Folder).ToArray()));

            InitNavigationFromParent();

            var sequence = new List<SequenceElement>
            {
                new SequenceElement {Position = TooltipPosition.UP, Target = AddNewFolderMovieButton.gameObject, Tooltip = Tooltips.AddMovieFolder},
                new SequenceElement {Position = TooltipPosition.UP, Target = AddNewFolderTvShowButton.gameObject, Tooltip = Tooltips.AddTvShowFolder}
            };
            TooltipController.Instance.RegisterTooltipSequence(TooltipSequences.FolderCreation, gameObject, sequence);
        }

        /// <summary>
        /// Marks the parent so a new scan runs. This does nothing before Init has set the parent.
        /// </summary>
        public void NeedReScan()
        {
            if (_parent != null)
            {
                _parent.LaunchScrap = true;
            }
        }

        /// <summary>
        /// Returns the same Folder instance, changing only VolumeLabel. A folder not found as a
        /// removable device is returned untouched, and a null or unchanged label leaves it as is.
        /// </summary>
        private Folder CheckIfVolumeLabelHasChanged(Folder target, ref bool reloadVolumeLabels)
        {
            var issue = PathHelperFactory.Create().LookForRemovableDevice(target.Path, target.StorageId);
            if (issue == null)
            {
                return target;
            }

            var volumeLabel = BrowseHelper.GetLabelIfAny(issue, ref reloadVolumeLabels);
            if (volumeLabel != null && target.VolumeLabel != volumeLabel)
            {
                target.VolumeLabel = volumeLabel;
            }

            return target;
        }


        public override void Save()
        {
            // permet de s'assurer que l'arborescence se fait
            gameObject.SetActive(true);

            // Rows whose folder has an empty or null path are dropped. Only the remaining folders
            // replace the stored array, in row order.
            ZappitiBusiness.Instance.Settings.Folders = _folders.Where(k => !string.IsNullOrEmpty(k.Folder.Path)).Select(k => k.Folder).ToArray();
            
            TooltipController.Instance.UnRegisterTooltipSequence(TooltipSequences.FolderCreation);

            gameObject.SetActive(false);
        }

        /// <summary>
        /// Used by Init to build a row for a stored folder without checks. New folders from the
        /// popups go through FinishWork instead, which checks for conflicts and duplicates first.
        /// </summary>
        public void CreateNewFolder(Folder folder, bool isInitNavigationNeeded)
        {
            var go = GUIHelper.Instanciate(FolderMobilePrefab, FolderContainer);
            FolderMobileComponent folderMobileComponent = go.GetComponentInChildren<FolderMobileComponent>();

            folderMobileComponent.Folder = folder;
            folderMobileComponent.parent = this;
            // Same buffer size FinishWork gives rows it creates.
            folderMobileComponent.gameObject.GetComponentInChildren<StringBuffer>().SizeInChars = 30;

            _folders.Add(folderMobileComponent);

            if (isInitNavigationNeeded)
            {
                InitNavigationFromParent();
            }
        }


        public void EditFolder(FolderMobileComponent folderMobileComponent)
        {
            StartCoroutine(ShowEditFolderPopupCoroutine(folderMobileComponent));
        }

        /// <summary>
        /// Opens the picker for an existing row. The confirmed folder keeps the row's original type
        /// and then takes the same routing as an added folder.
        /// </summary>
        private IEnumerator ShowEditFolderPopupCoroutine(FolderMobileComponent folderMobileComponent)
        {
            PopupNoScrollViewComponent popup = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<PopupNoScrollViewComponent>("ContextualViews/PopupWindows/PopupNoScroll", ZappitiController.Instance.Canvas, (result) =>
            {
                popup = result;
            }));

            // The popup is loaded asynchronously. If loading yields nothing, the edit is dropped
            // with no message.
            if (popup == null)
            {
                yield break;
            }

            popup.title.text = ("SettingsTabScrapers.PathFolder");

            var go = GUIHelper.Instanciate(FolderSelectPrefab, popup.Content);

            FolderSelectComponent edit = go.GetComponentInChildren<FolderSelectComponent>();
            edit.ParentPopup = popup.gameObject;

            // Marks edit mode before the listener exists, so FinishWork updates this row rather
            // than adding one.
            FolderMobileComponent = folderMobileComponent;
            edit.ParentSetting = this;
            edit.OnConfirm.AddListener(() =>
            {
                edit.Folder.Type = folderMobileComponent.Folder.Type;
                CreateNewFolderWithParam(edit.Folder, edit.FolderShareType);
                
            });
        }


        public void AddFolder(FolderType folderType)
        {
            StartCoroutine(ShowAddFolderPopupCoroutine(folderType));
        }

        /// <summary>
        /// Same popup as editing, but it clears FolderMobileComponent so FinishWork appends a new
        /// row. The confirmed folder takes the type of the button that started it.
        /// </summary>
        private IEnumerator ShowAddFolderPopupCoroutine(FolderType folderType)
        {
            PopupNoScrollViewComponent popup = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<PopupNoScrollViewComponent>("ContextualViews/PopupWindows/PopupNoScroll", ZappitiController.Instance.Canvas, (result) =>
            {
                popup = result;
            }));

            if (popup == null)
            {
                yield break;
            }
            
            popup.title.text = ("SettingsTabScrapers.PathFolder");

            GameObject ajoutFolder = GUIHelper.Instanciate(FolderSelectPrefab, popup.Content);

            FolderSelectComponent component = ajoutFolder.GetComponentInChildren<FolderSelectComponent>();
            component.ParentPopup = popup.gameObject;
            component.ParentSetting = this;

            FolderMobileComponent = null;
            component.OnConfirm.AddListener(() =>
            {
                // The type comes from the button pressed; a custom folder is stored as
                // FolderType.Video, the type its row offers and the scan knows.
                component.Folder.Type = folderType;
                CreateNewFolderWithParam(component.Folder, component.FolderShareType);               
            });
        }

        public void AddFolderMovie()
        {
            AddFolder(FolderType.Movies);
        }

        public void AddFolderTvShow()
        {
            AddFolder(FolderType.TvShows);
        }

        public void AddFolderCustom()
        {
            AddFolder(FolderType.Video);
        }

        /// <summary>
        /// LocalStorage, SmbShare and SmbShareViaUnity are known and go straight to
        /// IsSmbNfsOrFinish. Every other value, LocalStorageToShareFromUnity included, first asks
        /// the user where the folder lives.
        /// </summary>
        private void CreateNewFolderWithParam(Folder folder, FolderShareType folderShareType)
        {
            switch (folderShareType)
            {
                case FolderShareType.LocalStorage:
                case FolderShareType.SmbShare:
                case FolderShareType.SmbShareViaUnity:
                    StartCoroutine(IsSmbNfsOrFinish(folderShareType, folder));
                    break;
                case FolderShareType.UnknowFromGTK:
                default:
                    {
                        // on affiche la fenetre pour savoir si il s'agit d'un stockage local ou d'un partage reseau
                        AskFolderLocation(folder, folderShareType);
                    }
                    break;
            }
        }

        private void AskCredentials(FolderShareType folderShareType, Folder folder)
        {
            StartCoroutine(ShowAskCredentialWindow(folderShareType, folder));
        }

        /// <summary>
        /// Prefills the form with the folder's saved user name and encrypted password. On confirm,
        /// the entered credentials go into the browse helper, with the password encrypted first.
        /// The same share type is then retried, so an invalid login reopens this window.
        /// </summary>
        private IEnumerator ShowAskCredentialWindow(FolderShareType folderShareType, Folder folder)
        {
            PopupFolderAdvancedSmbNfsComponent popupCredential = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<PopupFolderAdvancedSmbNfsComponent>("ContextualViews/Settings/FolderSelect/PopupAdvancedSmbNfs", ZappitiController.Instance.CanvasGrid, (result) =>
            {
                popupCredential = result;
            }));

            if (popupCredential == null)
            {
                yield break;
            }

            popupCredential.InitTextField(folder.UserName, folder.UserCryptedPassword);

            popupCredential.OnConfirm.AddListener(() =>
            {
                //On teste les credentials si il ont ete saisi
                BrowseHelper.User = popupCredential.UserResult;
                BrowseHelper.CryptedPassword = CryptoHelper.Encrypt(popupCredential.PasswordResult,
                    "<ENCRYPTION_KEY>");

                // Clears the view's focus-out handler before continuing, so leaving this popup
                // doesn't also run that handler.
                popupCredential.GetComponent<ViewComponent>().OnFocusOut = null;
                StartCoroutine(IsSmbNfsOrFinish(folderShareType, folder));
            });
        }

        /// <summary>
        /// Chooses the final form of the folder by share type, then hands it to FinishWork,
        /// ShareOSX or the share-access popup. A local folder to be shared is first checked against
        /// this machine's NetBIOS name and becomes SmbShareViaUnity. SmbShare waits for a share on
        /// OSX servers or for share access elsewhere. Anything else is treated as local storage and
        /// needs a storage id.
        /// </summary>
        private IEnumerator IsSmbNfsOrFinish(FolderShareType folderShareType, Folder folder)
        {
            if (folderShareType == FolderShareType.LocalStorageToShareFromUnity)
            {
                //partage depuis unity
                //On test si les credentials sont valides
                FolderInfo toTest = new FolderInfo {Name = BrowseHelper.GetNetbiosName()};

                bool valid = false;
                yield return StartCoroutine(BrowseHelper.TestCredentials(toTest, r => { valid = r; }));
  
                // Invalid credentials send the user back to the login window, whose confirm
                // re-enters this coroutine. The loop ends only on valid credentials or when the
                // popup is abandoned.
                if (!valid)
                {
                    // si les credentials ne sont pas valides on continue de passer dans la fenetre de login
                    AskCredentials(folderShareType, folder);
                    yield break;
                }
                folder.UserName = BrowseHelper.User;
                // An empty encrypted password is stored as null rather than as an empty string.
                folder.UserCryptedPassword = !string.IsNullOrEmpty(BrowseHelper.CryptedPassword) ? BrowseHelper.CryptedPassword : null;
                // Changing the local variable lets the SmbShareViaUnity branch below finish the
                // conversion in the same pass.
                folderShareType = FolderShareType.SmbShareViaUnity;
                //Storage Data
                BrowseHelper.SaveCredentials(toTest.Name);
            }
            
            if (folderShareType == FolderShareType.SmbShareViaUnity)
            {
                //si partage depuis unity, on vérifie que le chemin commence par \\
                //Si le chemin ne contient pas deja \\ alors il s'agit d'un stockage local, il faut le transformer en smb
                //Par exemple dans /mnt/partage => partage est le nom du dossier à partager
                //Le host est obtenu avec le GetNetbiosName();
                if (!folder.Path.StartsWith("\\\\"))
                {
                    folder.Host = BrowseHelper.GetNetbiosName();
                    // Keeps only the last path segment as the share name. For example,
                    // "/mnt/media/films" on a machine named HOST becomes "\\HOST\films". A path
                    // with no segments gives "\\HOST\".
                    folder.Path = string.Format("\\\\{0}\\{1}", folder.Host,
                        folder.Path.Split(new[] {'/', '\\'}, StringSplitOptions.RemoveEmptyEntries).LastOrDefault());
                    
                    //le partage sera fait par le front
                    ShareOSX(folder);
                }
                else
                {
                    FinishWork(folder);                    
                }
            }
            //Ne concerne que GTK, les plateformes OSX, Etc utilisent le cas au dessus, si le packet tourne sous GTK cela ne doit pas arriver
            //Condition de changement : ne pas teste un partage depuis le mac sur dans une fenetre d'acces GTK
            else if (folderShareType == FolderShareType.SmbShare)
            {
                if (ZappitiBusiness.Instance.Configuration.ServerRuntimeType == ServerRuntimeType.OSX)
                {
                    ShareOSX(folder);
                }
                else
                {
                    WaitForFolderShareAccess(folder, folderShareType);
                }
            }
            else
            {
                // Creates the storage id if needed. If neither the local lookup nor the server
                // returns one, the id stays Guid.Empty and the folder is rejected with an error.
                yield return StartCoroutine(GetStorageId(folder.Path, true, (k) => folder.StorageId = k));
                if (folder.StorageId == Guid.Empty)
                {
                    NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.InvalidStorageId"), NotificationType.Error);
                    yield break;
                }
                // Local storage carries no network identity, so any host, domain or credentials
                // left from an earlier choice are cleared.
                folder.Host = null;
                folder.Domain = null;
                folder.UserName = null;
                folder.UserCryptedPassword = null;
                FinishWork(folder);
            }
        }

        public void ShareOSX(Folder folder)
        {
            StartCoroutine(ShowOSXShareCoroutine(folder));
        }

        /// <summary>
        /// On confirm, the storage id is forced to Guid.Empty, so FinishWork keeps the UNC path
        /// instead of converting it as a removable path.
        /// </summary>
        private IEnumerator ShowOSXShareCoroutine(Folder folder)
        {
            PopupFolderAdvancedOSXAllowShare popupNext = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<PopupFolderAdvancedOSXAllowShare>("ContextualViews/Settings/FolderSelect/PopupAdvancedOSXShareHelper", ZappitiController.Instance.Canvas, (result) =>
            {
                popupNext = result;
            }));
            if (popupNext == null)
            {
                yield break;
            }

            popupNext.Folder = folder;
            popupNext.OnConfirm.AddListener(() =>
            {
                // seul les parse s smb nfs on un storage id != de guid vide
                folder.StorageId = Guid.Empty;

                FinishWork(folder);
            });
        }

        /// <summary>
        /// Always reports a result. The local business lookup is tried first, and only an empty
        /// Guid leads to the server call. A failed call, an error code or missing info leaves
        /// Guid.Empty, and callers treat that as no id.
        /// </summary>
        private IEnumerator GetStorageId(string path, bool createIfNotExist, Action<Guid> onCompleted)
        {
            Guid id = ZappitiBusiness.Instance.GetStorageId(path, createIfNotExist);

            if (id == Guid.Empty)
            {
                FolderInfoResult result = null;
                yield return StartCoroutine(ZappitiClient.GetStorageId(path, createIfNotExist, (k) =>
                {
                    result = k;
                }));

                if (result != null && result.ErrorCode == ErrorCode.Success && result.RenvetecInfo != null)
                {
                    id = result.RenvetecInfo.StorageId;
                }
            }

            if (onCompleted != null)
            {
                onCompleted.Invoke(id);
            }
        }

        /// <summary>
        /// Last step of every add or edit route. Both modes refuse a folder that conflicts with the
        /// others and return before the rescan flag is set. Adding also refuses the same path with
        /// the same storage id.
        /// </summary>
        private void FinishWork(Folder folder)
        {
            // Only folders with a storage id, that is local or removable ones, get their path
            // rewritten to the database form. Network folders reaching here have Guid.Empty.
            if (folder.StorageId != Guid.Empty)
            {
                //Android / Mobile
                folder.Path = AbstractPathHelper.ConvertAmoviblePathToDatabasePath(folder.Path);
            }

            if (FolderMobileComponent == null)
            {
                if (ZappitiBusiness.CheckIfFolderConflictsWithOthers(folder, _folders.Select(k => k.Folder).ToArray()))
                {
                    NotifierHelper.Show("Settings.FolderConflictsWithAnother", NotificationType.Error);
                    return;
                }

                // Duplicates are matched on both path and storage id, so the same relative path on
                // two different devices is allowed.
                if (_folders.Any(f => folder.Path.Equals(f.Folder.Path) && folder.StorageId.Equals(f.Folder.StorageId)))
                {
                    NotifierHelper.Show("Settings.FolderIsAlreadydeclared", NotificationType.Error);
                    return;
                }

                var go = GUIHelper.Instanciate(FolderMobilePrefab, FolderContainer);
                FolderMobileComponent folderMobileComponent = go.GetComponentInChildren<FolderMobileComponent>();

                folderMobileComponent.Folder = folder;
                folderMobileComponent.gameObject.GetComponentInChildren<StringBuffer>().SizeInChars = 30;
                folderMobileComponent.parent = this;
                _folders.Add(folderMobileComponent);

                InitNavigationFromParent();

                //Complete the tooltip sequence
                var sequence = new List<SequenceElement>
                {
                    new SequenceElement { Position = TooltipPosition.DOWN, Target = AddNewFolderTvShowButton.gameObject, Tooltip = Tooltips.AddOtherOrEscape}
                };
                // Registers the follow-up tooltip only after a folder has actually been added.
                TooltipController.Instance.RegisterTooltipSequence(TooltipSequences.AddFolderComplete, gameObject, sequence);
            }
            else
            {
                // Excludes the edited row's current Folder by reference, so the new folder isn't
                // reported as conflicting with the one it replaces.
                Folder[] otherFolders = _folders.Where(k => k.Folder != FolderMobileComponent.Folder).Select(k => k.Folder).ToArray();           

                if (ZappitiBusiness.CheckIfFolderConflictsWithOthers(folder, otherFolders))
                {
                    NotifierHelper.Show("Settings.FolderConflictsWithAnother", NotificationType.Error);
                    return;
                }
                
                FolderMobileComponent.Folder = folder;
                // EditEnd is called after the Folder is assigned, so it sees the new folder.
                FolderMobileComponent.EditEnd();

                FolderMobileComponent.gameObject.GetComponentInChildren<StringBuffer>().SizeInChars = 30;
                FolderMobileComponent.gameObject.GetComponentInChildren<StringBuffer>().Refresh();
            }

            NeedReScan();
        }


        /// <summary>
        /// Expects the row component on the given object itself.
        /// </summary>
        public void DestroyFolder(GameObject folder)
        {
            // Deactivating first matters because Destroy only takes effect later in the frame.
            // While the row is inactive, GetComponentsInChildren in GetFirstElement skips it, so
            // selection and navigation never point at the row being removed.
            folder.SetActive(false);

            _folders.Remove(folder.GetComponent<FolderMobileComponent>());
            

            EventSystem.current.SetSelectedGameObject(GetFirstElement().gameObject);

            InitNavigationFromParent();
            Destroy(folder);

            FolderConflictInfo.SetActive(ZappitiBusiness.CheckIfFoldersConflictWithThemselves(_folders.Select(k => k.Folder).ToArray()));

            NeedReScan();
        }


        private void AskFolderLocation(Folder folder, FolderShareType folderShareType)
        {
            StartCoroutine(ShowAskFolderLocationCoroutine(folder, folderShareType));
        }

        /// <summary>
        /// Shows a local-or-network choice, flagged when the picker reported an unknown GTK
        /// location. The share type picked there replaces the original one when IsSmbNfsOrFinish
        /// runs.
        /// </summary>
        private IEnumerator ShowAskFolderLocationCoroutine(Folder folder, FolderShareType folderShareType)
        {
            PopupFolderInternalOrNetwork popup1 = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<PopupFolderInternalOrNetwork>("ContextualViews/Settings/FolderSelect/PopupFolderInternalOrNetwork", ZappitiController.Instance.Canvas, (result) =>
            {
                popup1 = result;
            }));

            if (popup1 == null)
            {
                yield break;
            }

            popup1.IsFromGtk = folderShareType == FolderShareType.UnknowFromGTK;
            popup1.OnConfirm.AddListener(() =>
            {
                StartCoroutine(IsSmbNfsOrFinish(popup1.FolderShareType, folder));
            });
        }

        /// <summary>
        /// Takes the host from the first path segment, keeping the text after its last '@'. For
        /// example, "user@server/share" gives "server", and "\\server\share" gives "server".
        /// </summary>
        private void WaitForFolderShareAccess(Folder folder, FolderShareType folderShareType)
        {
            var folderName = folder.Path.Split(new[] {'/', '\\'}, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault();
            if (folderName != null)
            {
                var names = folderName.Split(new[] {'@'}, StringSplitOptions.RemoveEmptyEntries);
                folder.Host = names.LastOrDefault();
            }
            StartCoroutine(ShowWaitForFolderShareAccessCoroutine(folder, folderShareType));
        }

        private IEnumerator ShowWaitForFolderShareAccessCoroutine(Folder folder, FolderShareType folderShareType)
        {
            PopupFolderAdvancedPAllowShare popupNext = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<PopupFolderAdvancedPAllowShare>("ContextualViews/Settings/FolderSelect/PopupAdvancedAllowShare", ZappitiController.Instance.Canvas, (result) =>
            {
                popupNext = result;
            }));
            if (popupNext == null)
            {
                yield break;
            }
            popupNext.Folder = folder;
            popupNext.FolderShareType = folderShareType;
            // The host and UNC path returned by the share-access popup replace the folder's own.
            // The storage id is cleared so FinishWork skips removable-path conversion.
            popupNext.OnConfirm.AddListener(() =>
            {
                // seul les parse s smb nfs on un storage id != de guid vide
                folder.StorageId = Guid.Empty;

                folder.Host = popupNext.ShareResult.Host;
                folder.Domain = null;
                folder.Path = popupNext.ShareResult.UncPath;
                FinishWork(folder);
            });
        }

        /// <summary>
        /// Asks the parent to rebuild navigation for this view. It must run after Init has stored
        /// the parent.
        /// </summary>
        private void InitNavigationFromParent()
        {
            _parent.InitNavigation(this);
        }

        /// <summary>
        /// Wires the three add buttons, the save button and then the folder rows into one explicit
        /// loop. Directions not set here keep what the buttons already had.
        /// </summary>
        public override void InitNavigation()
        {
            AddNewFolderMovieButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = GetLastElement() != AddNewFolderCustomButton ? GetLastElement() : SaveButton,
                selectOnDown = AddNewFolderMovieButton.navigation.selectOnDown,
                selectOnLeft = AddNewFolderMovieButton.navigation.selectOnLeft,
                selectOnRight = AddNewFolderMovieButton.navigation.selectOnRight
            };

            AddNewFolderTvShowButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = AddNewFolderTvShowButton.navigation.selectOnUp,
                selectOnDown = AddNewFolderTvShowButton.navigation.selectOnDown,
                selectOnLeft = AddNewFolderTvShowButton.navigation.selectOnLeft,
                selectOnRight = AddNewFolderTvShowButton.navigation.selectOnRight
            };

            AddNewFolderCustomButton.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = AddNewFolderCustomButton.navigation.selectOnUp,
                selectOnDown = SaveButton,
                selectOnLeft = AddNewFolderCustomButton.navigation.selectOnLeft,
                selectOnRight = AddNewFolderCustomButton.navigation.selectOnRight
            };

            if (SaveButton != null)
            {
                SaveButton.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = AddNewFolderCustomButton,
                    selectOnDown = GetFirstElement(),
                    selectOnLeft = SaveButton.navigation.selectOnLeft,
                    selectOnRight = SaveButton.navigation.selectOnRight
                };
            }

            //Naviguation for folders
            InitFoldersNavigation();
        }

        /// <summary>
        /// Chains rows in list order. Each row's up target is the previous row, or Save if Save is
        /// active. A row's down target and its own InitNavigation are set when the next row is
        /// reached. For example, with rows A, B and C, A and B are set up inside the loop and C
        /// after it.
        /// </summary>
        private void InitFoldersNavigation()
        {
            int index = 0;

            var saveButtonIfActive = SaveButton != null && SaveButton.IsActive()
                ? SaveButton
                : null;

            foreach (var folderComponent in _folders)
            {
                // The first row has nothing above it if Save is missing or inactive.
                folderComponent.OnUp = index == 0
                    ? saveButtonIfActive
                    : _folders[index - 1].GetFirstElement();

                if (index - 1 >= 0 && _folders[index - 1] != null)
                {
                    _folders[index - 1].OnDown = folderComponent.GetFirstElement();
                    _folders[index - 1].OnLeft = FolderTab;
                    _folders[index - 1].InitNavigation();
                }
                index++;
            }

            //Last one specifics
            if (_folders.Any())
            {
                // The last row wraps down to the movie button, closing the loop with the movie
                // button's up target.
                _folders.LastOrDefault().OnLeft = FolderTab;
                _folders.LastOrDefault().OnDown = AddNewFolderMovieButton;
                _folders.LastOrDefault().InitNavigation();
            }
        }

        /// <summary>
        /// Reads the active child rows in hierarchy order rather than the private list. This is why
        /// a row deactivated in DestroyFolder is skipped. With no rows it falls back to the movie
        /// button.
        /// </summary>
        public override Selectable GetFirstElement()
        {
            var firstChild = GetComponentsInChildren<FolderMobileComponent>().FirstOrDefault();
            if (firstChild != null)
            {
                return firstChild.GetFirstElement();
            }
            return AddNewFolderMovieButton;
        }

        /// <summary>
        /// Returns the last row's first element, not its last. With no rows it returns the custom
        /// button, which InitNavigation checks for.
        /// </summary>
        public override Selectable GetLastElement()
        {
            var lastChild = GetComponentsInChildren<FolderMobileComponent>().LastOrDefault();
            if (lastChild != null)
            {
                return lastChild.GetFirstElement();
            }
            return AddNewFolderCustomButton;
        }
    }
}
