/*
 * Declares kernel32 imports for loading a native library and looking up its functions, plus a
 * static field for the library handle. GetFileInfoFromMediaInfo returns null for any file name, so
 * callers must handle a null FileInfo.
 */
using System;
using System.Runtime.InteropServices;

namespace Assets.Scripts.Helpers.AnalyseHelpers.MediaInfoHelpers
{
    internal class WinOSXMediaInfoHelper : AbstractMediaInfoHelper
    {
        #region NativeMethods

        private static class NativeMethods
        {
            // Win32 DLL access
            [DllImport("kernel32.dll")]
            public static extern IntPtr LoadLibrary(string dllToLoad);

            [DllImport("kernel32.dll")]
            public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

            [DllImport("kernel32.dll")]
            public static extern bool FreeLibrary(IntPtr hModule);
        }

        #endregion

        private static IntPtr _lib;

        public override FileInfo GetFileInfoFromMediaInfo(string filename)
        {
            return null;
        }

        public void LoadNativeDll()
        {
        }
    }
}
