using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Assets.Scripts.Business
{
    /// <summary>
    /// Stands in for the bridge to the player firmware. Off the player there is no remote model
    /// and no file provider; a Blu-ray image is mounted with hdiutil on macOS, elsewhere not.
    /// </summary>
    public class ZappitiPluginFirmwareBridge
    {
        /// <summary>
        /// Folder that holds the mounted images, ending with a separator.
        /// </summary>
        public static string MountRoot
        {
            get { return Path.Combine(Application.persistentDataPath, "Mount") + "/"; }
        }

        /// <summary>
        /// Null: no player here.
        /// </summary>
        public string GetRemoteModel()
        {
            return null;
        }

        /// <summary>
        /// Only the player shares its files through a provider, so nothing is set here.
        /// </summary>
        public void SetFileProviderAuthority(string authority)
        {
        }

        /// <summary>
        /// Mounts the image at MountRoot + "disk", in place of the image mounted before.
        /// </summary>
        public void MountBlurayIso(string isoPath)
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return;
            }

            string mountPoint = MountRoot + "disk";
            RunHdiutil("detach", "-quiet", mountPoint);
            Directory.CreateDirectory(mountPoint);
            RunHdiutil("attach", "-readonly", "-nobrowse", "-mountpoint", mountPoint, isoPath);
        }

        private static void RunHdiutil(params string[] arguments)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("hdiutil") { UseShellExecute = false };
            foreach (string argument in arguments)
            {
                startInfo.ArgumentList.Add(argument);
            }

            using (Process process = Process.Start(startInfo))
            {
                process.WaitForExit();
            }
        }
    }
}
