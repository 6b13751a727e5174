/*
 * Finds or creates a network share for a folder and reports its UNC path. DoWorkShareFolder runs
 * the work on a background thread and yields once per frame until that work ends, then calls back
 * with the UNC or null. When no UNC exists and IsSharable agrees, ShareFolder launches an external
 * console tool with elevation to create the share. It tries a second, randomized name if the
 * launch fails, and the UNC is looked up again after a pause.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Assets.Scripts.Helpers;
using Renvetec.Api.Common;

namespace Assets.Scripts.Framework
{
    public class ShareFolderBusiness
    {
        public enum MethodStatus : uint
        {
            Success = 0,
            AccessDenied = 2,
            UnknownFailure = 8,
            InvalidName = 9,
            InvalidLevel = 10,
            InvalidParameter = 21,
            DuplicateShare = 22,
            RedirectedPath = 23,
            UnknownDevice = 24,
            NetNameNotFound = 25
        }

        private readonly Folder _folder;

        public ShareFolderBusiness(Folder folder)
        {
            _folder = folder;
        }

        public IEnumerator DoWorkShareFolder(Action<string> onResult)
        {
            string unc = null;

            var ShareThread = new ThreadedMethod(() =>
            {
                // unc is written by the worker thread and read only after the wait loop ends, so
                // the callback sees the final value.
                unc = GetUnc(_folder.Path);

                if (string.IsNullOrEmpty(unc) && IsSharable())
                {
                    ShareFolder();
                    // Process.Start does not wait for the console tool to finish, so this pause
                    // gives it a second before the UNC is looked up again; if the share is not
                    // ready by then, null is passed on.
                    Thread.Sleep(1000);
                    unc = GetUnc(_folder.Path);
                }
            });

            while (ShareThread.WaitThreadOver().MoveNext())
            {
                yield return null;
            }

            onResult(unc);
        }



        private bool IsSharable()
        {
            var shareCollection = new ShareCollection();
            var share = shareCollection.PathToShare(_folder.Path);

            // True when the path has no share, when its share is not a Disk share, or when a UNC
            // can already be built for it.
            return share == null || share.ShareType != ShareType.Disk || !string.IsNullOrEmpty(shareCollection.PathToUnc(_folder.Path));
        }

        public static string GetUnc(string path)
        {
            string unc = null;

            // A path already starting with \\ is treated as a UNC and returned unchanged; a null
            // path throws here.
            if (path.StartsWith(@"\\"))
            {
                unc = path;
            }
            else
            {
                var shareCollection = new ShareCollection();
                var share = shareCollection.PathToShare(path);

                if (share != null)
                {
                    // Specific case for CD-ROM where PathToUnc returns the local path !!!
                    if (share.ShareType == ShareType.Disk)
                    {
                        unc = shareCollection.PathToUnc(path);
                    }
                }
                else
                {
                    unc = shareCollection.PathToUnc(path);
                }
            }

            return unc;
        }

        private bool ShareFolder()
        {
            var newShareName = Path.GetFileNameWithoutExtension(_folder.Path);

            // try to create the share

            var methodStatus = ShareWithConsole(newShareName);

            // if the share already exists, try to create a share with a unique name
            if (methodStatus != MethodStatus.Success)
            {

                // The fallback name joins the folder name with the first five hex digits of a new
                // Guid, for example "Renvetec_Photos_3f2a1" for C:\Data\Photos. ShareWithConsole
                // reports Success whenever the process starts, so this runs only when the launch
                // itself throws.
                newShareName = "Renvetec_" + Path.GetFileNameWithoutExtension(_folder.Path) + "_" +
                               Guid.NewGuid().ToString().Substring(0, 5);

                methodStatus = ShareWithConsole(newShareName);

            }

            return methodStatus == MethodStatus.Success;
        }

        private MethodStatus ShareWithConsole(string name)
        {
            try
            {
                var folder = GetType().Assembly.CodeBase;

                // Both branches climb three directory levels from the assembly's CodeBase; in the
                // editor the search then continues under Assets\Plugins\Windows, and in both cases
                // the tool sits in an Externals folder.
                if (!ApplicationHelper.IsRunningInEditor)
                {
                    for (var i = 0; i < 3; i++)
                    {
                        folder = Path.GetDirectoryName(folder);
                    }
                }
                else
                {
                    for (var i = 0; i < 3; i++)
                    {
                        folder = Path.GetDirectoryName(folder);
                    }

                    folder = Path.Combine(folder, "Assets");
                    folder = Path.Combine(folder, "Plugins");
                    folder = Path.Combine(folder, "Windows");
                }

                folder = Path.Combine(folder, "Externals");
                var filename = Path.Combine(folder, "Renvetec.Console.exe");

                var info = new ProcessStartInfo
                {
                    FileName = filename,
                    Arguments = string.Format("Win32Share {0} {1}", QuoteArgument(_folder.Path), QuoteArgument(name)),
                    Verb = "runas"
                };

                Process.Start(info);
                // Success means only that the process was started, not that the share was created.
                return MethodStatus.Success;
            }
            catch (Exception)
            {
                return MethodStatus.UnknownFailure;
            }
        }

        private static string QuoteArgument(string value)
        {
            if (value == null)
            {
                return "\"\"";
            }

            var escaped = value.Replace("\"", "\\\"");
            // Trailing backslashes are counted so they can be doubled; without this, the last one
            // would escape the closing quote. For C:\Share\ the count is 1 and the argument
            // becomes "C:\Share\\".
            var trailing = escaped.Length - escaped.TrimEnd('\\').Length;
            return "\"" + escaped + new string('\\', trailing) + "\"";
        }
    }
}
