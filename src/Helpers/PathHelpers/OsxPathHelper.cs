/*
 * Resolves media paths on macOS. Removable folders are found by scanning local volumes for a
 * marker file that holds the folder's StorageId, and network folders are mounted through a system
 * call on a worker thread. GetContextualMediaPathCoroutine drives the inherited
 * GetContextualFolderPath and can loop through the retry popup on failure. It then rewrites the
 * database path onto the mounted or found location using forward slashes. MountVolume turns the
 * stored share path into a //host/share form before mounting.
 */
using System.Collections;
using System.IO;
using System;
using Renvetec.Api.Common;
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers.MacHelpers;
using System.Linq;
using JsonFx.Json;
using Assets.Scripts.Helpers.BrowsingHelpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Models.Popups;
using Assets.Scripts.Components;
using Assets.Scripts.Business;

namespace Assets.Scripts.Helpers.PathHelpers
{
    public class OsxPathHelper : AbstractPathHelper
    {
        /// <summary>
        /// Directory built from the application's persistent data path and a fixed folder name.
        /// </summary>
        public static string MountPath
        {
            get
            {
                return Path.Combine(Application.persistentDataPath, "ffmpegMount");
            }
        }

        /// <summary>
        /// Runs MountVolume off the main thread and yields one frame per wait step. It then reports
        /// Mounted with the path, or Failed when MountVolume returned null. mountPath is written by
        /// the worker and read only after the wait has finished.
        /// </summary>
        public override IEnumerator Mount(Folder folder, Action<MountResult> action)
        {
            string mountPath = null;

            ThreadedMethod mountThreaded = new ThreadedMethod(() =>
            {
                mountPath = MountVolume(folder.Path, folder.UserName, folder.UserCryptedPassword);
            });

            var enumTVO = mountThreaded.WaitThreadOver();
            while (enumTVO.MoveNext())
            {
                yield return null;
            }

            if (action != null)
            {
                action(new MountResult() { MountErrorCode = mountPath != null ? MountErrorCode.Mounted : MountErrorCode.Failed, MountedPath = mountPath });
            }
        }

        /// <summary>
        /// Returns the first local volume that holds FolderPath and a .Renvetec/info.dat file with
        /// a matching StorageId.
        /// </summary>
        public override string LookForRemovableDevice(string FolderPath, Guid storageId)
        {
            // Stored folder paths use backslashes; converting them lets each path be appended to a
            // volume root, so Movies\Kids under /Volumes/USB becomes /Volumes/USB/Movies/Kids.
            FolderPath = FolderPath.Replace("\\", "/");

            var localDriversPath = OsxBrowsingHelper.GetLocalDrivesPath();
            foreach (var localPath in localDriversPath)
            {
                // Errors on one volume, such as an unreadable or malformed info file, are
                // swallowed so the scan moves on to the next volume.
                try
                {
                    var currentPath = string.Format("{0}/{1}", localPath, FolderPath);
                    var infoPath = string.Format("{0}/.Renvetec/info.dat", currentPath);

                    if (File.Exists(infoPath))
                    {
                        var info = JsonFx.Json.JsonReader.Deserialize<RenvetecInfo>(File.ReadAllText(infoPath));

                        if (storageId == info.StorageId)
                        {
                            return currentPath;
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
            return null;
        }

        /// <summary>
        /// A null folder reports null at once. Otherwise the result is null when the folder
        /// resolves to nothing, when no path came back, or when a removable database path does not
        /// split into exactly an id and a rest.
        /// </summary>
        public override IEnumerator GetContextualMediaPathCoroutine(string databasePath, bool retryPopUp, Folder folder, Action<MountResult> action)
        {
            if (folder == null)
            {
                if (action != null)
                {
                    action(null);
                }
                yield break;
            }

            bool redo;
            MountResult mountResult = null;
            do
            {
                // Both values are reset on each pass, so a retry starts clean and a cancelled or
                // failed popup ends the loop.
                redo = false;
                mountResult = null;
                var enumGetContextual = GetContextualFolderPath(folder, (result) => { mountResult = result; });
                while (enumGetContextual.MoveNext())
                {
                    yield return null;
                }

                // Gestion des erreurs
                if (retryPopUp && mountResult != null)
                {
                    // Only the listed error codes open a popup; Mounted, any other code and a null
                    // result leave redo false. Choosing Retry in the popup sets redo and repeats
                    // the whole lookup or mount.
                    switch (mountResult.MountErrorCode)
                    {
                        case MountErrorCode.DriveNotFound:
                            var popupDriveNotFound = ShowErrorPopUp("MountErrorPopup.DriveNotFound", new string[] { folder.VolumeLabel }, (k) => { redo = k; });
                            while (popupDriveNotFound.MoveNext())
                            {
                                yield return null;
                            }
                            break;

                        case MountErrorCode.BadSharedFolder:
                        case MountErrorCode.BadHostName:
                        case MountErrorCode.BadCredentials:
                        case MountErrorCode.Failed:
                            var popupFailed = ShowErrorPopUp("MountErrorPopup.Failed", new string[] { folder.VolumeLabel }, (k) => { redo = k; });
                            while (popupFailed.MoveNext())
                            {
                                yield return null;
                            }
                            break;
                    }
                }

            } while (redo);

            if (mountResult == null || mountResult.MountedPath == null)
            {
                if (action != null)
                {
                    action(null);
                }
                yield break;
            }

            // Removable form: the part after <id> is appended to the found volume path, so
            // /Volumes/USB/Movies plus \Kids\a.mkv becomes /Volumes/USB/Movies/Kids/a.mkv once the
            // slashes are converted.
            if (databasePath.StartsWith("<"))
            {
                var tokens = databasePath.Split(new char[] { '<', '>' }, StringSplitOptions.RemoveEmptyEntries);

                if (tokens.Length != 2)
                {
                    if (action != null)
                    {
                        action(null);
                    }
                    yield break;
                }

                mountResult.MountedPath = string.Format("{0}{1}", mountResult.MountedPath, tokens[1]);
                mountResult.MountedPath = mountResult.MountedPath.Replace("\\", "/");

                if (action != null)
                {
                    action(mountResult);
                }
            }
            else
            {
                // Network form: every occurrence of the folder's stored path is replaced by the
                // mount point, so \\srv\share\a.mkv with a mount at /Volumes/share becomes
                // /Volumes/share/a.mkv.
                mountResult.MountedPath = databasePath.Replace(folder.Path, mountResult.MountedPath);
                mountResult.MountedPath = mountResult.MountedPath.Replace(@"\", "/");

                if (action != null)
                {
                    action(mountResult);
                }
            }
        }

        /// <summary>
        /// A path already under the mount target is returned unchanged. Otherwise the first segment
        /// is taken as the host and the rest as the share path, so \\srv\share\films becomes
        /// //srv/share/films. When the host equals this machine's NetBIOS name, it is replaced by
        /// the machine name. A null mount result or any error, including a path with no segments,
        /// is logged and gives null.
        /// </summary>
        public static string MountVolume(string path, string user = null, string cryptedPassword = null)
        {
            if (!path.StartsWith(OSXSystemCallsHelper.MountTarget))
            {
                string result = null;
                try
                {
                    var tokens = path.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
                    if (GetNetbiosName() == tokens[0])
                    {
                        path = string.Format("//{0}/{1}", System.Environment.MachineName, string.Join("/", tokens.Skip(1).ToArray()));
                    }
                    else
                    {
                        path = string.Format("//{0}/{1}", tokens[0], string.Join("/", tokens.Skip(1).ToArray()));
                    }
                    result = OSXSystemCallsHelper.MountSystemCall(path, user, cryptedPassword);

                    if (result == null) throw new Exception("Mount command has failed");

                }
                catch (Exception exp)
                {
                    Debug.LogError(exp);
                }
                return result;
            }
            return path;
        }

        /// <summary>
        /// First entry returned by the system call, or null when the call returns null or an empty
        /// sequence.
        /// </summary>
        public static string GetNetbiosName()
        {
            var netbiosName = OSXSystemCallsHelper.GetNetbiosNameSystemCall();
            if (netbiosName == null)
                return null;

            return netbiosName.FirstOrDefault();
        }
    }
}
