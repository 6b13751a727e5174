/*
 * Implements folder browsing on macOS by combining file-system reads, mounted volumes and
 * shell-call helpers. Its coroutines build FolderInfo lists and hand them to a callback: fixed
 * roots plus hosts of mounted volumes, hosts found by resolving IP addresses on the network, SMB
 * shares of a host, and folder or file contents read locally or through a client request. Paths
 * move between two forms, mount points under the mount target and \\host\share names, through
 * GetOriginalPath and ChangePathToVolume. A successful TestCredential stores the account in User
 * and CryptedPassword for later GetFolders calls, and GetFolders caches a share's mount root in
 * ContextualPath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.FolderMobile;
using Assets.Scripts.Helpers.MacHelpers;
using Assets.Scripts.Helpers.PathHelpers;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Helpers.BrowsingHelpers
{
    public class OsxBrowsingHelper : AbstractBrowsingHelper
    {
        #region Override Methods

        /// <summary>
        /// Builds the root list: two fixed entries for shared and local drives, then one
        /// network-device entry per host found among mounted volumes, each with a \\name path. The
        /// callback is invoked before the coroutine's first yield, so callers get the result
        /// immediately.
        /// </summary>
        public override IEnumerator GetLocalDevices(Action<FoldersResult> onGetDevicesCompleted)
        {
            FoldersResult    result  = null;
            List<string>     devices = new List<string>();
            List<FolderInfo> folders = new List<FolderInfo>
            {
                FolderInfo.Create(FolderSelectComponent.RenvetecShareDrives, "", FolderInfoType.Renvetec,
                 BrowseStorageMethod.DefaultPath, null),
                FolderInfo.Create(FolderSelectComponent.LocalDrives, "", FolderInfoType.LocalDevice,
                 BrowseStorageMethod.DefaultPath, null)
            };

            foreach (string device in devices)
            {
                folders.Add(new FolderInfo
                {
                    BrowseStorageMethod = BrowseStorageMethod.DefaultPath,
                    FolderInfoType      = FolderInfoType.NetworkDevice,
                    Name                = device,
                    Path                = "\\\\" + device
                });
            }

            // Each directory under the mount target is resolved back to the source it was mounted
            // from, and local disk mounts (sources under \dev\disk) are skipped.
            foreach (DirectoryInfo volume in new DirectoryInfo(OSXSystemCallsHelper.MountTarget).GetDirectories())
            {
                string originalPath = GetOriginalPath(volume.FullName);

                if (originalPath.StartsWith(@"\dev\disk"))
                {
                    continue;
                }

                string[] splitPath   = originalPath.Split(new[] {'/', '\\'}, StringSplitOptions.RemoveEmptyEntries).First().Split(new[] {'@'}, StringSplitOptions.RemoveEmptyEntries);
                string   deviceName = splitPath.Last();
                // Several shares mounted from one server still produce a single host entry.
                if (!folders.Any(folder => folder.Name == deviceName))
                {
                    folders.Add(new FolderInfo
                    {
                        BrowseStorageMethod = BrowseStorageMethod.DefaultPath,
                        FolderInfoType      = FolderInfoType.NetworkDevice,
                        Name                = deviceName,
                        Path                =  "\\\\" + deviceName
                    });
                }
            }

            result = new FoldersResult {ErrorCode = ErrorCode.Success, Folders = folders.ToArray()};

            // The array is copied into a fresh result; an empty list is passed on as an empty
            // array, not null.
            List<FolderInfo> list = new List<FolderInfo>();
            if (result.Folders != null && result.Folders.Length > 0)
            {
                list.AddRange(result.Folders);
            }

            FoldersResult         foldersResult         = new FoldersResult { ErrorCode = ErrorCode.Success, Folders = list.ToArray() };

            onGetDevicesCompleted(foldersResult);
            yield break;
        }

        /// <summary>
        /// Credentials count as valid when listing the device's shares with them yields at least
        /// one share. On success they become User and CryptedPassword for later requests. Without a
        /// callback nothing is tested.
        /// </summary>
        public override IEnumerator TestCredential(FolderInfo path, string username, string cryptedPassword,
                                                   Action<bool>  onResult)
        {
            if (onResult == null)
            {
               yield break;
            }

            FolderInfo[] result = null;
            // The share listing calls back before the coroutine it runs in ends, so result is set
            // by the time this coroutine resumes.
            yield return StartCoroutine(GetSmbShares(path.Name, username, cryptedPassword, path.Workgroup,
             shares =>
             {
                 result = shares;
             }));

            if (result != null && result.Length > 0)
            {
                User = username;
                CryptedPassword = cryptedPassword;
                onResult(true);
            }
            else
            {
                onResult(false);
            }
        }

        /// <summary>
        /// Host discovery runs on a worker thread through ThreadedMethod, and the coroutine waits
        /// for it before passing the result on. If discovery threw, that result has a failed code
        /// and null folders.
        /// </summary>
        public override IEnumerator GetDevices(Action<FoldersResult> onGetDevicesCompleted)
        {
            FoldersResult result = null;
            ThreadedMethod threaded = new ThreadedMethod(() =>
            {
                result = GetNetworkDevices();
            }, null);

            yield return StartCoroutine(threaded.WaitThreadOver());
            onGetDevicesCompleted(result);
        }

        public override IEnumerator GetFolders(List<FolderInfo> pathList, Action<FoldersResult> onRefreshCompleted)
        {
            FoldersResult resultFolder = null;
            // Only the last entry of the path list is listed; earlier entries are checked only for
            // a share-folder ancestor or to find the owning network device.
            FolderInfo    folderParam  = pathList.LastOrDefault();
            if (folderParam != null)
            {
                // Unicode normalization keeps later string comparisons and prefix replacements
                // consistent.
                folderParam.Path = folderParam.Path.Normalize();
            }

            // For a network device, shares come from up to three sources, each skipping names
            // already present. These are the client's share list (not on the cloud), local disk
            // volumes when the device is this machine, and the smbutil listing. The shared folder
            // stored with the device's saved credential is added last.
            if (folderParam.FolderInfoType == FolderInfoType.NetworkDevice)
            {
                List<FolderInfo> result = new List<FolderInfo>();

                // Credential check is skipped when on the cloud
                if (!ZappitiBusiness.Instance.IsZappitiCloud)
                {
                    // Only SMB share entries from the client's answer are kept.
                    yield return StartCoroutine(ZappitiClient.GetFolderRequest(folderParam.Path.Normalize(), User, folderParam.Name, folderParam.Workgroup, CryptedPassword, k =>
                                                {
                                                    if (k != null && k.Folders != null)
                                                    {
                                                        result.AddRange(k.Folders.Where(folder => folder.FolderInfoType == FolderInfoType.SmbShare));
                                                    }
                                                }));
                }

                foreach (DirectoryInfo directory in new DirectoryInfo("/Volumes").GetDirectories())
                {
                    var mountedVolume = GetOriginalPath(directory.FullName);
                    // Local disk volumes are listed only when the selected device's path is \\
                    // plus this machine's NetBIOS name, e.g. \\MYMAC when that name is MYMAC.
                    if (folderParam.Path == @"\\" + GetNetbiosName() && mountedVolume.StartsWith(@"\dev\disk"))
                    {
                        result.Add(new FolderInfo
                        {
                            BrowseStorageMethod = BrowseStorageMethod.DefaultPath,
                            FolderInfoType      = FolderInfoType.SmbShare,
                            Name                = directory.Name,
                            Path                = directory.FullName.Normalize()
                        });
                    }
                }

                foreach (string folder in GetNetworkDevicesSharedFolders(folderParam.Path, User, CryptedPassword))
                {
                    // A share already reported by the client or by the volume loop is not added a
                    // second time.
                    if (!result.Any(f => f.Name == folder))
                    {
                        result.Add(new FolderInfo
                        {
                            BrowseStorageMethod = BrowseStorageMethod.DefaultPath,
                            FolderInfoType      = FolderInfoType.LocalFolder,
                            Name                = folder,
                            Path                = folderParam.Path.Normalize() + "\\" + folder
                        });
                    }
                }

                if (ZappitiBusiness.Instance.Configuration.Credentials != null)
                {
                    // Saved credentials are keyed by device name; TryGetValue leaves credential
                    // null when none is stored, and then nothing is added.
                    ZappitiBusiness.Instance.Configuration.Credentials.TryGetValue(folderParam.Name, out Credential  credential);
                    if (credential != null && !string.IsNullOrEmpty(credential.SharedFolder) && !result.Any(folder => folder.Name == credential.SharedFolder))
                    {
                        result.Add(FolderInfo.Create(credential.SharedFolder, folderParam.Path + "\\" + credential.SharedFolder, FolderInfoType.LocalFolder, BrowseStorageMethod.DefaultPath, null));
                    }
                }

                resultFolder = new FoldersResult {ErrorCode = ErrorCode.Success, Folders = result.ToArray()};
            }
            else if (folderParam.FolderInfoType == FolderInfoType.LocalDevice)
            {
                // For the local-device root, drive entries are listed directly.
                resultFolder = new FoldersResult {ErrorCode = ErrorCode.Success, Folders = GetDrives().ToArray()};
            }
            else if (folderParam.FolderInfoType == FolderInfoType.Renvetec)
            {
                yield return StartCoroutine(GetRenvetecShareDevices(result => { resultFolder = result; }));
            }
            else if (pathList.Any(k => k.FolderInfoType == FolderInfoType.LocalFolder))
            {
                // The share is mounted only while no mount root is cached; a null result leaves
                // the cache empty, so the next call tries again.
                if (ContextualPath == null)
                {
                    ContextualPath = OsxPathHelper.MountVolume(folderParam.Path, User, CryptedPassword);

                    if (!string.IsNullOrEmpty(ContextualPath))
                    {
                        ContextualPath += @"/";
                    }
                }

                if (ContextualPath != null)
                {
                    string[] splitPath = folderParam.Path.Split(new[] {'\\', '/'}, StringSplitOptions.RemoveEmptyEntries);
                    // Worked example: \\server\share\movies\hd splits into server, share, movies,
                    // hd. Skip(2) gives "movies/hd", which is appended to the cached root, e.g. R/
                    // gives R/movies/hd.
                    string   path      = ContextualPath + string.Join("/", splitPath.Skip(2).ToArray());

                    Debug.LogError(folderParam.Path);
                    resultFolder = new FoldersResult
                    {
                        ErrorCode = ErrorCode.Success, Folders = GetLocalFolders(path).ToArray()
                    };

                    // For the example above the replacement is \\server\share\, so a returned path
                    // R/movies/hd/x becomes \\server\share\movies\hd\x once the root is swapped
                    // and the slashes are flipped.
                    string replacement = $@"\\{string.Join(@"\", splitPath.Take(2).ToArray())}\";

                    if (resultFolder.Folders != null)
                    {
                        foreach (FolderInfo folder in resultFolder.Folders)
                        {
                            folder.Path = folder.Path.Replace(ContextualPath, replacement).Replace("/", @"\").Normalize();
                        }
                    }
                }
            }
            else if (folderParam.BrowseStorageMethod == BrowseStorageMethod.LocalFilePath)
            {
                // The client request needs the owning device, taken from the first network-device
                // entry in the path list, or null if there is none.
                string deviceName = pathList.Where(k => k.FolderInfoType == FolderInfoType.NetworkDevice).Select(k => k.Name).FirstOrDefault();

                yield return StartCoroutine(ZappitiClient.GetFolderRequest(folderParam.Path, User, deviceName, folderParam.Workgroup, CryptedPassword, k => resultFolder = k));
            }
            else
            {
                // Any other entry is read straight from the local file system.
                resultFolder = new FoldersResult
                {
                    ErrorCode = ErrorCode.Success, Folders = GetLocalFolders(folderParam.Path).ToArray()
                };
            }

            if (resultFolder != null && resultFolder.Folders != null)
            {
                string replacement = null;
                foreach (FolderInfo folder in resultFolder.Folders)
                {
                    if (folder.Path.StartsWith(OSXSystemCallsHelper.MountTarget))
                    {
                        replacement = GetOriginalPath(folder.Path);
                        // Local disk mounts keep their mount-target path.
                        if (replacement != null && !replacement.StartsWith(@"\dev\disk"))
                        {
                            if (replacement.Contains("@"))
                            {
                                string[] splitUsername = replacement.Split(new[] {'@'}, StringSplitOptions.RemoveEmptyEntries);
                                replacement = @"\\" + string.Join("/", splitUsername.Skip(1).ToArray());
                            }

                            folder.Path = replacement;
                        }
                    }
                }
            }

            onRefreshCompleted(resultFolder);
        }

        public override IEnumerator GetFiles(List<FolderInfo> pathlist, string[] extensions,
                                             Action<FilesResult> onRefreshCompleted)
        {
            FilesResult resultFile = null;
            FolderInfo  folderInfo = pathlist.LastOrDefault();

            // Files are always fetched through the client request for the last path entry,
            // filtered by the given extensions.
            yield return StartCoroutine(ZappitiClient.GetFilesRequest(folderInfo.Path, extensions,
                                               k => { resultFile = k; }));

            onRefreshCompleted(resultFile);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Lists a host's shares through smbutil and reports each distinct name as a local-folder
        /// entry whose path is the host path, a backslash and the name. A failed listing yields an
        /// empty array, and the callback fires before the coroutine's first yield.
        /// </summary>
        protected override IEnumerator GetSmbShares(string path, string username, string password, string workgroup, Action<FolderInfo[]> onResult)
        {
            List<FolderInfo> shares = new List<FolderInfo>();

            foreach (string resultFolder in GetNetworkDevicesSharedFolders(path, username, password))
            {
                if (!shares.Any(f => f.Name == resultFolder))
                {
                    shares.Add(new FolderInfo
                    {
                        BrowseStorageMethod = BrowseStorageMethod.DefaultPath,
                        FolderInfoType      = FolderInfoType.LocalFolder,
                        Name                = resultFolder,
                        Path                = path.Normalize() + "\\" + resultFolder
                    });
                }
            }

            if (onResult != null)
            {
                onResult(shares.ToArray());
            }

            yield break;
        }

        #endregion
        #region Private Methods
    /// <summary>
    /// Reduces each drive path to its first component, drops duplicates and offers each as a share
    /// entry whose name and path are equal. Any failure is logged and yields an empty array.
    /// </summary>
    private FolderInfo[] GetDrives()
        {
            try
            {
                string[]     drives  = DirectoryHelper.GetDrives();
                List<string> devices = new List<string>();

                for (int i = 0; i < drives.Length; i++)
                {
                    if (drives[i] != null)
                    {
                        devices.Add(SplitAndTrim(drives[i]));
                    }
                }

                return devices.Distinct().Select(k => FolderInfo.Create(k, k, FolderInfoType.SmbShare, BrowseStorageMethod.DefaultPath, null)).ToArray();
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
                return new FolderInfo[0];
            }
        }

        private FolderInfo[] GetLocalFolders(string path)
        {
            List<FolderInfo> result = new List<FolderInfo>();

            // A path ending in ':' gets a separator appended so a bare drive name is read as its
            // root.
            if (path.EndsWith(":"))
            {
                path = path + Path.DirectorySeparatorChar;
            }

            foreach (string folder in Directory.GetDirectories(path))
            {
                // Hidden directories are left out; file-system exceptions here propagate to the
                // caller.
                if ((File.GetAttributes(folder) & FileAttributes.Hidden) != FileAttributes.Hidden)
                {
                    FileInfo fileInfo = new FileInfo(folder);
                    result.Add(FolderInfo.Create(fileInfo.Name, folder, FolderInfoType.Default, BrowseStorageMethod.DefaultPath, null));
                }
            }

            return result.ToArray();
        }

        private FoldersResult GetNetworkDevices()
        {
            List<FolderInfo> folders = new List<FolderInfo>();
            // Starts as success with an empty array, so a network with no named hosts still
            // reports success.
            FoldersResult    result  = new FoldersResult { ErrorCode = ErrorCode.Success, Folders = new FolderInfo[0] };
            try
            {
                foreach (string ip in GetIpOnNetwork())
                {
                    string host = GetHostNameFromIp(ip);
                    // Addresses that resolve to no name are dropped, and each host name appears
                    // once.
                    if (!string.IsNullOrEmpty(host) && !folders.Any(Folder => Folder.Name == host))
                    {
                        folders.Add(new FolderInfo
                        {
                            BrowseStorageMethod = BrowseStorageMethod.DefaultPath,
                            FolderInfoType      = FolderInfoType.NetworkDevice,
                            Name                = host,
                            Path                = string.Format(@"\\{0}", host).Normalize()
                        });
                    }
                }

                if (folders.Any())
                {
                    result.Folders = folders.ToArray();
                }
            }
            catch (Exception ex)
            {
                // On any exception the result reports failure with null folders rather than an
                // empty list.
                Debug.LogException(ex);
                result.ErrorCode = ErrorCode.Failed;
                result.Folders   = null;
                return result;
            }

            return result;
        }

        private List<string> GetIpOnNetwork()
        {
            List<string>       addresses = new List<string>();
            List<string> systemCallResult = OSXSystemCallsHelper.GetIpListOnNetwork();
            if (systemCallResult != null)
            {
                foreach (string address in systemCallResult)
                {
                    string cleanedIp = address.Trim(new[] {'(', ')'});
                    if (!addresses.Contains(cleanedIp))
                    {
                        addresses.Add(cleanedIp);
                    }
                }
            }

            return addresses;
        }

        private string GetHostNameFromIp(string ip)
        {
            string host = null;
            List<string> answer = OSXSystemCallsHelper.GetHostNameFromIp(ip);

            if (answer != null)
            {
                // Only the first token of the lookup reply is used.
                host = answer.FirstOrDefault();
            }

            if (!string.IsNullOrEmpty(host))
            {
                // A first word of "denied:", "timed" or "route" marks a failed lookup, which
                // yields no host.
                if (host.ToLowerInvariant().Equals("denied:") || host.ToLowerInvariant().Equals(@"timed") || host.ToLowerInvariant().Equals("route"))
                {
                    host = null;
                }
            }

            return host;
        }

        private List<string> GetNetworkDevicesSharedFolders(string deviceName, string user, string password)
        {
            List<string> folders = new List<string>();
            try
            {
                List<string> rawFolderList = new List<string>();
                // A device name that contains this machine's NetBIOS name is queried as the local
                // machine name instead.
                if (deviceName.Contains(GetNetbiosName()))
                {
                    deviceName = Environment.MachineName;
                }

                rawFolderList = OSXSystemCallsHelper.SmbutilViewCall(deviceName, user, password);


                // A null listing becomes an exception so it is logged like any other failure; the
                // caller still gets an empty list.
                if (rawFolderList == null)
                {
                    throw new Exception("Failed to get device");
                }

                // Names containing '$', which SMB uses for hidden and administrative shares, and
                // empty lines are dropped.
                folders.AddRange(rawFolderList.Where(device => !device.Contains('$') && !string.IsNullOrEmpty(device)));
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }

            return folders;
        }

        public static string GetOriginalPath(string path)
        {
            string originalPath = path;

            if (!originalPath.StartsWith(OSXSystemCallsHelper.MountTarget))
            {
                return originalPath;
            }

            try
            {
                List<string> rawPath = OSXSystemCallsHelper.GetOriginalPathFromMountedPath(path);
                if (rawPath != null && rawPath.Any())
                {
                    originalPath = rawPath.FirstOrDefault();
                    originalPath = originalPath.Replace("%20", " ").Replace(@"/", @"\");
                }
                else
                {
                    throw new Exception("Unable to get original path");
                }
            }
            catch (Exception)
            {
            }

            return originalPath;
        }

        /// <summary>
        /// Turns a \\host\share path into one under the mount target by dropping the host part,
        /// e.g. \\server\share\movies becomes MountTarget/share/movies. If that directory does not
        /// exist, it mounts the volume and retries once with firstTry false. If it is still
        /// missing, or the path is already under the mount target, the input is returned as given.
        /// </summary>
        public static string ChangePathToVolume(string path, string user = null, string password = null, bool firstTry = true)
        {
            if (!path.StartsWith(OSXSystemCallsHelper.MountTarget))
            {
                string[]      splitPath = path.Split(new[] {'/', '\\'}, StringSplitOptions.RemoveEmptyEntries);
                string newPath  = $@"{OSXSystemCallsHelper.MountTarget}/{string.Join("/", splitPath.Skip(1).ToArray())}";

                if (new DirectoryInfo(newPath).Exists)
                {
                    return newPath;
                }

                if (firstTry)
                {
                    OsxPathHelper.MountVolume(path, user, password);
                    return ChangePathToVolume(path, user, password, false);
                }
            }

            return path;
        }

        /// <summary>
        /// Keeps text up to the end of its first path component, e.g. /Volumes/Disk/sub gives
        /// /Volumes. Text with a single component is returned unchanged, and null stays null.
        /// </summary>
        private string SplitAndTrim(string text)
        {
            if (text == null)
            {
                return null;
            }

            string[] split = text.Split(new[] {'/', '\\'}, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length > 1)
            {
                // The prefix runs from the start of text, so separators before the first component
                // are kept.
                int index = text.IndexOf(split[0], StringComparison.Ordinal);
                return text.Substring(0, index + split[0].Length);
            }


            return text;
        }

        /// <summary>
        /// Returns the first line of the NetBIOS name call, or null when the call returns nothing.
        /// </summary>
        public override string GetNetbiosName()
        {
            List<string> netbios = OSXSystemCallsHelper.GetNetbiosNameSystemCall();
            if (netbios == null)
            {
                return null;
            }

            return netbios.FirstOrDefault();
        }

        /// <summary>
        /// Always returns null here and leaves reloadVolumeLabel as it was.
        /// </summary>
        public override string GetLabelIfAny(string path, ref bool reloadVolumeLabel)
        {
            return null;
        }

        /// <summary>
        /// Lists the full path of each directory directly under /Volumes.
        /// </summary>
        public static string[] GetLocalDrivesPath()
        {
            // A system without the volumes folder has no local drive mounted there.
            return Directory.Exists(@"/Volumes") ? Directory.GetDirectories(@"/Volumes") : new string[0];
        }

        #endregion

        /// <summary>
        /// Returns true only when playerName exactly matches one of four fixed names, compared
        /// case-sensitively.
        /// </summary>
        public override bool IsPlayerSharedFolderAvailable(string playerName)
        {
            string[] playerNameToExclude = new[] { "Renvetec 4K HDR", "Renvetec Player Neo", "Renvetec Player Reference", "Renvetec Player Signature" };
            return playerNameToExclude.Contains(playerName);
        }
    }
}
