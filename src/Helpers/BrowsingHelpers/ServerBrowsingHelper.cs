/*
 * Browsing backend for server mode, where each operation is a coroutine that yields on a client
 * request and then passes the captured result to the caller's callback. TestCredential stores the
 * user name and encrypted password on success, and later folder requests reuse them. Local devices
 * are always an empty successful list, and NetBIOS names are not available in this mode.
 */
namespace Assets.Scripts.Helpers.BrowsingHelpers
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Assets.Scripts.Business;
    using Assets.Scripts.Framework;
    using Renvetec.Api.Common.Results;

    public class ServerBrowsingHelper : AbstractBrowsingHelper
	{
	    /// <summary>
	    /// Finishes at once with a successful result holding no folders; the callback is optional
	    /// here.
	    /// </summary>
	    public override IEnumerator GetLocalDevices(Action<FoldersResult> onGetDevicesCompleted)
	    {
	        var foldersResult = new FoldersResult
	        {
	            ErrorCode = Renvetec.Api.Common.ErrorCode.Success,
	            Folders = new FolderInfo[0]
	        };
	        if (onGetDevicesCompleted != null)
	            onGetDevicesCompleted(foldersResult);

	        yield break;
	    }

		/// <summary>
		/// A null path asks the server for its top-level folders. The callback is invoked without a
		/// null check, so it must not be null, and it receives null if the request never reported a
		/// result.
		/// </summary>
		public override IEnumerator GetDevices(Action<FoldersResult> onGetDevicesCompleted)
		{
		    FoldersResult resultFolder = null;
			yield return StartCoroutine(ZappitiClient.GetFolderRequest(null, User, null, null, CryptedPassword, folders => resultFolder = folders));
            onGetDevicesCompleted(resultFolder);
            
        }

        /// <summary>
        /// The last entry in pathList is the folder to open, so the list must not be empty. The
        /// value sent as the password is the Name of the first Server-type entry, or null if there
        /// is none.
        /// </summary>
        public override IEnumerator GetFolders(List<FolderInfo> pathList, Action<FoldersResult> onRefreshCompleted)
        {
            FoldersResult resultFolder = null;
            var folder = pathList.LastOrDefault();
            var password = pathList.Where(k => k.FolderInfoType == FolderInfoType.Server).Select(k => k.Name).FirstOrDefault();

            yield return StartCoroutine(ZappitiClient.GetFolderRequest(folder.Path, User, password, null, CryptedPassword, folders => resultFolder = folders));
            onRefreshCompleted(resultFolder);
        }

        public override IEnumerator GetFiles(List<FolderInfo> pathList, string[] extensions,
            Action<FilesResult> onRefreshCompleted)
        {
            FilesResult resultFile = null;
            var folder = pathList.LastOrDefault();
            var password = pathList.Where(k => k.FolderInfoType == FolderInfoType.Server).Select(k => k.Name).FirstOrDefault();

            // Files are filtered by the shared video extension list.
            yield return StartCoroutine(ZappitiClient.GetFilesRequest(folder.Path, ScanConst.VideoExtension.ToArray(), f => resultFile = f));
            onRefreshCompleted(resultFile);
        }

        protected override IEnumerator GetSmbShares(string path, 
            string username, string cryptedPassword, 
            string workgroup, Action<FolderInfo[]> onResult)
        {
            // Without a callback, no request is made.
            if (onResult == null)
                yield break;

            SharedFoldersResult result = null;
            yield return StartCoroutine(ZappitiClient.GetSharedFolders(path, username, cryptedPassword, null, requestResult => result = requestResult));

            // A missing result or any error code is reported as null rather than an empty array.
            if (result == null || result.ErrorCode != Renvetec.Api.Common.ErrorCode.Success)
            {
                onResult(null);
                yield break;
            }
            onResult(result.Folders);
        }

        /// <summary>
        /// The credentials are stored whenever the request succeeds, before IsValid is reported, so
        /// they are kept even when IsValid is false.
        /// </summary>
        public override IEnumerator TestCredential(FolderInfo path, string username, string cryptedPassword, Action<bool> onResult)
        {
            if (onResult == null)
                yield break;

            TestCredentialResult result = null;
            yield return StartCoroutine(ZappitiClient.TestCredentialRequest(path, username, cryptedPassword, requestResult => result = requestResult));
            if (result == null || result.ErrorCode != Renvetec.Api.Common.ErrorCode.Success)
            {
                onResult(false);
                yield break;
            }

            User = username;
            CryptedPassword = cryptedPassword;
            onResult(result.IsValid);
        }

        public override string GetNetbiosName()
        {
            throw new Exception("THERE IS NO NETBIOS NAME IN SERVER BROWING MODE");
        }

        public override string GetLabelIfAny(string path, ref bool reloadVolumeLabel)
        {
            return null;
        }

        public override bool IsPlayerSharedFolderAvailable(string playerName)
        {
            // Matching is an exact, case-sensitive comparison against these four player names.
            string[] renvetecDevices = new string[]
            {
               "Renvetec 4K HDR",
               "Renvetec Player Neo",
               "Renvetec Player Reference",
               "Renvetec Player Signature"
            };
            return renvetecDevices.Contains(playerName);
        }
    }
}
