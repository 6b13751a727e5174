/*
 * Downloads pictures, either from a plain URL or from the Zappiti server by hash and size, and
 * writes the bytes to a cache path, while a shared DownloadsListHolder records which keys are in
 * flight. Each Ask method starts a download coroutine only when its key is not pending, then
 * yields frame by frame until the key leaves the list, so callers asking for the same key share
 * one download. Fetching and file writing run through ThreadedMethod delegates that the coroutines
 * wait on. Start must have run before any of this, since it sets both Instance and the pending
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using UnityEngine;

namespace Assets.Scripts.Business.Pictures
{
    public class ZappitiPictureDownloadManager : MonoBehaviour
    {
        /// <summary>
        /// Lock guards only the read of _instance and ListLock only the read of the
        /// _pendingDownloads reference; neither covers calls made on the holder afterwards.
        /// </summary>
        private static readonly object Lock = new object();
        private static readonly object ListLock = new object();
        private static ZappitiPictureDownloadManager _instance;

        private DownloadsListHolder _pendingDownloads;

        /// <summary>
        /// Null until Start has run, so PictureDownloadTask and the Ask methods need Start to have
        /// happened first.
        /// </summary>
        public static ZappitiPictureDownloadManager Instance
        {
            get
            {
                lock (Lock)
                {
                    return _instance;
                }
            }
        }

        public DownloadsListHolder PendingDownloads
        {
            get
            {
                lock (ListLock)
                {
                    return _pendingDownloads;
                }
            }
        }

        public int DownloadCount
        {
            get { return PendingDownloads.Count; }
        }

        void Start()
        {
            _instance = this;
            _pendingDownloads = new DownloadsListHolder();
        }

        /// <summary>
        /// Swaps in an empty list, so URLs registered in the old list no longer count as pending
        /// for new requests.
        /// </summary>
        public void ResetManager()
        {
            _pendingDownloads = new DownloadsListHolder();
        }

        public IEnumerator AskDownloadFromUrl(string url, string dest, bool showLoadingBar = false)
        {
            if (!PendingDownloads.IsDownloadPending(url))
                StartCoroutine(DownloadPictureFromUrl(url, dest, showLoadingBar));

            // StartCoroutine runs the new coroutine up to its first yield immediately, and the
            // PictureDownloadTask built there registers url before this wait begins, so the wait
            // does not end at once.
            var wait = WaitDownloadOverEnumerator(url);
            while (wait.MoveNext()) yield return null;
        }

        public IEnumerator AskDownloadFromZappitiServer(string hash, int width, int height, string dest, bool showLoadingBar = false)
        {
            // The pending key is hash_widthxheight, for example hash "ab" at 200 by 300 gives
            // "ab_200x300"; DownloadPictureFromZappitiServer builds the same key, and both must
            // match for the wait to see it.
            var url = String.Format("{0}_{1}x{2}", hash, width, height);
            if (!PendingDownloads.IsDownloadPending(url))
                StartCoroutine(DownloadPictureFromZappitiServer(hash, width, height, dest, showLoadingBar));

            var wait = WaitDownloadOverEnumerator(url);
            while (wait.MoveNext()) yield return null;
        }

        private IEnumerator DownloadPictureFromUrl(string url, string dest, bool showLoadingBar)
        {
            // The using block keeps url registered through both the fetch and the cache write, so
            // waiters resume only after the write has finished or failed.
            using (new PictureDownloadTask(url))
            {
                var bytes = (byte[]) null;

                var picturesDownloadThread = new ThreadedMethod(delegate
                {
                    var webRequestHelper = new WebRequestHelper();

                    if (showLoadingBar)
                    {
                        var size = 0L;
                        // OnStart supplies the total size, kept so each OnProgress call can report
                        // progress against it for this url.
                        webRequestHelper.OnStart += delegate(long l) { size = l; };
                        webRequestHelper.OnProgress +=
                            delegate(long l) { RootController.Instance.SetLoadingBarValue(l, size, url); };
                    }
                    bytes = webRequestHelper.GetData(url);
                });
                yield return StartCoroutine(picturesDownloadThread.WaitThreadOver());

                yield return StartCoroutine(WriteBytesInCache(dest, bytes));
            }
        }

        private IEnumerator DownloadPictureFromZappitiServer(string hash, int width, int height, string dest, bool showLoadingBar)
        {
            var bytes = (byte[]) null;
            var url = String.Format("{0}_{1}x{2}", hash, width, height);
            using (new PictureDownloadTask(url))
            {
                yield return
                    StartCoroutine(ZappitiClient.GetPictureFromZappitiServer(hash, width, height, showLoadingBar,
                        delegate(byte[] data)
                        {
                            bytes = data;
                        }));

                yield return StartCoroutine(WriteBytesInCache(dest, bytes));
            }
        }

        private IEnumerator WriteBytesInCache(string dest, byte[] bytes)
        {
            string error = null;
            var picturesDownloadThread = new ThreadedMethod(delegate
            {
                // Null bytes skip the write; any exception from creating the directory or writing
                // the file is kept as its message and logged after the thread wait.
                if (bytes != null)
                    try
                    {
                        var directory = Path.GetDirectoryName(dest);
                        if (!Directory.Exists(directory))
                        {
                            Directory.CreateDirectory(directory);
                        }

                        File.WriteAllBytes(dest, bytes);
                    }
                    catch (Exception e)
                    {
                        error = e.Message;
                    }
            });
            yield return StartCoroutine(picturesDownloadThread.WaitThreadOver());
            if (!String.IsNullOrEmpty(error))
                Debug.LogError(error);
        }

        private IEnumerator WaitDownloadOverEnumerator(string url)
        {
            while (PendingDownloads.IsDownloadPending(url))
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Holds the set of pending keys plus a Count that moves by one on every register or unregister
    /// call.
    /// </summary>
    public class DownloadsListHolder
    {
        private HashSet<string> _pendingDownloads;

        public int Count { get; private set; }

        public DownloadsListHolder()
        {
            _pendingDownloads = new HashSet<string>();
            Count = 0;
        }

        public void RegisterDownload(string url)
        {
            _pendingDownloads.Add(url);
            Count++;
        }

        public void UnRegisterDownload(string url)
        {
            _pendingDownloads.Remove(url);
            Count--;
        }

        public bool IsDownloadPending(string url)
        {
            return _pendingDownloads.Contains(url);
        }
    }
}
