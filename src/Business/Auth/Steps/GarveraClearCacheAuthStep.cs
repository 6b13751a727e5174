/*
 * Holds the checks for removing cached Garvera video files that have no entry in the video tree or
 * that changed on the server after they were stored. DoWork sets the connect error to None and
 * runs CheckGarveraFiles, which returns at once. The per-file check indexes the tree by name in
 * _garveraVideoElements and deletes a local file with no matching entry. Otherwise it asks the
 * server for the video's last-modified time with a HEAD request and deletes the file if it was
 * created before that time.
 */
using Assets.Scripts.Business.Garvera;
using Assets.Scripts.Components;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Business.Auth.Steps
{
    /// <summary>
    /// Same rules as the test-video cache step, but for Garvera videos. DoWork always leaves the
    /// connect error at None.
    /// </summary>
    class GarveraClearCacheAuthStep : IAuthStep
    {
        GarveraVideoElement _rootGarveraVideoElement;
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;

            yield return CheckGarveraFiles();

        }

        private IEnumerator CheckGarveraFiles()
        {
            yield break;
        }

        IEnumerator CheckIfLocalFileIsOutdatedOrDeleted(string file)
        {
            FileInfo info = new FileInfo(file);
            ConstructDictionnary(info.Name, _rootGarveraVideoElement);
            GarveraVideoElement element = null;
            // Keys are element names, matched against the local file's name with its extension but
            // without its folder.
            if (_garveraVideoElements.ContainsKey(info.Name))
            {
                element = _garveraVideoElements[info.Name];
            }
            if (element != null)
            {
                CheckDateLastModification(element, info);
            }
            else
            {
                DeleteGarveraFile(info.FullName);
            }
            yield return null;

        }

        void CheckDateLastModification(GarveraVideoElement element, FileInfo fileInfo)
        {
            // GetResponse is synchronous, so the frame blocks until the server answers. A failed
            // request, or a missing Last-Modified header, throws out of this method.
            var req = System.Net.WebRequest.Create(element.DownloadUrl);
            req.Method = "HEAD";
            using (var resp = req.GetResponse())
            {

                // Parses the RFC 1123 HTTP date form as UTC, so it compares directly with the
                // file's UTC creation time.
                DateTime? date = DateTime.ParseExact(resp.Headers.Get("Last-Modified"), "ddd, dd MMM yyyy HH:mm:ss 'GMT'", System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
                    // A negative result means the local copy was created before the server's last
                    // change, so it is removed. Equal or later creation times keep the file.
                    if (DateTime.Compare(File.GetCreationTimeUtc(fileInfo.FullName), (DateTime)date) < 0)
                    {
                        DeleteGarveraFile(fileInfo.FullName);
                    }
            }
        }

        Dictionary<string, GarveraVideoElement> _garveraVideoElements = new Dictionary<string, GarveraVideoElement>();
        void ConstructDictionnary(string fileName, GarveraVideoElement source)
        {
            // The first element seen with a given name wins. The check keeps Add from throwing on
            // duplicate names or on a repeated walk, since the dictionary lives as long as the
            // step.
            if (!_garveraVideoElements.ContainsKey(source.Name))
                _garveraVideoElements.Add(source.Name, source);

            if (source.Children != null && source.Children.Any())
            {
                foreach (var child in source.Children)
                {
                    ConstructDictionnary(fileName, child);
                }
            }
        }

        private void DeleteGarveraFile(string filename)
        {
            try
            {
                
                // Failures such as a file in use are logged with the file name instead of thrown,
                // so the caller goes on.
                File.Delete(filename);
            }
            catch (Exception ex)
            {
                Debug.LogError("Garvera delete " + filename + ", ex : " + ex);
            }
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return "";
        }
    }
}
