/*
 * Runs a popup that lets the user browse local and network devices, then their shares and folders,
 * and confirm a folder or a file path. Start creates a browsing helper and builds the device list
 * in this order: local and manual devices, an add-device button, cached devices, then devices
 * found on the network, each inserted above the button. Choosing a row pushes a FolderInfo onto
 * _pathList, and RefreshList rebuilds the rows for the last entry after checking credentials.
 * OnPreviousPress pops that stack and returns to the device list once it is empty. The two
 * coroutine handles are stopped before each restart so that rebuilds of the shared row container
 * do not interleave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Settings;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.BrowsingHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using Renvetec.Api.Common.Results;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Assets.Scripts.Components.FolderMobile
{
    public class FolderSelectComponent : MonoBehaviour
    {
        #region Properties

        /// <summary>
        /// Destroyed when a folder or file is confirmed, when going back from the device list, and
        /// when this component is destroyed.
        /// </summary>
        public GameObject ParentPopup;
        public GameObject DirectoryValuePrefab;
        public GameObject FileValuePrefab;
        public GameObject FolderPartContainer;

        public GameObject Loading;
        public Text IsEmptyMessage;
        public Text NoDeviceDisclaimer;

        public Text CurrentPath;
        /// <summary>
        /// Set by OnConfirmPressCoroutine while Path is nulled; OnConfirmFilePress does the
        /// reverse, so at most one of the two is set when OnConfirm fires.
        /// </summary>
        public Renvetec.Api.Common.Folder Folder { get; private set; }
        public string Path { get; private set; }
        /// <summary>
        /// Invoked after Folder or Path is set and before ParentPopup is destroyed, so listeners
        /// can still read both properties.
        /// </summary>
        public UnityEvent OnConfirm;
        /// <summary>
        /// Owner of ListDevicesCache, which keeps discovered devices on the parent so that the next
        /// device list can show them before discovery answers.
        /// </summary>
        public FolderViewMobileComponent ParentSetting;

        public GameObject Separator;
        public FolderShareType FolderShareType { get; set; }
        public string[] Extentions;
        public bool AllowFiles;
        /// <summary>
        /// Breadcrumb stack: index 0 is the device chosen on the device list and the last entry is
        /// the folder on screen. When it is empty, the device list is shown.
        /// </summary>
        private List<FolderInfo> _pathList;
        /// <summary>
        /// First row given no row above it since the last reset; InitNavigation gives it selection
        /// focus.
        /// </summary>
        private Selectable _currFirstElement;
        /// <summary>
        /// On the device list this is the add-device button, which new device rows link to from
        /// above. After a refresh it is the bottom folder row.
        /// </summary>
        private DirectoryValueComponent _lastElement;
        /// <summary>
        /// Sibling index at which the next discovered device row goes. It starts at the add
        /// button's index and grows by one per insert, so the button stays at the bottom.
        /// </summary>
        private int _indexLastFolder;
        /// <summary>
        /// Devices already shown on the device list, used to skip duplicates.
        /// </summary>
        private List<FolderInfo> _folders;
        /// <summary>
        /// Handle of the choice, confirm or folder-fetch coroutine, stopped before a new one
        /// starts.
        /// </summary>
        private Coroutine _currCoroutine;
        /// <summary>
        /// Handle of the list-building coroutine, stopped before any rebuild so that two rebuilds
        /// never fill the container at once.
        /// </summary>
        private Coroutine _currRefreshCoroutine;
        private AbstractBrowsingHelper _browseHelper;
        private static string _localDrives;
        /// <summary>
        /// Translated on first read, then cached in a static field shared by all instances.
        /// </summary>
        public static string LocalDrives
        {
            get
            {
                if (_localDrives == null)
                {
                    _localDrives = LocalizationComponent.TranslateText("FolderSelect.LocalDrives");
                }

                return _localDrives;
            }
        }
        private static string _renvetecShareDrives;
        public static string RenvetecShareDrives
        {
            get
            {
                if (_renvetecShareDrives == null)
                {
                    _renvetecShareDrives = LocalizationComponent.TranslateText("FolderSelect.RenvetecShareDrives");
                }

                return _renvetecShareDrives;
            }
        }

        #endregion

        #region Init

        // Use this for initialization
        void Start()
        {
            // Must exist before any choice or back press, because every other method reads the
            // stack.
            _pathList = new List<FolderInfo>();
            IsEmptyMessage.gameObject.SetActive(false);
            NoDeviceDisclaimer.gameObject.SetActive(false);

            _browseHelper = AbstractBrowsingHelper.Create(gameObject);
            // Network scanning starts before the first list build so that GetDevices can report
            // what the scan finds.
            _browseHelper.StartScanIpAdress();
            _currRefreshCoroutine = StartCoroutine(InitDeviceList());
        }

        /// <summary>
        /// With an empty stack this rebuilds the device list; otherwise it reloads the folder at
        /// the top of the stack.
        /// </summary>
        public void OnChoiceElementCoroutine()
        {
            if (!_pathList.Any())
            {
                if (_currRefreshCoroutine != null)
                {
                    StopCoroutine(_currRefreshCoroutine);
                }
                _currRefreshCoroutine = StartCoroutine(InitDeviceList());
                return;
            }
            if (_currRefreshCoroutine != null)
            {
                StopCoroutine(_currRefreshCoroutine);
            }
            _currRefreshCoroutine = StartCoroutine(RefreshList());
        }

        #region EntryPoint

        public IEnumerator InitDeviceList()
        {
            yield return StartCoroutine(InitDeviceListCoroutine());
        }

        /// <summary>
        /// The order matters: rows are cleared, local devices are awaited, the add button is
        /// appended and recorded as the last row, cached devices are inserted above it, and only
        /// then does network discovery start.
        /// </summary>
        private IEnumerator InitDeviceListCoroutine()
        {

            InitializeClassVar();
            _browseHelper.ResetCredentials();
            InitFolderSelectPopUp();
            CurrentPath.text = "";

            FoldersResult foldersResult = null;
            // Waits for the local device list, so local rows always come before the add button and
            // any discovered row.
            yield return StartCoroutine(_browseHelper.GetLocalDevices(result => { foldersResult = result; }));
            DirectoryValueComponent prevFolder = InstanciateManualAndLocalDevice(foldersResult);

            DirectoryValueComponent lastFolder = InstanciateAddManualDeviceButton(prevFolder);

            EndNavigationSetting(lastFolder);

            // Passed by ref so later inserts chain after the last cached row rather than after the
            // button.
            InstanciateFolderInCacheIfExist(ref prevFolder);

            if (_currRefreshCoroutine != null)
            {
                StopCoroutine(_currRefreshCoroutine);
            }

            // The lambda captures prevFolder and writes it back, so rows added by the callback
            // link below whatever row was added before them.
            _currRefreshCoroutine = StartCoroutine(_browseHelper.GetDevices(result => { prevFolder = InstanciateListDevices(result, prevFolder); }));
            // Focuses the first row at once, without waiting for discovery to finish.
            InitNavigation();
        }

        private void InitializeClassVar()
        {
            _currFirstElement = null;
            _lastElement = null;
            _indexLastFolder = 0;
            _folders = new List<FolderInfo>();
        }

        /// <summary>
        /// Unity's Destroy is deferred to the end of the frame, so the old rows are still children
        /// of the container during this call.
        /// </summary>
        private void InitFolderSelectPopUp()
        {
            foreach (var c in FolderPartContainer.transform)
            {
                Destroy(((Transform)c).gameObject);
            }

            Loading.SetActive(true);
            IsEmptyMessage.gameObject.SetActive(false);
        }

        /// <summary>
        /// Builds _folders front-first and then creates a row for each entry in order. For example,
        /// local A then B give [B, A]; manual devices are inserted at the front later, so they end
        /// up above the local ones.
        /// </summary>
        private DirectoryValueComponent InstanciateManualAndLocalDevice(FoldersResult foldersResult)
        {
            DirectoryValueComponent prevFolder;
            foreach (var folderInfo in foldersResult.Folders)
            {
                // Local devices are de-duplicated by Name.
                if (_folders.All(folder => folder.Name != folderInfo.Name))
                {
                    _folders.Insert(0, folderInfo);
                }
            }

            // Manual devices are read only when the shared configuration holds a credentials map.
            if (ZappitiBusiness.Instance.Configuration.Credentials != null)
            {
                AddManualDevice();
            }

            prevFolder = null;

            foreach (var f in _folders)
            {
                InstanciateDevices(ref prevFolder, f, null);
            }

            return prevFolder;
        }

        private void AddManualDevice()
        {
            // Takes credentials flagged as manual host names that are not yet listed, sorted by
            // key in descending order. Inserting each one at the front reverses that order: keys
            // C, B, A become [A, B, C, …].
            var listManual = ZappitiBusiness.Instance.Configuration.Credentials.Where(k => k.Value.IsHostNameManual && !_folders.Any(f => f.Name == k.Key)).OrderByDescending(k => k.Key).Select(k => k.Key).ToArray();
            foreach (string manual in listManual)
            {
                if (_folders.All(folder => folder.Name != manual))
                {
                    // A manual device becomes a Computer entry whose path is the host name after
                    // two backslashes.
                    _folders.Insert(0, FolderInfo.Create(manual, @"\\" + manual, FolderInfoType.Computer, BrowseStorageMethod.ByUnity, null));
                }
            }
        }

        /// <summary>
        /// The add-device button is linked below the last device row and returned as the new
        /// previous row.
        /// </summary>
        private DirectoryValueComponent InstanciateAddManualDeviceButton(DirectoryValueComponent prevFolder)
        {
            GameObject o = GUIHelper.Instanciate(DirectoryValuePrefab, FolderPartContainer);
            o.name = o.name + ".AddDevice";
            DirectoryValueComponent currFolder = o.GetComponentInChildren<DirectoryValueComponent>();
            currFolder.Parent = this;
            currFolder.Text.text = LocalizationComponent.TranslateText("FolderSelect.AddDevice");
            currFolder.ElementType = FolderSelectElementType.AddManualDevice;
            SetNavigation(currFolder, prevFolder, null);
            prevFolder = currFolder;
            return prevFolder;
        }

        /// <summary>
        /// Clears the button's down link so it is the bottom row, and records its index as the
        /// insert point for later devices.
        /// </summary>
        private void EndNavigationSetting(DirectoryValueComponent lastFolder)
        {
            if (lastFolder != null)
            {
                _lastElement = lastFolder;
                lastFolder.OnDown = null;
                lastFolder.InitNavigation();

                _indexLastFolder = lastFolder.transform.GetSiblingIndex();
            }
        }

        private void InstanciateFolderInCacheIfExist(ref DirectoryValueComponent prevFolder)
        {
            // get the previously cache
            if (ParentSetting.ListDevicesCache != null)
            {
                // add them before the last element
                foreach (var folderInfo in ParentSetting.ListDevicesCache.Folders)
                {
                    // Skips cached entries that _folders already contains.
                    if (!_folders.Contains(folderInfo))
                    {
                        _folders.Add(folderInfo);
                        prevFolder = InstanciateDeviceBeforeLast(prevFolder, folderInfo);
                    }
                }

                // stop loader
                Loading.SetActive(false);
            }
        }

        /// <summary>
        /// Merges one discovery result into the device list and the parent's cache. New devices are
        /// matched by Path, inserted above the add button, and appended to the cache. The first
        /// result becomes the cache object itself, keeping only the new folders.
        /// </summary>
        private DirectoryValueComponent InstanciateListDevices(FoldersResult foldersResult, DirectoryValueComponent prevFolder)
        {
            // check if all cache is empty
            if (_folders.Count == 0)
            {
                // The no-device notice appears only when nothing at all is shown yet; local,
                // manual or cached rows suppress it.
                if (foldersResult == null || (foldersResult != null && foldersResult.Folders.Count() == 0))
                {
                    Loading.SetActive(false);
                    NoDeviceDisclaimer.gameObject.SetActive(true);
                    return prevFolder;
                }
            }

            // stop the loader on error
            if (foldersResult == null || foldersResult.ErrorCode != Renvetec.Api.Common.ErrorCode.Success)
            {
                Loading.SetActive(false);
                return prevFolder;
            }

            // init var
            List<FolderInfo> listToInstanciate = new List<FolderInfo>();

            // add only unknown device from request
            AddFolderNotInstanciate(foldersResult, listToInstanciate);

            // add only new device AND refresh prevFolder value
            foreach (var folderInfo in listToInstanciate)
            {
                prevFolder = InstanciateDeviceBeforeLast(prevFolder, folderInfo);
            }

            // set the new folder in cache
            if (ParentSetting.ListDevicesCache != null)
            {
                var listFromCache = ParentSetting.ListDevicesCache.Folders.ToList();
                listFromCache.AddRange(listToInstanciate);
                ParentSetting.ListDevicesCache.Folders = listFromCache.ToArray();
            }
            else
            {
                // The result object is reused as the cache, and its Folders array is cut down to
                // the devices that were new in this pass.
                ParentSetting.ListDevicesCache = foldersResult;
                ParentSetting.ListDevicesCache.Folders = listToInstanciate.ToArray();
            }

            // stop the loader
            Loading.SetActive(false);
            return prevFolder;
        }

        private void AddFolderNotInstanciate(FoldersResult foldersResult, List<FolderInfo> listToInstanciate)
        {
            // search if device is visible of from the cache
            foreach (var folder in foldersResult.Folders)
            {
                // Discovered devices are de-duplicated by Path, unlike local and manual ones,
                // which use Name.
                if (!_folders.Any(i => i.Path == folder.Path))
                {
                    // add unknow device to display
                    listToInstanciate.Add(folder);
                    _folders.Add(folder);
                }
            }
        }

        /// <summary>
        /// Example: two local rows at indices 0 and 1 and the button at 2. The first discovered row
        /// goes to index 2 and pushes the button to 3; the index becomes 3, so the next row lands
        /// above the button again.
        /// </summary>
        private DirectoryValueComponent InstanciateDeviceBeforeLast(DirectoryValueComponent prevFolder, FolderInfo folder)
        {
            this.InstanciateDevices(ref prevFolder, folder, _lastElement).transform.SetSiblingIndex(_indexLastFolder);
            _indexLastFolder += 1;
            return prevFolder;
        }

        /// <summary>
        /// Creates one device row, links it between prevFolder and nextFolder, and advances
        /// prevFolder through the ref to the new row.
        /// </summary>
        private GameObject InstanciateDevices(ref DirectoryValueComponent prevFolder, FolderInfo folder, DirectoryValueComponent nextFolder)
        {
            GameObject o = GUIHelper.Instanciate(DirectoryValuePrefab, FolderPartContainer);
            o.name = folder.ToString();
            DirectoryValueComponent currFolder = o.GetComponentInChildren<DirectoryValueComponent>();
            Credential currentCredential = ZappitiBusiness.Instance.Configuration.GetCredential(folder.Name);
            // Only devices whose stored credential is marked as a manual host name can be deleted.
            currFolder.deletable = currentCredential != null && currentCredential.IsHostNameManual;
            currFolder.Parent = this;
            currFolder.SetTextFromPath(folder);
            SetNavigation(currFolder, prevFolder, nextFolder);
            prevFolder = currFolder;
            return o;
        }
        #endregion


        #region ChoiceDevice / RefreshList

        /// <summary>
        /// Stops any pending choice so that only the newest selection is pushed onto the stack.
        /// </summary>
        public void OnChoiceElemenCoroutine(FolderInfo path)
        {
            if (_currCoroutine != null)
                StopCoroutine(_currCoroutine);
            _currCoroutine = StartCoroutine(OnChoiceElement(path));
        }


        private IEnumerator OnChoiceElement(FolderInfo pathKeeper)
        {
            // The entry is pushed before the refresh starts, because RefreshList reads only the
            // stack.
            _pathList.Add(pathKeeper);
            if (_currRefreshCoroutine != null)
            {
                StopCoroutine(_currRefreshCoroutine);
            }

            yield return null;

            // Stores the handle and waits on it in one step, so OnChoiceElementCoroutine and
            // OnPreviousPress can stop this refresh.
            yield return _currRefreshCoroutine = StartCoroutine(RefreshList());
        }

        /// <summary>
        /// Rebuilds the rows for the top of the stack: it clears the rows, checks credentials for
        /// that entry type, sets the path label, fetches the folders, and builds a row for each
        /// one.
        /// </summary>
        private IEnumerator RefreshList()
        {
            var path = _pathList.LastOrDefault();
            if (path == null)
            {
                yield break;
            }

            {
                _currFirstElement = null;
                _lastElement = null;

                {
                    NoDeviceDisclaimer.gameObject.SetActive(false);
                    IsEmptyMessage.gameObject.SetActive(false);
                }

                Loading.SetActive(true);

                foreach (var firstFolder in FolderPartContainer.transform)
                {
                    Destroy(((Transform)firstFolder).gameObject);
                }

                // The first entry decides whether the whole path is browsed as the dedicated
                // storage-share type; it is non-null here because the stack holds at least one
                // entry.
                var isRenvetecShare = _pathList.FirstOrDefault().FolderInfoType == FolderInfoType.RenvetecStorageFolder;
                if (path.FolderInfoType == FolderInfoType.Computer)
                {
                    bool valid = false;
                    // On the storage-share path the credential test result is not acted on; on any
                    // other path a failed test opens the credential popup and stops, leaving the
                    // rows cleared and the loader showing.
                    yield return StartCoroutine(_browseHelper.TestCredentials(path, r => valid = r));

                    if (!isRenvetecShare)
                    {
                        if (!valid)
                        {
                            AskCredentials();
                            yield break;
                        }
                        _browseHelper.SaveCredentials(path.Name);
                    }
                }

                if (path.FolderInfoType == FolderInfoType.SmbDevice)
                {
                    // Starts as Failed, so a check that never reports leads to the credential
                    // prompt.
                    MountErrorCode mountErrorCode = MountErrorCode.Failed;
                    yield return StartCoroutine(_browseHelper
                        .CheckIfCredentialAreValidForThisSharedFolder(_pathList, result => mountErrorCode = result));
                    if (mountErrorCode != MountErrorCode.Mounted)
                    {
                        AskCredentials();
                        yield break;
                    }
                    // Valid credentials are saved under the share path, and also under the nearest
                    // Computer entry in the stack.
                    _browseHelper.SaveCredentials(path.Path);

                    var deviceDetail = _pathList.LastOrDefault(k => k.FolderInfoType == FolderInfoType.Computer);
                    if (deviceDetail != null)
                    {
                        _browseHelper.SaveCredentials(deviceDetail.Name);
                    }
                }

                if ((path.FolderInfoType == FolderInfoType.NfsShare) ||
                    (path.FolderInfoType == FolderInfoType.SmbDevice))
                {
                    // An SmbShare entry's name is replaced in preference to a Computer entry's, so
                    // the label shows display strings instead of raw host names.
                    FolderInfo device = _pathList.FirstOrDefault(k => k.FolderInfoType == FolderInfoType.SmbShare);
                    FolderInfo computer = _pathList.FirstOrDefault(k => k.FolderInfoType == FolderInfoType.Computer);
                    if (device != null)
                    {
                        CurrentPath.text = path.Path.Replace(device.Name, device.ToString());
                    }
                    else if (computer != null)
                    {
                        CurrentPath.text = path.Path.Replace(computer.Name, computer.ToString());
                    }
                    else
                    {
                        CurrentPath.text = path.Path;
                    }
                }
                else
                {
                    // Example: entries whose display strings are "PC" and "Docs" give the label
                    // PC\Docs.
                    CurrentPath.text = string.Join(@"\", _pathList.Select(k => k.ToString()).ToArray());
                }

                {
                    FoldersResult resultFolder = null;
                    if (_currCoroutine != null)
                    {
                        StopCoroutine(_currCoroutine);
                    }

                    // The folder fetch takes over _currCoroutine, so a new choice or confirm can
                    // stop it.
                    yield return _currCoroutine = StartCoroutine(_browseHelper.GetFolders(_pathList, result => resultFolder = result));

                    // A missing result builds no rows and shows no empty message; the loader is
                    // still hidden below.
                    if (resultFolder != null && resultFolder.Folders != null)
                    {
                        // Rows follow NaturalComparer's order, not the order the helper returned.
                        resultFolder.Folders = NaturalComparer.Sort(resultFolder.Folders);
                        DirectoryValueComponent lastElement = null;
                        DirectoryValueComponent currFolder = null;
                        // The add-folder row goes first and, having no row above it, becomes the
                        // focused row. Its label ends with the last path segment, for example
                        // Movies for \\HOST\Movies.
                        if (IsConfirmButtonVisible(path))
                        {
                            GameObject o = GUIHelper.Instanciate(DirectoryValuePrefab, FolderPartContainer);

                            currFolder = o.GetComponentInChildren<DirectoryValueComponent>();
                            currFolder.Parent = this;
                            currFolder.ElementType = FolderSelectElementType.AddSettingsFolder;
                            currFolder.Text.text =
                                LocalizationComponent.TranslateText("FolderSelect.AddSettingsFolder") + " " +
                                System.IO.Path.GetFileName(path.Path);
                            SetNavigation(currFolder, null, null);

                            lastElement = currFolder;
                            Instantiate(Separator, FolderPartContainer.transform);
                        }

                        // Each folder row is chained under the previous row; with no confirm row,
                        // the first folder row becomes the focused one.
                        for (int i = 0; i < resultFolder.Folders.Length; i++)
                        {
                            GameObject o = GUIHelper.Instanciate(DirectoryValuePrefab, FolderPartContainer);

                            currFolder = o.GetComponentInChildren<DirectoryValueComponent>();
                            currFolder.Parent = this;
                            currFolder.SetTextFromPath(resultFolder.Folders[i]);
                            SetNavigation(currFolder, lastElement, null);
                            lastElement = currFolder;
                        }

                        // The bottom row loses its down, left and right links so that navigation
                        // stops there.
                        if (lastElement != null)
                        {
                            _lastElement = lastElement;
                            lastElement.OnRight = null;
                            lastElement.OnLeft = null;
                            lastElement.OnDown = null;
                            lastElement.InitNavigation();
                        }

                        if (path.FolderInfoType == FolderInfoType.RenvetecStorageFolder)
                        {
                            IsEmptyMessage.text = LocalizationComponent.TranslateText("FolderSelect.RenvetecShareEmpty");
                        }
                        else if (isRenvetecShare && path.FolderInfoType == FolderInfoType.Computer)
                        {
                            IsEmptyMessage.text =
                                LocalizationComponent.TranslateText("FolderSelect.RenvetecShareDeviceEmpty");
                        }
                        else
                        {
                            IsEmptyMessage.text = LocalizationComponent.TranslateText("FolderSelect.EmptyDisclaimer");
                        }

                        // The confirm row counts as a row, so an empty NFS share or SMB device
                        // shows the confirm row but not the empty message.
                        IsEmptyMessage.gameObject.SetActive(lastElement == null);
                    }

                    InitNavigation();
                    Loading.SetActive(false);
                }
            }
        }
        #endregion

        #region CredentialWindow
        private void AskCredentials()
        {
            StartCoroutine(ShowAskCredentialsWindow());
        }
        /// <summary>
        /// The popup loads asynchronously and is prefilled with the helper's current user and
        /// stored password. Confirming stores the new credentials and reruns RefreshList for the
        /// same stack top. Losing focus calls OnPreviousPress, which pops the entry that failed.
        /// </summary>
        private IEnumerator ShowAskCredentialsWindow()
        {
            // Error messages are cleared first only when credentials have not yet been set by this
            // popup.
            if (!_browseHelper.IsSet)
            {
                BrowsingErrorMessage.ClearErrorMessages();
            }
            BrowsingErrorMessage.DisplayAllErrorMessages();
            PopupFolderAdvancedSmbNfsComponent popupCredential = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<PopupFolderAdvancedSmbNfsComponent>("ContextualViews/Settings/FolderSelect/PopupAdvancedSmbNfs", ZappitiController.Instance.CanvasGrid, result => { popupCredential = result; }));

            if (popupCredential == null)
            {
                yield break;
            }

            popupCredential.InitTextField(_browseHelper.User, _browseHelper.CryptedPassword);
            popupCredential.OnConfirm.AddListener(() =>
            {
                _browseHelper.IsSet = true;
                BrowsingErrorMessage.ClearErrorMessages();
                _browseHelper.User = popupCredential.UserResult;
                _browseHelper.CryptedPassword = CryptoHelper.Encrypt(popupCredential.PasswordResult, "ENCRYPTION_KEY_PLACEHOLDER");
                // Detached before the popup closes, so closing after a confirm does not also
                // trigger a back press.
                popupCredential.GetComponent<ViewComponent>().OnFocusOut = null;

                if (_currRefreshCoroutine != null)
                {
                    StopCoroutine(_currRefreshCoroutine);
                }

                _currRefreshCoroutine = StartCoroutine(RefreshList());
            });
            popupCredential.GetComponent<ViewComponent>().OnFocusOut.AddListener(OnPreviousPress);
        }
        
        #endregion


        #region AddFolder
        /// <summary>
        /// Only NFS shares and SMB devices can be added as folders.
        /// </summary>
        private bool IsConfirmButtonVisible(FolderInfo path)
        {
            switch (path.FolderInfoType)
            {
                case FolderInfoType.NfsShare:
                case FolderInfoType.SmbDevice:
                    return true;
            }

            return false;
        }

        public void OnAddDevicePress()
        {
            StartCoroutine(ShowAddDeviceCoroutine());
        }
        /// <summary>
        /// Confirming with a non-empty address pushes a Computer entry for it, upper-cased (for
        /// example "nas" becomes "NAS" with path \\NAS). An empty address, or losing focus, goes
        /// back; with an empty stack this closes the whole popup.
        /// </summary>
        private IEnumerator ShowAddDeviceCoroutine()
        {
            PopupFolderAdvancedAddDeviceComponent popupCredential = null;
            yield return StartCoroutine( Prefabs.Instance.InstanciateAssetBundleView<PopupFolderAdvancedAddDeviceComponent>("ContextualViews/Settings/FolderSelect/PopupAdvancedAddDevice", ZappitiController.Instance.CanvasGrid, result => { popupCredential = result; }));
            if (popupCredential == null)
            {
                throw new System.Exception();
            }

            InitPopupListener(popupCredential);
        }

        private void InitPopupListener(PopupFolderAdvancedAddDeviceComponent popupCredential)
        {
            popupCredential.OnConfirm.AddListener(() =>
            {
                if (_currCoroutine != null)
                {
                    StopCoroutine(_currCoroutine);
                }
                popupCredential.GetComponent<ViewComponent>().OnFocusOut = null;
                if (!string.IsNullOrEmpty(popupCredential.Ip.text))
                {
                    var ipToUpper = popupCredential.Ip.text.ToUpperInvariant();
                    FolderInfo folder = FolderInfo.Create(ipToUpper, @"\\" + ipToUpper, FolderInfoType.Computer, BrowseStorageMethod.ByUnity, null);
                    _currCoroutine = StartCoroutine(OnChoiceElement(folder));
                }
                else
                {
                    OnPreviousPress();
                }
            });
            popupCredential.GetComponent<ViewComponent>().OnFocusOut.AddListener(OnPreviousPress);
        }
        #endregion

        #region Add Settings Folder

        public void OnConfirmPress()
        {
            BrowsingErrorMessage.ClearErrorMessages();
            if (_currCoroutine != null)
                StopCoroutine(_currCoroutine);
            _currCoroutine = StartCoroutine(OnConfirmPressCoroutine());
        }


        /// <summary>
        /// Picks FolderShareType from the stack: if any SmbShare entry is present, the type depends
        /// on whether the top entry was browsed through GTK; otherwise a Unity-browsed top entry
        /// gives SmbShareViaUnity and any other gives SmbShare.
        /// </summary>
        private IEnumerator OnConfirmPressCoroutine()
        {
            var currFolder = _pathList.LastOrDefault();
            if (currFolder == null)
            {
                yield break;
            }

            if (_pathList.Any(k => k.FolderInfoType == FolderInfoType.SmbShare))
            {
                if (currFolder.BrowseStorageMethod == BrowseStorageMethod.ByGTK)
                {
                    FolderShareType = FolderShareType.UnknowFromGTK;
                }
                else
                {
                    FolderShareType = FolderShareType.UnknowFromUnity;
                }
            }
            else
            {
                if (currFolder.BrowseStorageMethod == BrowseStorageMethod.ByUnity)
                {
                    this.FolderShareType = FolderShareType.SmbShareViaUnity;
                }
                else
                {
                    this.FolderShareType = FolderShareType.SmbShare;
                }
            }

            // Folder is built by the helper from the whole stack, not only from its top entry.
            Folder = _browseHelper.GetFolderFromCurrentPath(_pathList);

            
            Path = null;
            OnConfirm?.Invoke();

            Destroy(ParentPopup);
        }

        public void OnConfirmFilePress(string path)
        {
            Folder = null;
            this.Path = path;
            OnConfirm?.Invoke();
            Destroy(ParentPopup);
        }
        #endregion

        /// <summary>
        /// Leaving a Computer resets credentials and leaving an SMB device clears the helper's
        /// contextual path before the entry is popped. With an empty stack the popup is destroyed.
        /// Either way the list is rebuilt afterwards, and the refresh later replaces the label set
        /// here.
        /// </summary>
        public void OnPreviousPress()
        {
            var currFolder = _pathList.LastOrDefault();
            if (currFolder != null)
            {
                if (currFolder.FolderInfoType == FolderInfoType.Computer)
                {
                    _browseHelper.ResetCredentials();
                }
                else if (currFolder.FolderInfoType == FolderInfoType.SmbDevice)
                {
                    _browseHelper.ContextualPath = null;
                }
                _pathList.Remove(currFolder);
                CurrentPath.text = currFolder.Path;
            }
            else
            {
                Destroy(ParentPopup);
            }

            OnChoiceElementCoroutine();
        }

        #region navigation
        private void InitNavigation()
        {
            if (_currFirstElement != null)
            {
                EventSystem.current.SetSelectedGameObject(_currFirstElement.gameObject);
            }
        }

        /// <summary>
        /// Links rows through OnUp and OnDown Selectables and clears left and right. A row with no
        /// previous row becomes the focused row only if none is set yet. With a next row, the
        /// current row is spliced in between: previous down, current up and down, next up.
        /// </summary>
        private void SetNavigation(DirectoryValueComponent current, DirectoryValueComponent previous, DirectoryValueComponent next)
        {
            if (previous == null)
            {
                if (_currFirstElement == null)
                {
                    _currFirstElement = current.GetComponent<Selectable>();
                }
                current.OnUp = null;
                current.OnLeft = null;
                current.OnRight = null;

                // A device listed with no row above it (no local device) is linked to the add
                // button below it too.
                if (next != null)
                {
                    current.OnDown = next.GetComponent<Selectable>();
                    next.OnUp = current.GetComponent<Selectable>();
                    next.InitNavigation();
                    current.InitNavigation();
                }
            }
            else
            {
                previous.OnDown = current.GetComponent<Selectable>();
                previous.InitNavigation();

                if (next != null)
                {
                    current.OnDown = next.GetComponent<Selectable>();

                    next.OnUp = current.GetComponent<Selectable>();
                    next.InitNavigation();

                }

                current.OnUp = previous.GetComponent<Selectable>();
                current.OnLeft = null;
                current.OnRight = null;
                current.InitNavigation();
            }
        }

        /// <summary>
        /// Same chaining for file rows: a first row keeps no up link, and any other row links to
        /// prec both ways; left and right links are left as they are.
        /// </summary>
        private void SetNavigation(FileValueComponent curr, FileValueComponent prec, bool isFirst)
        {
            if (isFirst)
            {
                if (_currFirstElement == null)
                {
                    _currFirstElement = curr.GetComponent<Selectable>();
                }
                curr.OnUp = null;
            }
            else
            {
                prec.OnDown = curr.GetComponent<Selectable>();
                prec.InitNavigation();
                curr.OnUp = prec.GetComponent<Selectable>();
            }

        }
        #endregion

        /// <summary>
        /// Destroying this component also tears down the popup that hosts it.
        /// </summary>
        public void OnDestroy()
        {
            Destroy(ParentPopup);
        }

    }
    #endregion
}
