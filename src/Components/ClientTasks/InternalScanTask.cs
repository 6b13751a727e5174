/*
 * Synchronizes the media entries stored on the server with the files found in the configured
 * folders, as a cancellable coroutine task. A run stops early if the server reports an
 * identification, rescrap or migration task. Otherwise it loads the stored path-to-hash maps
 * (skipped for a full scan) and scans each folder on a worker thread into a map of new media. It
 * then compares the stored entries against that map, removes entries whose files are gone, and
 * uploads the new media in batches. The path maps are shared state: folder scanning reads them and
 * prunes unreachable folders from them before the removal check reads them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Models;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;
using UnityEngine;

namespace Assets.Scripts.Components.ClientTasks
{
	public class InternalScanTask : ClientTask
	{

		/// <summary>
		/// Built from the non-null values of the prescanned map just before upload; the upload
		/// reads both this list and an array copy of it, so it must not change in between.
		/// </summary>
		private List<NewMedia> _filesToAdd;

		/// <summary>
		/// Stored movie entries keyed by path with the hash as value; these and the custom and TV
		/// maps feed the per-folder scan, and whatever remains in them after pruning is checked for
		/// removal.
		/// </summary>
		private Dictionary<string, string> _moviesInDatabase;
		private Dictionary<string, string> _customVideosInDatabase;
		private Dictionary<string, string> _tvShowsInDatabase;
		private Dictionary<string, string> _mediaPathHashInDatabase;

		public bool IsFullScan { get; set; }

		public bool IsSilentScan { get; set; }

		public bool IsWantingToScanMediaScasError { get; set; }

		public AbstractPathHelper PathHelper { get; set; }

        #region Task

		protected override TaskItemModel InitTaskItemModel()
		{
		    return new TaskItemModel
		    {
		        Id = "InternalScan",
                Info = LocalizationComponent.TranslateText("Task.InternalScanDisclaimer"),
                ValueActuel = 0,
                ValueMax = 0,
                UiElement = new UiElement
                {
                    Type = UiElementTypes.Button,
                    Caption = LocalizationComponent.TranslateText("Button.Cancel"),
                    OnClickAction = Cancel
                }
		    };
		}

		/// <summary>
		/// Clears the global scan flag before the base cancel; ProtectedRun's finally block clears
		/// it as well, so both ways out leave it false.
		/// </summary>
		public void Cancel()
		{
		    ZappitiBusiness.Instance.InternalScan = false;
			base.Cancel();
		}

        #endregion

		#region Check OtherTask

		/// <summary>
		/// Reports true when the scan must not proceed. A missing or failed task-list reply also
		/// yields true, so a server that cannot be queried stops the scan.
		/// </summary>
		private IEnumerator IsAlreadyServerTask(Action<bool> onResult)
		{
			TaskListResult taskListResult = null;
			yield return StartCoroutine(ZappitiClient.GetTaskList(k => taskListResult = k));

			if(taskListResult == null || taskListResult.ErrorCode != ErrorCode.Success)
			{
				if (onResult != null)
					onResult(true);
				yield break;
			}

            if (taskListResult.TaskArrays != null)
            {
                // SCAS or Rescrap tasks stop the scan and are announced even for a silent scan.
                if (taskListResult.TaskArrays.Any(k => k.Id == "SCAS" || k.Id == "Rescrap")) // Identification et Forçage de l'identification
                {
                    NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.AnotherIdentificationRunning"), NotificationType.Information);
                    if (onResult != null)
                        onResult(true);
                    yield break;
                }

                // A migration task also stops the scan; IsSilentScan suppresses only this message.
                if (taskListResult.TaskArrays.Any(k => k.Id == "MigrationActivate"))
                {
                    if (!IsSilentScan)
                    {
                        NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.IdentificationMigrationActivate"), NotificationType.Information);
                    }
                    if (onResult != null)
                        onResult(true);
                    yield break;
                }
            }

			if (onResult != null)
				onResult(false);
		}

        #endregion

        #region Preparation data

		/// <summary>
		/// onResult is called only when both requests succeed, so on any failure the caller's flag
		/// keeps its default false. Both replies are fetched before either is stored, so a failed
		/// second request leaves the maps empty.
		/// </summary>
		private IEnumerator GetPathHash(Action<bool> onResult)
		{
			GetAllPathHashMoviesResult moviesPathHashResult = null;     
			yield return StartCoroutine(ZappitiClient.GetAllMoviesHashPath(result => moviesPathHashResult = result));

			if(moviesPathHashResult == null || moviesPathHashResult.ErrorCode != ErrorCode.Success)
				yield break;

			GetAllPathHashTvShowsEpisodeResult tvShowsPathHashResult = null;
			yield return StartCoroutine(ZappitiClient.GetAllTvShowsHashPath(result => tvShowsPathHashResult = result));

			if (tvShowsPathHashResult == null || tvShowsPathHashResult.ErrorCode != ErrorCode.Success)
				yield break;

			OrderMediaPathHashInDictionnary(moviesPathHashResult.MoviesPathHash);
			OrderMediaPathHashInDictionnary(tvShowsPathHashResult.TvShowsPathHash);
			
			if (onResult != null)
				onResult(true);
		}

		/// <summary>
		/// Routing uses each entry's own mediaType, not the request that returned it; entries of
		/// any other type are dropped.
		/// </summary>
		private void OrderMediaPathHashInDictionnary(MediaPathHash[] mediaPathHashs)
		{
			if(mediaPathHashs == null)
				return;

			foreach (var mediaPathHash in mediaPathHashs)
			{
			    switch (mediaPathHash.mediaType)
			    {
			        case MediaType.TVEpisode:
			            AddMediaPathHashToDictionnary(_tvShowsInDatabase, mediaPathHash);
			            break;
			        case MediaType.Movie:
			            AddMediaPathHashToDictionnary(_moviesInDatabase, mediaPathHash);
			            break;
			        case MediaType.Custom:
			            AddMediaPathHashToDictionnary(_customVideosInDatabase, mediaPathHash);
			            break;
			    }
			}
		}

		/// <summary>
		/// The first hash seen for a path is kept and later duplicates are ignored; null or empty
		/// paths are skipped.
		/// </summary>
		private static void AddMediaPathHashToDictionnary(Dictionary<string, string> dictionary,
			MediaPathHash mediaPathHash)
		{
			if(string.IsNullOrEmpty(mediaPathHash.Path) || dictionary.ContainsKey(mediaPathHash.Path))
				return;

			dictionary.Add(mediaPathHash.Path, mediaPathHash.Hash);
		}

		#endregion

		#region Scan File

	    /// <summary>
	    /// The hash component is attached for the whole folder loop and destroyed only after the
	    /// final server calls.
	    /// </summary>
	    private IEnumerator ScanFilesInFolderAndOptimize(Dictionary<string,NewMedia> prescannedMedias, List<MediaScas> mediaScasErrors)
	    {
	        ZappitiController.Instance.getHash = ZappitiController.Instance.gameObject.AddComponent<GetHashComponent>();

	        var newMediaCount = 0;
	        // A copy of the incoming list seeds a chain: each folder's scan receives the current
	        // list and its out list replaces it, so the list sent for removal is the one from the
	        // last folder actually scanned, or this copy if none was.
	        var totalMediaScasErrorToDelete = mediaScasErrors != null ? new List<MediaScas>(mediaScasErrors) : new List<MediaScas>();
	        foreach (var folder in ZappitiBusiness.Instance.Settings.Folders)
	        {
	            TaskItemModel.Info = String.Format(LocalizationComponent.TranslateText("ScanTask.ScanFolder").Replace("\\n", "\n"), AbstractPathHelper.GetUiPath(folder.Path), 0);

	            var prefix = AbstractPathHelper.CalcPrefix(folder);
	            string contextualFolderPath = null;

	            using (var mountResult = new MountResult())
	            {
	                // A non-empty StorageId marks removable storage, which is located rather than
	                // mounted.
	                if (folder.StorageId != Guid.Empty)
	                {
	                    contextualFolderPath = PathHelper.LookForRemovableDevice(folder.Path, folder.StorageId);
	                }
	                else
	                {
	                    yield return StartCoroutine(PathHelper.Mount(folder, (result) =>
	                    {
	                        mountResult.CopyFrom(result);

	                        if (result != null)
	                        {
	                            contextualFolderPath = result.MountedPath;
	                        }
	                    }));
	                }

	                // An unreachable folder has its stored entries pruned so the removal check
	                // does not treat its media as missing; continue inside the using block still
	                // disposes mountResult.
	                if (contextualFolderPath == null)
	                {
	                    ExcludeFileFromFolder(folder, prefix);
	                    continue;
	                }

	                bool isEmpty = true;

                    var mediaScasErrorsToDelete = new List<MediaScas>();

	                // The scan runs off the main thread; isEmpty, newMediaCount and the out list
	                // are captured locals read only after WaitThreadOver ends. newMediaCount
	                // carries over from one folder to the next.
	                var threadedMethod = new ThreadedMethod(() =>
	                {
	                    ZappitiBusiness.Instance.ScanOptimized(
	                        prescannedMedias,
	                        _moviesInDatabase,
	                        _customVideosInDatabase,
	                        _tvShowsInDatabase,
	                        folder,
	                        contextualFolderPath,
	                        prefix,
	                        this,
	                        out isEmpty, ref newMediaCount, totalMediaScasErrorToDelete, IsWantingToScanMediaScasError, out mediaScasErrorsToDelete);
	                    totalMediaScasErrorToDelete = mediaScasErrorsToDelete;
	                }, null);

	                yield return StartCoroutine(threadedMethod.WaitThreadOver());

	                // An empty result on a non-removable folder is handled like an unreachable
	                // one; removable folders keep their stored entries even when empty.
	                if (isEmpty && folder.StorageId == Guid.Empty)
	                {
	                    ExcludeFileFromFolder(folder, prefix);
	                }
	                else
	                {
	                    yield return null;
	                }
	            }
	        }

            ErrorCodeResult removeMediaScasErrorCodeResult = null;
	        yield return StartCoroutine(ZappitiClient.RemoveListOfMediaScasError(totalMediaScasErrorToDelete, (k) => { removeMediaScasErrorCodeResult = k; }));

            // The error count is fetched again after the removal and published to the controller
            // only when that request succeeds.
            CountMediaScasErrorResult count = null;
            yield return StartCoroutine(ZappitiClient.CountScasMediaError(result => count = result));

            if (count != null && count.ErrorCode == ErrorCode.Success)
            {
                ZappitiController.Instance.MediaScasErrorCount = count.CountMedias;
            }

            Destroy(ZappitiController.Instance.getHash);
	    }

	    /// <summary>
	    /// Drops every stored entry whose path starts with the folder prefix. TV show folders prune
	    /// only the TV map; movie and video folders prune both the movie and custom maps; other
	    /// folder types change nothing. The maps are rebuilt as new dictionaries.
	    /// </summary>
	    private void ExcludeFileFromFolder(Folder folder, string prefix)
	    {
	        if (folder.Type == FolderType.TvShows)
	        {
	            _tvShowsInDatabase = _tvShowsInDatabase
	                .Where(k => !k.Key.StartsWith(prefix)).ToDictionary(k => k.Key, k => k.Value);
	        }
	        else if (folder.Type == FolderType.Movies || folder.Type == FolderType.Video)
	        {
	            _customVideosInDatabase = _customVideosInDatabase
	                .Where(k => !k.Key.StartsWith(prefix)).ToDictionary(k => k.Key, k => k.Value);
	            _moviesInDatabase = _moviesInDatabase
	                .Where(k => !k.Key.StartsWith(prefix)).ToDictionary(k => k.Key, k => k.Value);
	        }
	    }

	    #endregion

		#region Check Deleted file

		/// <summary>
		/// A path outside every configured folder is disabled without touching the disk. Otherwise
		/// it is resolved to a mounted path, and only a resolved path that is neither a file nor a
		/// directory is disabled, so unresolved paths and I/O exceptions keep the entry.
		/// </summary>
		private IEnumerator CheckFilesToDisable(List<string> pathsList, Action<List<string>> onResult)
		{
			var toDisable = new List<string>();

			foreach (var pathToCheck in pathsList)
			{
				if (!ZappitiBusiness.Instance.Settings.Folders.Any(k => pathToCheck.StartsWith(k.Path)))
				{
					toDisable.Add(pathToCheck);
					continue;
				}

                var mountResult = new MountResult();
                yield return StartCoroutine(PathHelper.GetContextualMediaPathCoroutine(pathToCheck, false, (result) =>
                {
                    mountResult.CopyFrom(result);
                }));

                if (mountResult.MountedPath != null)
                {
                    try
                    {
                        if (!File.Exists(mountResult.MountedPath) && !Directory.Exists(mountResult.MountedPath))
                        {
                            toDisable.Add(pathToCheck);
                        }
                    }
                    catch
                    {
                    }
                }
			}

			if (onResult != null)
				onResult(toDisable);
		}

		/// <summary>
		/// A null or empty list sends nothing; after a removal an active showcase is asked to
		/// reload.
		/// </summary>
		private IEnumerator DeactivateItemsFromDatabase(List<string> toDisable)
		{
			if (toDisable == null || toDisable.Count == 0)
				yield break;

		    yield return StartCoroutine(ZappitiClient.RemoveMedias(toDisable.ToArray(), null));

            if(ShowcaseMenuComponent.IsShowcaseActive())
            {
                ShowcaseMenuComponent.Instance.AskToReloadShowcase();
            }
		}

		#endregion

		#region Add Media to TI

		/// <summary>
		/// Sends the new media in chunks of 100, each call also carrying the grand total. For
		/// example 250 files give chunks at offsets 0, 100 and 200 of sizes 100, 100 and 50. With
		/// nothing to add only the task-over notice is shown.
		/// </summary>
		private IEnumerator SendFilesToAdd()
		{
			var prescannedMediasArray = _filesToAdd.ToArray();
		    Debug.Log("prescannedMediasArray.Length : " + prescannedMediasArray.Length);
			if (prescannedMediasArray.Length == 0)
			{
				NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.TaskOver"), NotificationType.Information);
			}
			else
			{
				const int sizeToSend = 100;
				for (int i = 0; i < prescannedMediasArray.Length; i += sizeToSend)
				{
					NewMedia[] rangeToSend = _filesToAdd.GetRange(i, Math.Min(sizeToSend, prescannedMediasArray.Length - i)).ToArray();
					yield return StartCoroutine(ZappitiClient.ScanMedias(rangeToSend, prescannedMediasArray.Length, TestResultScanMedias));
				}
			}
		}

		/// <summary>
		/// Called once per chunk, so each failed chunk shows its own error notice.
		/// </summary>
		private void TestResultScanMedias(ScanMediasResult result)
		{
			if(result.ErrorCode != ErrorCode.Success)
			{
				NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.ServerScanError"), NotificationType.Error);
			}
		}
		#endregion
		
		#region Logic

        /// <summary>
        /// The finally block resets the global scan flag however the coroutine ends, including
        /// every early yield break. The order matters: the path maps must be loaded before
        /// scanning, and scanning must prune them before GetPathsToCheck reads them.
        /// </summary>
        protected override IEnumerator ProtectedRun()
		{
		    try
		    {
		        // Dans le cas où un recrap ou une identification types SCAS est en cours
		        bool isAlreadyServerTask = false;
		        yield return IsAlreadyServerTask(k => isAlreadyServerTask = k);
		        if(isAlreadyServerTask)
		            yield break;

		        NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.StartScan"), NotificationType.Information);

		        //Suppression des SCAS ERRORS precedent
		        if (IsWantingToScanMediaScasError)
		        {
		            ErrorCodeResult clearMediaScasErrorResult = null;
		            yield return ZappitiClient.ClearMediaScasError(k => clearMediaScasErrorResult = k);
		            // Only a missing reply stops the scan; a reply with an error code still lets
		            // it continue.
		            if (clearMediaScasErrorResult == null)
		            {
		                yield break;
		            }
		        }

		        //Récupération des medias scannés
		        _tvShowsInDatabase = new Dictionary<string, string>();
		        _moviesInDatabase = new Dictionary<string, string>();
		        _customVideosInDatabase = new Dictionary<string, string>();

		        // A full scan leaves the maps empty, so the folder scan sees no stored media and
		        // no path is checked for removal.
		        if (!IsFullScan)
		        {
		            bool succes = false;
		            yield return GetPathHash(k => succes = k);

		            if (!succes)
		                yield break;
		        }

		        //Récupération des medias en Error provenant de SCAS
		        var mediaScasErrors = new List<MediaScas>();
		        // Stored errors are loaded only when they are not being rescanned; when
		        // rescanning, the server list was just cleared and the scan starts from an empty
		        // list.
		        if (!IsWantingToScanMediaScasError)
		        {
		            yield return GetAllMediaScasError(k => { mediaScasErrors.AddRange(k); });
		        }

		        // Scan des dossiers
		        var prescannedMedias = new Dictionary<string, NewMedia>();
		        yield return ScanFilesInFolderAndOptimize(prescannedMedias, mediaScasErrors);

		        // On vérifie qu'il n'y a pas d'autres tâches en cours
		        isAlreadyServerTask = false;
		        // A server task that started during the folder scan stops the run before anything
		        // is removed or uploaded.
		        yield return IsAlreadyServerTask(k => isAlreadyServerTask = k);
		        if (isAlreadyServerTask)
		            yield break;

		        // Vérification des fichiers présent en TI mais plus sur TI
		        var filesToDisable = new List<string>();

		        var listOfDictionnary = new List<Dictionary<string, string>> {_moviesInDatabase, _customVideosInDatabase, _tvShowsInDatabase};
		        var pathsList = GetPathsToCheck(listOfDictionnary, prescannedMedias);
		        yield return CheckFilesToDisable(pathsList, k => filesToDisable.AddRange(k));

		        // Désactivation des fichiers
		        yield return DeactivateItemsFromDatabase(filesToDisable);

		        // Null values in the prescanned map are skipped.
		        _filesToAdd = prescannedMedias.Where(k => k.Value != null).Select(k => k.Value).ToList();

		        // Envoi des fichiers au TI
		        yield return SendFilesToAdd();

		        yield return new WaitForSeconds(2);
		    }
		    finally
		    {
		        ZappitiBusiness.Instance.InternalScan = false;
		    }
		}

		/// <summary>
		/// Pages of 100 are fetched until the loaded count reaches the server count. An empty page
		/// ends the loop with what has been loaded so far.
		/// </summary>
		private IEnumerator GetAllMediaScasError(Action<List<MediaScas>> onResult)
		{
			CountMediaScasErrorResult count = null;
			yield return ZappitiClient.CountScasMediaError(result => count = result);

			// A failed count or a count of zero returns without calling onResult, leaving the
			// caller's list empty.
			if (count == null || !count.ErrorCode.Equals(ErrorCode.Success) || count.CountMedias == 0)
				yield break;

			var errorList = new ScasMediaErrorListResult { MediaScasErrors = new List<MediaScas>() };
			var loaded = 0;

			while (loaded < count.CountMedias)
			{
				ScasMediaErrorListResult listResult = null;
				// The offset is the number already loaded, so a count of 250 requests offsets 0,
				// 100 and 200.
				yield return ZappitiClient.GetScasMediaErrorList(loaded, 100, r => listResult = r);
				if (listResult == null || !listResult.ErrorCode.Equals(ErrorCode.Success))
				{
					Debug.LogError("Impossible de récupérer la liste des MediaScasError");
					// A failed page returns without calling onResult, so pages already loaded are
					// discarded.
					yield break;
				}

				if (listResult.MediaScasErrors == null || listResult.MediaScasErrors.Count == 0)
					break;

				if (listResult.MediaScasErrors != null)
					errorList.MediaScasErrors.AddRange(listResult.MediaScasErrors);

				loaded = errorList.MediaScasErrors.Count;
			}

			if (onResult != null)
				onResult(errorList.MediaScasErrors);
		}

		/// <summary>
		/// Returns the paths of stored entries whose hash is not a key of mediasFound; entries
		/// without a hash are never returned. Paths pruned by ExcludeFileFromFolder are no longer
		/// in the maps and so are never checked.
		/// </summary>
		private List<string> GetPathsToCheck(List<Dictionary<string, string>> dictionariesFromDb, Dictionary<string, NewMedia> mediasFound)
		{
			var returnedList = new List<string>();

			foreach (var dictionaryInDb in dictionariesFromDb)
			{
				foreach (var kvp in dictionaryInDb)
				{
					if (!string.IsNullOrEmpty(kvp.Value) && !(mediasFound.ContainsKey(kvp.Value)))
				  {
						returnedList.Add(kvp.Key);
					}
				}
			}

			return returnedList;
		}

		#endregion
	}
}
