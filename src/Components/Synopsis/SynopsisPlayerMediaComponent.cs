using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Helpers.PlayerHelpers;
using Renvetec.Api.Common;
using UnityEngine;

namespace Assets.Scripts.Components.Synopsis
{
    /// <summary>
    /// Overlay shown while a media plays: it mounts the media's path and starts the native player
    /// on it. It stays until Cancel, or closes at once when the path cannot be mounted or the
    /// player does not start.
    /// </summary>
    public class SynopsisPlayerMediaComponent : MonoBehaviour
    {
        public Media Media { get; set; }

        public SynopsisComponent Parent { get; set; }

        /// <summary>
        /// Media is assigned just after the overlay is created, so playback waits for it.
        /// </summary>
        private IEnumerator Start()
        {
            yield return new WaitUntil(() => Media != null);

            using (var mountResult = new MountResult { MountErrorCode = MountErrorCode.Mounted, MountedPath = Media.Path })
            {
                // A path below a library folder is mounted; any other (a link, a local file) is
                // played as it is.
                var pathHelper = PathHelperFactory.Create();
                if (pathHelper.GetFolderFromDatabasePath(Media.Path) != null)
                {
                    yield return StartCoroutine(pathHelper.GetContextualMediaPathCoroutine(Media.Path, true, cmp => mountResult.CopyFrom(cmp)));
                }

                if (mountResult.MountErrorCode != MountErrorCode.Mounted)
                {
                    NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("Messages.PathNotFound"), Media.Path), NotificationType.Error);
                    Cancel();
                    yield break;
                }

                LastVideoPlayedInfo.Set(mountResult.MountedPath, null, Media);

                PlayNatifResult playResult = null;
                yield return StartCoroutine(PlayerHelperFactory.Create().PlayNatif(mountResult.MountedPath, AbstractPathHelper.GetUiPath(Media.Path), r => playResult = r, Media.Id));

                if (playResult == null || !playResult.IsVideoStarted)
                {
                    Cancel();
                }
            }
        }

        /// <summary>
        /// Closes the overlay; the synopsis accepts a new play request once it is gone.
        /// </summary>
        public void Cancel()
        {
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            if (Parent != null)
            {
                Parent.IsOverlayPlayerOn = false;
            }
        }
    }
}
