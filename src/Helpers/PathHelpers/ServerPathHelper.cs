/*
 * Path helper for a mode where no local path is resolved and mounting is requested from the
 * server. Mount starts with a Failed result and replaces its code and path only when the request
 * succeeds and returns a mount code.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using System;
using System.Collections;
using Renvetec.Api.Common;

namespace Assets.Scripts.Helpers.PathHelpers
{
    public class ServerPathHelper: AbstractPathHelper
    {
        /// <summary>
        /// Always reports null, so this helper never resolves media paths locally.
        /// </summary>
        public override IEnumerator GetContextualMediaPathCoroutine(string databasePath, bool retryPopUp, Folder folder, Action<MountResult> action)
        {
            if (action != null)
            {
                action(null);
            }
            yield break;
        }

        public override string LookForRemovableDevice(string FolderPath, Guid storageId)
        {
            return null;
        }

        public override IEnumerator Mount(Renvetec.Api.Common.Folder folder, Action<MountResult> onResult)
        {
            // Without a callback, no request is sent.
            if (onResult == null)
            {
                yield break;
            }

            MountResult result = new MountResult() { MountErrorCode = MountErrorCode.Failed, MountedPath = null };
            Renvetec.Api.Common.Results.ServerMountResult requResult = null;
            yield return RootController.Instance.StartCoroutine(ZappitiClient.ServerMountRequest(folder.Host, folder.Path, folder.UserName, folder.UserCryptedPassword, (requestResult) =>
            {
                requResult = requestResult;
            }));

            if (requResult != null && requResult.ErrorCode == Renvetec.Api.Common.ErrorCode.Success &&
                !string.IsNullOrEmpty(requResult.MountErrorCode))
            {
                // The code arrives as text and is parsed by enum name; a name that is not in
                // MountErrorCode makes Enum.Parse throw.
                result.MountErrorCode = (MountErrorCode)Enum.Parse(typeof(MountErrorCode), requResult.MountErrorCode);
                result.MountedPath = requResult.MountedPath;
            }

            onResult(result);
        }
    }
}
