using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Business.NetworkAnalyses;
using Assets.Scripts.Business.Results;
using Assets.Scripts.Helpers.PathHelpers;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Renvetec.Api.Common.UdpMessage;
using UnityEngine;

namespace Assets.Scripts.Helpers.BrowsingHelpers
{
    /// <summary>
    /// Base of the folder browsers. It keeps the credentials of the device being browsed and the
    /// mount path of the share in use; the subclasses list the devices, folders and files.
    /// </summary>
    public abstract class AbstractBrowsingHelper : MonoBehaviour
    {
        public string User { get; set; }

        public string CryptedPassword { get; set; }

        /// <summary>
        /// True once the user has typed credentials in the popup.
        /// </summary>
        public bool IsSet { get; set; }

        /// <summary>
        /// Local mount path of the share being browsed; null until the share is mounted.
        /// </summary>
        public string ContextualPath { get; set; }

        #region Abstract Methods

        public abstract IEnumerator GetLocalDevices(Action<FoldersResult> onGetDevicesCompleted);

        public abstract IEnumerator GetDevices(Action<FoldersResult> onGetDevicesCompleted);

        public abstract IEnumerator GetFolders(List<FolderInfo> pathList, Action<FoldersResult> onRefreshCompleted);

        public abstract IEnumerator GetFiles(List<FolderInfo> pathList, string[] extensions, Action<FilesResult> onRefreshCompleted);

        public abstract IEnumerator TestCredential(FolderInfo path, string username, string cryptedPassword, Action<bool> onResult);

        public abstract string GetNetbiosName();

        public abstract string GetLabelIfAny(string path, ref bool reloadVolumeLabel);

        public abstract bool IsPlayerSharedFolderAvailable(string playerName);

        protected abstract IEnumerator GetSmbShares(string path, string username, string cryptedPassword, string workgroup, Action<FolderInfo[]> onResult);

        #endregion

        /// <summary>
        /// Adds the browser that fits the server: the macOS one when the server runs on macOS,
        /// else the one that asks the server.
        /// </summary>
        public static AbstractBrowsingHelper Create(GameObject gameObject)
        {
            if (ZappitiBusiness.Instance.Configuration.ServerRuntimeType == ServerRuntimeType.OSX)
            {
                return gameObject.AddComponent<OsxBrowsingHelper>();
            }

            return gameObject.AddComponent<ServerBrowsingHelper>();
        }

        /// <summary>
        /// Tests the current credentials on the device; with none typed yet, the ones saved for
        /// the device are tried.
        /// </summary>
        public IEnumerator TestCredentials(FolderInfo path, Action<bool> onResult)
        {
            if (string.IsNullOrEmpty(User))
            {
                Credential credential = ZappitiBusiness.Instance.Configuration.GetCredential(path.Name);
                if (credential != null)
                {
                    User = credential.User;
                    CryptedPassword = credential.CryptedPassword;
                }
            }

            yield return StartCoroutine(TestCredential(path, User, CryptedPassword, onResult));
        }

        public void SaveCredentials(string name)
        {
            ZappitiBusiness.Instance.Configuration.AddCredentials(name, new Credential { User = User, CryptedPassword = CryptedPassword });
            ZappitiBusiness.Instance.SaveConfiguration();
        }

        public void ResetCredentials()
        {
            User = null;
            CryptedPassword = null;
            IsSet = false;
        }

        /// <summary>
        /// Builds the folder to store from the browsing stack: the last entry gives the path, the
        /// nearest computer above it the host, its domain and the credentials.
        /// </summary>
        public Folder GetFolderFromCurrentPath(List<FolderInfo> pathList)
        {
            FolderInfo current = pathList.LastOrDefault();
            if (current == null)
            {
                return null;
            }

            Folder folder = new Folder { Path = current.Path };
            FolderInfo computer = pathList.LastOrDefault(k => k.FolderInfoType == FolderInfoType.Computer || k.FolderInfoType == FolderInfoType.NetworkDevice);
            if (computer != null)
            {
                folder.Host = computer.Name;
                folder.Domain = current.Workgroup ?? computer.Workgroup;
                folder.UserName = User;
                folder.UserCryptedPassword = CryptedPassword;
            }

            return folder;
        }

        /// <summary>
        /// Mounts the share at the top of the stack with the current credentials.
        /// </summary>
        public IEnumerator CheckIfCredentialAreValidForThisSharedFolder(List<FolderInfo> pathList, Action<MountErrorCode> onResult)
        {
            MountErrorCode mountErrorCode = MountErrorCode.Failed;
            Folder folder = GetFolderFromCurrentPath(pathList);
            if (folder != null)
            {
                yield return StartCoroutine(PathHelperFactory.Create().Mount(folder, (MountErrorCode result) => mountErrorCode = result));
            }

            if (onResult != null)
            {
                onResult(mountErrorCode);
            }
        }

        /// <summary>
        /// Sends one datagram to every address of the local /24 networks, in the background, so
        /// that the hosts answer and appear in the system's address table read by GetDevices.
        /// </summary>
        public void StartScanIpAdress()
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    using (UdpClient udpClient = new UdpClient())
                    {
                        foreach (UnicastIPAddressInformation unicast in NetworkInterface.GetAllNetworkInterfaces()
                            .Where(k => k.OperationalStatus == OperationalStatus.Up && k.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                            .SelectMany(k => k.GetIPProperties().UnicastAddresses)
                            .Where(k => k.Address.AddressFamily == AddressFamily.InterNetwork))
                        {
                            byte[] bytes = unicast.Address.GetAddressBytes();
                            for (int i = 1; i < 255; i++)
                            {
                                bytes[3] = (byte)i;
                                // 137 is the NetBIOS name service port of the hosts that share folders.
                                udpClient.Send(new byte[1], 1, new IPEndPoint(new IPAddress(bytes), 137));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            });
        }

        /// <summary>
        /// Lists the players found on the network whose model exposes a shared folder, after
        /// three seconds of discovery.
        /// </summary>
        protected IEnumerator GetRenvetecShareDevices(Action<FoldersResult> onResult)
        {
            ZmcNetworkAnalyse networkAnalyse = new ZmcNetworkAnalyse();
            UPnPNetworkAnalyse upnpNetworkAnalyse = new UPnPNetworkAnalyse();
            networkAnalyse.StartBroadcast();
            upnpNetworkAnalyse.StartBroadcast();

            // The analysers are left open: closing one while its receive is pending throws on the
            // receiving thread.
            yield return new WaitForSeconds(3);

            List<FolderInfo> folders = new List<FolderInfo>();
            foreach (Player4KInfoResult player in networkAnalyse.PlayerDiscovered.Concat(upnpNetworkAnalyse.PlayerDiscovered))
            {
                string path = @"\\" + new IPAddress(player.Ip);
                if (IsPlayerSharedFolderAvailable(player.Name) && !folders.Any(k => k.Path == path))
                {
                    folders.Add(new FolderInfo
                    {
                        BrowseStorageMethod = BrowseStorageMethod.DefaultPath,
                        FolderInfoType      = FolderInfoType.NetworkDevice,
                        Name                = player.Name,
                        Path                = path
                    });
                }
            }

            if (onResult != null)
            {
                onResult(new FoldersResult { ErrorCode = ErrorCode.Success, Folders = folders.ToArray() });
            }
        }
    }
}
