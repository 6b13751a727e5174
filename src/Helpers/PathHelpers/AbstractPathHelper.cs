/*
 * Maps folder paths stored in the database to paths the running machine can open, and wraps each
 * outcome in a MountResult. A database path either starts with <StorageId> for a removable drive,
 * or starts with \\ and lies under a configured network folder. GetFolderFromDatabasePath picks
 * the matching settings folder, and GetContextualFolderPath then sends that folder either to the
 * subclass's removable-drive lookup or to its Mount. The coroutines here run nested enumerators by
 * calling MoveNext themselves and yielding null, so each inner step costs one frame. Static
 * helpers convert between the database, display and removable-drive forms of a path, and
 * ShowErrorPopUp offers a retry-or-cancel choice after a failed mount.
 */
using System;
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Components.RenvetecExplorer;
using Renvetec.Api.Common;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Controllers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components;
using Assets.Scripts.Models.Popups;
using Assets.Scripts.Helpers.BrowsingHelpers;

namespace Assets.Scripts.Helpers.PathHelpers
{
    /// <summary>
    /// Dispose runs OnDispose when it is set, so whichever instance ends up holding the callback is
    /// the one whose disposal runs the cleanup.
    /// </summary>
    public class MountResult : IDisposable
    {
        public MountErrorCode MountErrorCode { get; set; }
        public string MountedPath { get; set; }

        /// <summary>
        /// Cleanup to run on Dispose; CopyFrom moves it from one instance to another rather than
        /// sharing it.
        /// </summary>
        public Action OnDispose;

        public void Dispose()
        {
            if (OnDispose != null)
            {
                OnDispose();
            }
        }

        /// <summary>
        /// Takes over the other result's fields and its OnDispose, then clears the source's
        /// callback, so disposing both objects runs the cleanup only once. A null source only sets
        /// Failed and leaves MountedPath and OnDispose as they were.
        /// </summary>
        public void CopyFrom(MountResult mounthResult)
        {
            if (mounthResult == null)
            {
                MountErrorCode = MountErrorCode.Failed;
                return;
            }

            MountErrorCode = mounthResult.MountErrorCode;
            MountedPath = mounthResult.MountedPath;
            OnDispose = mounthResult.OnDispose;
            mounthResult.OnDispose = null;
        }
    }

    public abstract class AbstractPathHelper
    {
        public abstract IEnumerator GetContextualMediaPathCoroutine(string databasePath, bool retryPopUp, Folder folder, Action<MountResult> action);
        public abstract string LookForRemovableDevice(string folderPath, Guid storageId);
        public abstract IEnumerator Mount(Folder folder, Action<MountResult> mountResult);

        public Folder GetFolderFromDatabasePath(string databasePath)
        {
            if (databasePath == null)
            {
                return null;
            }

            // Removable form: a path like <id>rest splits on the angle brackets into id and rest,
            // and tokens[0] is compared with each folder's StorageId as text. Any exception during
            // the lookup gives null; for example, a bare <> leaves no tokens, so reading tokens[0]
            // throws.
            if (databasePath.StartsWith("<"))
            {
                var tokens = databasePath.Split(new char[] { '<', '>' }, StringSplitOptions.RemoveEmptyEntries);

                try
                {
                    foreach (var folder in ZappitiBusiness.Instance.Settings.Folders)
                    {
                        if (folder.StorageId.ToString() == tokens[0])
                        {
                            return folder;
                        }
                    }
                }
                catch (Exception)
                {
                    return null;
                }

                return null;
            }

            // UNC form: the first configured folder whose path is a directory prefix of the
            // database path wins, so the order of the settings folders decides between nested
            // folders.
            if (databasePath.StartsWith(@"\\"))
            {
                foreach (var folder in ZappitiBusiness.Instance.Settings.Folders)
                {
                    if (IsFileBelowDirectory(databasePath, folder.Path, @"\"))
                    {
                        return folder;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Appends the separator when the directory lacks it before testing the prefix, so
        /// \\srv\share matches \\srv\share\a.mkv but not \\srv\share2\a.mkv.
        /// </summary>
        static private bool IsFileBelowDirectory(string fileInfo, string directoryInfo, string separator)
        {
            var fullDirectoryPath = $"{directoryInfo}{(directoryInfo.EndsWith(separator) ? "" : separator)}";

            return fileInfo.StartsWith(fullDirectoryPath);
        }

        /// <summary>
        /// Reports null for a null folder, and for a folder with neither a StorageId nor a Host. A
        /// folder with a StorageId is looked up synchronously as a removable drive, giving Mounted
        /// with the found path or DriveNotFound with a null path. A folder with a Host is passed to
        /// the subclass's Mount, which calls onCompleted itself.
        /// </summary>
        public IEnumerator GetContextualFolderPath(Folder folder, Action<MountResult> onCompleted)
        {
            if (folder == null)
            {
                if (onCompleted != null)
                {
                    onCompleted(null);
                }

                yield break;
            }

            // StorageId is checked before Host, so a folder that carries both is treated as a
            // removable drive.
            if (folder.StorageId != Guid.Empty)
            {
                var newPath = LookForRemovableDevice(folder.Path, folder.StorageId);
                if (onCompleted != null)
                {
                    onCompleted(new MountResult() { MountedPath = newPath, MountErrorCode = newPath != null ? MountErrorCode.Mounted : MountErrorCode.DriveNotFound });
                }
            }
            else if (folder.Host != null)
            {
                var enumMount = Mount(folder, onCompleted);
                while (enumMount.MoveNext())
                {
                    yield return null;
                }
                yield break;
            }
            else
            {
                if (onCompleted != null)
                {
                    onCompleted(null);
                }
            }
        }

        /// <summary>
        /// Resolves the folder from the database path (the folder may be null) and runs the
        /// subclass's four-argument overload, one frame per step.
        /// </summary>
        public IEnumerator GetContextualMediaPathCoroutine(string databasePath, bool retryPopUp, Action<MountResult> action)
        {
            Folder folder = GetFolderFromDatabasePath(databasePath);

            var enumMount = GetContextualMediaPathCoroutine(databasePath, retryPopUp, folder, action);
            while (enumMount.MoveNext())
            {
                yield return null;
            }
        }

        /// <summary>
        /// Adapter that passes on only the error code and disposes the result right after handing
        /// it over, so the OnDispose cleanup runs at that point.
        /// </summary>
        public IEnumerator Mount(Folder folder, Action<MountErrorCode> mountResult)
        {
            yield return Mount(folder, (result) =>
            {
                using (result)
                {
                    if (mountResult != null)
                    {
                        mountResult(result.MountErrorCode);
                    }
                }
            });
        }

        [Obsolete("Utiliser Mount à la place")]
        public IEnumerator MountAndGetContextualPath(Folder folder, Action<string> mountResult)
        {
            return Mount(folder, (result) =>
            {
                using (result)
                {
                    if (result != null && result.MountErrorCode == MountErrorCode.Mounted && mountResult != null)
                    {
                        mountResult(result.MountedPath);
                    }
                }
            });
        }

        /// <summary>
        /// Drops the drive or volume part so the rest can be stored relative to a removable device,
        /// always joined with backslashes. E:\Movies\a.mkv gives Movies\a.mkv;
        /// /Volumes/USB/Movies/a.mkv skips two tokens and gives Movies\a.mkv;
        /// /mnt/media_rw/sdcard1/Movies/a.mkv skips three tokens and gives Movies\a.mkv. Any other
        /// path comes back unchanged.
        /// </summary>
        public static string ConvertAmoviblePathToDatabasePath(string folderPath)
        {
            var result = folderPath;

            // Si le chemin est sous windows
            if (folderPath.Substring(1).StartsWith(":\\"))
            {
                var tokens = folderPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                result = string.Join("\\", tokens.Skip(1).ToArray());
            }
            // Sur Mac ou Android
            else if (folderPath.StartsWith("/Volumes") || folderPath.StartsWith("/storage"))
            {
                var tokens = folderPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                result = string.Join("\\", tokens.Skip(2).ToArray());
            }
            // Sur Android 4.2
            else if (folderPath.StartsWith("/mnt/media_rw/"))
            {
                var tokens = folderPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                result = string.Join("\\", tokens.Skip(3).ToArray());
            }

            return result;
        }

        /// <summary>
        /// Prefix stored in front of media paths: the folder's own path when it has no StorageId,
        /// otherwise &lt;StorageId&gt;. This is the form that GetFolderFromDatabasePath and
        /// GetFakePath parse back.
        /// </summary>
        public static string CalcPrefix(Folder folder)
        {
            if (folder.StorageId == Guid.Empty)
            {
                return folder.Path;
            }

            return "<" + folder.StorageId + ">";
        }

        /// <summary>
        /// Strips the &lt;id&gt; prefix and returns the path below the removable root. A value that
        /// does not split into exactly two tokens, such as a bare &lt;id&gt;, comes back unchanged.
        /// </summary>
        public static string GetFakePath(string databasePath)
        {
            if (databasePath == null)
            {
                return null;
            }

            if (databasePath.StartsWith("<"))
            {
                var tokens = databasePath.Split(new char[] { '<', '>' }, StringSplitOptions.RemoveEmptyEntries);

                if (tokens.Length == 2)
                {
                    return tokens[1];
                }
            }

            return databasePath;
        }

        /// <summary>
        /// Same split as GetFakePath, but keeps angle brackets around the translated
        /// removable-storage label in place of the id, for display.
        /// </summary>
        public static string GetUiPath(string databasePath)
        {
            if (databasePath == null)
            {
                return null;
            }

            if (databasePath.StartsWith("<"))
            {
                var tokens = databasePath.Split(new char[] { '<', '>' }, StringSplitOptions.RemoveEmptyEntries);

                if (tokens.Length == 2)
                {
                    return $"<{LocalizationComponent.TranslateText("FolderSelect.Amovible")}>{tokens[1]}";
                }
            }

            return databasePath;
        }

        /// <summary>
        /// For a DVD or BDMV structure, returns the largest file found anywhere beneath the folder;
        /// on equal sizes it keeps the first one seen, because the test is strictly greater. Any
        /// other structure type returns the input path. An exception during the scan is logged, and
        /// the largest file found up to then, or the input, is returned.
        /// </summary>
        public static string GetFilepathInStructureIso(string filenameToCompute)
        {
            // Skeep DVD / BluRay / ...
            var typeIso = ZappitiBusiness.Instance.GetStructureType(filenameToCompute);

            string resultSkeepTypeIso = filenameToCompute;
            try
            {
                long max = -1;

                switch (typeIso)
                {
                    case StructureType.DVD:
                        foreach (var file in Directory.GetFiles(filenameToCompute, "*.*", SearchOption.AllDirectories))
                        {
                            var fi = new FileInfo(file);
                            if (fi.Length > max)
                            {
                                max = fi.Length;
                                resultSkeepTypeIso = file;
                            }
                        }
                        break;

                    case StructureType.BDMV:
                        foreach (var file in Directory.GetFiles(filenameToCompute, "*.*", SearchOption.AllDirectories))
                        {
                            var fi = new FileInfo(file);
                            if (fi.Length > max)
                            {
                                max = fi.Length;
                                resultSkeepTypeIso = file;
                            }
                        }
                        break;
                }
            }
            catch (Exception exp)
            {
                UnityEngine.Debug.LogException(exp);
            }
            return resultSkeepTypeIso;
        }

        /// <summary>
        /// Shows the retry-or-cancel popup and finishes only once the popup closes. Retry reports
        /// true and Cancel reports false through onCompleted. If the popup cannot be instantiated,
        /// the coroutine ends without calling onCompleted, so a caller's retry flag keeps its prior
        /// value.
        /// </summary>
        internal IEnumerator ShowErrorPopUp(string message, string[] additionnalMessage, Action<bool> onCompleted)
        {
            SimpleFlexibleQuestionPopupComponent mountErrorPopUp = null;
            var enumInstanciate = Prefabs.Instance.InstanciateAssetBundleView("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", RootController.Instance.CurrentApplication.Canvas, (SimpleFlexibleQuestionPopupComponent result) => { mountErrorPopUp = result; });
            while (enumInstanciate.MoveNext())
            {
                yield return null;
            }

            if (mountErrorPopUp == null)
            {
                yield break;
            }

            // The message key is translated first and then formatted with additionnalMessage as
            // its arguments, such as the volume label for {0}.
            mountErrorPopUp.Init(new SimpleFlexibleAnswerModel[] {

                new SimpleFlexibleAnswerModel()
                {
                    AnswerValue = "Button.Retry",
                    DefaultSelected = true,
                    OnSelected = () =>
                    {
                        if (onCompleted != null)
                        {
                            onCompleted(true);
                        }
                    }
                },
                new SimpleFlexibleAnswerModel()
                {
                    DestroyOnSelect = true,
                    AnswerValue = "Button.Cancel",
                    OnSelected = () =>
                    {
                        if (onCompleted != null)
                        {
                            onCompleted(false);
                        }
                    }
                },

            }, "MountErrorPopup.Title",
            string.Format(LocalizationComponent.TranslateText(message), additionnalMessage),
            mountErrorPopUp.DestroyThis);

            // Pumping the close wait here keeps the caller suspended until the user has answered.
            var enumWaitForClose = mountErrorPopUp.WaitForClose();
            while (enumWaitForClose.MoveNext())
            {
                yield return null;
            }

            yield break;
        }
    }
}
