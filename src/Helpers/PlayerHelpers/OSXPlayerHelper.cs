/*
 * Plays media on macOS by passing paths and URLs to the system open command without a shell.
 * OpenVideoFile does existence checks and shows notifications on failure. Music, streams, trailers
 * and native playback all go through that one method, while the playlist, FourCC and playing-state
 * hooks do nothing.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Youtube;

namespace Assets.Scripts.Helpers.PlayerHelpers
{
    public class OSXPlayerHelper : AbstractPlayerHelper
    {
        public override void OpenWithDefaultSystemApplication(string url)
        {
            Process.Start(new ProcessStartInfo("open", QuoteArgument(url))
            {
                UseShellExecute = false
            });
        }

        /// <summary>
        /// Wraps the value in single quotes and turns each embedded quote into '\'' so it stays
        /// literal; it's becomes 'it'\''s', and null becomes ''.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "'\\''") + "'";
        }

        /// <summary>
        /// Opens the file synchronously and reports on the first step; a start with the disc menu
        /// is never reported.
        /// </summary>
        public override IEnumerator PlayNatif(string contextualMediaPath, string uiMediaPath, Action<PlayNatifResult> playNatifReturn, Guid mediaId = default(Guid))
        {
            bool result = OpenVideoFile(contextualMediaPath, uiMediaPath);

            playNatifReturn?.Invoke(new PlayNatifResult { IsVideoStarted = result, IsVideoStartedWithMenuBluRay = false });
            yield break;
        }

        public override IEnumerator PlayStream(string streamUrl, Media media)
        {
            OpenVideoFile(streamUrl, streamUrl);
            yield break;
        }

        /// <summary>
        /// Picks the first entry that is on YouTube and has a key. With no trailers or no match, it
        /// ends without calling trailerStarted.
        /// </summary>
        public override IEnumerator PlayTrailer(YoutubeTrailerResult[] youtubeTrailers, Action<bool> trailerStarted)
        {
            if (youtubeTrailers == null)
            {
                yield break;
            }

            var trailer = youtubeTrailers.FirstOrDefault(k => k.Site == "YouTube" && k.Key != null);

            if (trailer == null)
            {
                yield break;
            }

            bool result = OpenVideoFile($"http://www.youtube.com/watch?v={trailer.Key}", null);

            trailerStarted?.Invoke(result);
        }

        /// <summary>
        /// A path that is neither a URL nor an existing file or directory shows a missing-media
        /// notice and returns false. A failure to start the process shows a play error and also
        /// returns false. The notices show the UI path when one is given.
        /// </summary>
        private bool OpenVideoFile(string contextualMediaPath, string uiMediaPath)
        {

            try
            {
                if (!IsUrl(contextualMediaPath) && !Exist(contextualMediaPath))
                {
                    NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.ErrorMissingMedia", uiMediaPath ?? contextualMediaPath), NotificationType.Information);
                    return false;
                }

                Process.Start(new ProcessStartInfo("open", QuoteArgument(contextualMediaPath)) { UseShellExecute = false });

                return true;
            }
            catch (Exception)
            {
                NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("Messages.ErrorPlayMedia"), uiMediaPath ?? contextualMediaPath ?? string.Empty), NotificationType.Information);
                return false;
            }
        }

        /// <summary>
        /// Reports success without doing anything with the playlist.
        /// </summary>
        public override bool VideoPlaylist(string[] playlist, string currentVideo)
        {
            return true;
        }

        /// <summary>
        /// Opened the same way as a video.
        /// </summary>
        public override bool OpenMusicFile(string contextualMediaPath, string uiMediaPath, bool subFolderIncluded = false, bool forcePlaylist = false)
        {
            return OpenVideoFile(contextualMediaPath, uiMediaPath);
        }

        public override bool NeedsFourCC(string contextualPath)
        {
            return false;
        }

        protected override IEnumerator GetYoutubeVideoUrl(string youtubevideoId, Action<string> onResult)
        {
            if (onResult != null)
            {
                onResult($"http://www.youtube.com/watch?v={youtubevideoId}");
            }
            yield break;
        }

        public override void SetIsPlaying(bool isPlaying)
        {
        }
    }
}
