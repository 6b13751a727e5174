/*
 * Moves a media file or folder from one stored path to another as a coroutine. Both paths are
 * first resolved to mounted filesystem paths through the platform path helper. The destination is
 * then replaced by whatever path PathHelper.SearchPathNotUse reports. The item is moved with
 * File.Move, or for folders with Directory.Move, falling back to a recursive move of each file.
 * The caller learns the outcome only through onResult: a failure code with the requested path, or
 * success with the possibly adjusted database path.
 */
using System;
using System.Collections;
using System.IO;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.PathHelpers;
using Renvetec.Api.Common;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Framework
{
    public static class FileHelper
    {
        public static IEnumerator MoveVideoToNewLocation(string actualPath, string newPath, Action<ErrorCode, string> onResult)
        {
            // These stay empty unless the resolver callback sets them, so an empty value after
            // resolution means that path got no mounted form.
            string contextualActualPath = string.Empty;
            string contextualNewPath = string.Empty;
            AbstractPathHelper pathHelper = PathHelperFactory.Create();
            yield return pathHelper.GetContextualMediaPathCoroutine(actualPath, false, k =>
            {
                contextualActualPath = k.MountedPath;
                return;
            });

            yield return pathHelper.GetContextualMediaPathCoroutine(newPath, false, k =>
            {
                contextualNewPath = k.MountedPath;
                return;
            });

            // If either path fails to resolve, the move stops before touching the filesystem and
            // reports FailedToSaveFile with the requested path.
            if (string.IsNullOrEmpty(contextualActualPath) || string.IsNullOrEmpty(contextualNewPath))
            {
                if (onResult != null)
                    onResult(ErrorCode.FailedToSaveFile, newPath);

                yield break;
            }

            string newDatabasePath = newPath;
            bool failed = false;
            try
            {
                // GetAttributes throws when the source is missing; the outer catch then reports
                // failure.
                FileAttributes attr = File.GetAttributes(contextualActualPath);
                // The destination's parent folder is created before the name search and the move,
                // because both move calls need it to exist.
                Directory.CreateDirectory(Path.GetDirectoryName(contextualNewPath));

                var isDirectory = ((attr & FileAttributes.Directory) == FileAttributes.Directory);

                // The callback replaces both the mounted destination and the path to report, so
                // success returns newDatabasePath rather than newPath.
                PathHelper.SearchPathNotUse(contextualNewPath, newPath, isDirectory, (contextualPath, databasePath) =>
                {
                    contextualNewPath = contextualPath;
                    newDatabasePath = databasePath;
                    return;
                });


                if (!isDirectory)
                {
                    File.Move(contextualActualPath, contextualNewPath);
                }
                else
                {
                    // If Directory.Move throws (it cannot move across volumes, for example), the
                    // error is shown and logged, and the per-file move below is tried instead.
                    bool success = false;
                    try
                    {
                        Directory.Move(contextualActualPath, contextualNewPath);
                        success = true;
                    }
                    catch (Exception ex)
                    {
                        NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("Messages.FailedToMoveFolder"), ex.Message), NotificationType.Error);
                        UnityEngine.Debug.LogError(string.Format("Erreur lors du déplacement de {0} vers {1} => {2}", contextualActualPath, contextualNewPath, ex.Message));
                    }

                    if (!success)
                    {
                        // An exception from this fallback is not caught here; it reaches the outer
                        // catch, which reports failure.
                        DirectoryMove(contextualActualPath, contextualNewPath);
                    }
                }
            }
            catch (Exception ex)
            {
                NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("Messages.FailedToMoveFile"), ex.Message), NotificationType.Error);
                UnityEngine.Debug.LogError(string.Format("Erreur lors du déplacement de {0} vers {1} => {2}", contextualActualPath, contextualNewPath, ex.Message));

                if (onResult != null)
                    onResult(ErrorCode.FailedToSaveFile, newPath);
                // Marks that onResult was already called with the failure, so the success call
                // below is skipped.
                failed = true;
            }

            // Reached with failed false only when no exception was caught, so each run reports
            // through onResult once.
            if (!failed && onResult != null)
                onResult(ErrorCode.Success, newDatabasePath);
        }

        /// <summary>
        /// A DirectoryInfo Move like method allows to move directory + sub directories and files
        /// </summary>
        private static void DirectoryMove(string sourceDirName, string destDirName)
        {
            // Rebuilds the source tree under the destination by moving every file and recursing
            // into every subfolder; the source folders themselves are not deleted.
            var sourceDirInfo = new DirectoryInfo(sourceDirName);

            if (!sourceDirInfo.Exists)
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);

            // Get the subdirectories for the specified directory.
            DirectoryInfo[] dirs = sourceDirInfo.GetDirectories();

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
                Directory.CreateDirectory(destDirName);

            // Get the files in the directory and move them to the new location.
            FileInfo[] files = sourceDirInfo.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = System.IO.Path.Combine(destDirName, file.Name);
                // File.Move throws if a file with this name already exists at the destination, and
                // that ends the rest of the walk.
                File.Move(file.FullName, temppath);
            }

            foreach (DirectoryInfo subdir in dirs)
            {
                string temppath = System.IO.Path.Combine(destDirName, subdir.Name);
                DirectoryMove(subdir.FullName, temppath);
            }
        }
    }
}
