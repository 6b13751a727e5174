/*
 * Downloads a URL to a destination path with WebClient and shows progress on a slider.
 * DownloadVideo starts an asynchronous download into the destination plus "tmp", and on completion
 * the temporary file replaces the destination. Errors and cancellation also mark the download
 * finished, so callers wait with WaitUntilDownloadFinished and then check IsCanceled. Starting a
 * new download cancels one still running.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Net;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.MireVideo
{
    public class ExternalAssetDownloader : MonoBehaviour
    {

        [SerializeField]
        private Slider _downloadSlider;

        private bool _downloadTerminated = false;
        private bool _canceled = false;

        private WebClient _webClient;
        private string _currentPath;

        /// <summary>
        /// As an iterator, the body runs only when enumerated, for example through StartCoroutine.
        /// It ends once the download has started, not when it finishes.
        /// </summary>
        public IEnumerator DownloadVideo(string url, string destination)
        {
            if (_webClient != null)
            {
                CancelDownload();
            }
            _canceled = false;
            _downloadTerminated = false;

            try
            {
                // A HEAD request runs first. If it fails, for example when there is no
                // Content-Length header to parse, the error is reported before any download
                // starts.
                var request = WebRequest.Create(url);
                request.Method = "HEAD";
                using (var response = request.GetResponse())
                {
                    var fileSize = float.Parse(response.Headers.Get("Content-Length"));
                }

                _currentPath = destination;
                _webClient = new WebClient();
                _webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(OnDownloadCompleated);
                _webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(OnDownloadProgressChanged);

                // Writing to a temporary name means the destination is only replaced once the
                // whole file has arrived.
                _webClient.DownloadFileAsync(new System.Uri(url), _currentPath + "tmp");
            }
            catch (Exception e)
            {
                NotifyError("MireVideo.Error", e.Message);
                yield break;
            }
        }

        private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs arguments)
        {
            _downloadSlider.value = arguments.ProgressPercentage / 100f;
        }

        private void OnDownloadCompleated(object sender, AsyncCompletedEventArgs arguments)
        {
            // Events from a client that was cancelled or replaced are ignored, so an old download
            // cannot move its file or end the current wait.
            if (arguments.Cancelled || sender != _webClient)
            {
                return;
            }
            if (arguments.Error != null && !arguments.Cancelled)
            {
                // Deletes the partial temporary file and marks the download finished and canceled.
                CancelDownload();
                NotifyError("MireVideo.Error", arguments.Error.Message);
                return;
            }

            // File.Move throws if the destination already exists, so an existing file is replaced.
            if (File.Exists(_currentPath))
            {
                File.Delete(_currentPath);
            }
            File.Move(_currentPath + "tmp", _currentPath);
            _downloadTerminated = true;
        }

        private void NotifyError(string messageType, string error)
        {
            NotifierHelper.Show(messageType, NotificationType.Error);
            Debug.LogError(error);
            // An error therefore also ends the wait and makes IsCanceled return true.
            CancelDownload();
        }

        public void CancelDownload()
        {
            if (_webClient != null)
            {
                _webClient.CancelAsync();
            }
            // Clearing the client makes any late completion event from it fail the sender check.
            _webClient = null;

            if ( _currentPath != null && File.Exists(_currentPath + "tmp"))
            {
                File.Delete(_currentPath + "tmp");
            }
            _currentPath = null;

            _canceled = true;
            // Cancelling counts as finished so WaitUntilDownloadFinished returns.
            _downloadTerminated = true;
        }

        public IEnumerator WaitUntilDownloadFinished()
        {
            while (!_downloadTerminated)
            {
                yield return null;
            }
        }

        public bool IsCanceled()
        {
            return _canceled;
        }
    }
}
