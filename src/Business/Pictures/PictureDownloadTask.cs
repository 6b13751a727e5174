/*
 * Registers a URL with the picture download manager's pending list on construction and removes it
 * on Dispose, so a using block spans one download.
 */
using System;

namespace Assets.Scripts.Business.Pictures
{
    public class PictureDownloadTask : IDisposable
    {
        private string _url;

        public PictureDownloadTask(string url)
        {
            _url = url;
            ZappitiPictureDownloadManager.Instance.PendingDownloads.RegisterDownload(_url);
        }

        public void Dispose()
        {
            ZappitiPictureDownloadManager.Instance.PendingDownloads.UnRegisterDownload(_url);

        }
    }
}
