/*
 * Holds the checks for removing cached Mire video files that have no entry in the video tree or
 * that changed on the server after they were stored. DoWork sets the connect error to None and
 * runs CheckMireFiles, which returns at once. The per-file check indexes the tree by name, deletes
 * unmatched files, and otherwise compares the file's creation time with the server's Last-Modified
 * header.
 */
using Assets.Scripts.Business.MireVideo;
using Assets.Scripts.Components;
using Assets.Scripts.Components.MireVideo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Business.Auth.Steps
{
    class MireVideoClearCacheAuthStep : IAuthStep
    {
        MireVideoElement _rootMireVideoElement;
        public IEnumerator DoWork(AuthSequenceContext context)
        {
            context.CurrentConnectError = ConnectErrorEnum.None;

            yield return CheckMireFiles();

        }

        private IEnumerator CheckMireFiles()
        {
            yield break;
        }

        IEnumerator CheckIfLocalFileIsOutdatedOrDeleted(string file)
        {
            FileInfo info = new FileInfo(file);
            ConstructDictionnary(info.Name, _rootMireVideoElement);
            MireVideoElement element = null;
            // Lookup is by the file's bare name with its extension, matched against element names.
            if (_mireVideoElements.ContainsKey(info.Name))
            {
                element = _mireVideoElements[info.Name];
            }
            if (element != null)
            {
                CheckDateLastModification(element, info);
            }
            else
            {
                DeleteMireFile(info.FullName);
            }
            yield return null;

        }

        void CheckDateLastModification(MireVideoElement element, FileInfo fileInfo)
        {
            // The URL is the component's prefix joined with the element's relative path. The
            // blocking GetResponse throws if the request fails.
            var req = System.Net.WebRequest.Create(Path.Combine(MireVideoComponent.GetPrefix(), element.Path));
            req.Method = "HEAD";
            using (var resp = req.GetResponse())
            {

                // A missing header makes ParseExact throw. A present header is read as UTC in the
                // RFC 1123 form.
                DateTime? date = DateTime.ParseExact(resp.Headers.Get("Last-Modified"), "ddd, dd MMM yyyy HH:mm:ss 'GMT'", System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
                    // Only a local file created strictly before the server's modification time is
                    // deleted.
                    if (DateTime.Compare(File.GetCreationTimeUtc(fileInfo.FullName), (DateTime)date) < 0)
                    {
                        DeleteMireFile(fileInfo.FullName);
                    }
            }
        }

        Dictionary<string, MireVideoElement> _mireVideoElements = new Dictionary<string, MireVideoElement>();
        void ConstructDictionnary(string fileName, MireVideoElement source)
        {
            // Entries gathered on earlier walks stay in the field, so the guard keeps Add from
            // throwing on repeated or duplicate names.
            if (!_mireVideoElements.ContainsKey(source.Name))
                _mireVideoElements.Add(source.Name, source);

            if (source.Children != null && source.Children.Any())
            {
                foreach (var child in source.Children)
                {
                    ConstructDictionnary(fileName, child);
                }
            }
        }

        private void DeleteMireFile(string filename)
        {
            try
            {
                
                // Only the exception is logged, not the path; the error does not reach the caller.
                File.Delete(filename);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return "";
        }
    }
}
