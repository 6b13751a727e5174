/*
 * Reads or rewrites a four-character code stored at a fixed byte offset in .avi, .divx and .mp4
 * files. IsSupported opens the file read-only and reports whether the code there is one of five
 * listed values. Update opens it read-write, reads the same bytes, then overwrites them with
 * "XVID". Both go through Execute, which returns false for other extensions and for any exception
 * while opening, seeking, reading or writing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Assets.Scripts.Business
{
    internal static class FourCC
    {
        /// <summary>
        /// Stored in upper case because the bytes read are upper-cased before the lookup, so the
        /// match ignores letter case.
        /// </summary>
        private static readonly HashSet<string> FourCcCodes;

        static FourCC()
        {
            FourCcCodes = new HashSet<string>();
            FourCcCodes.Add("DIVX");
            FourCcCodes.Add("DIV4");
            FourCcCodes.Add("DIV5");
            FourCcCodes.Add("DX50");
            FourCcCodes.Add("FMP4");
        }

        public static bool IsSupported(string contextualPath)
        {
            return Execute(contextualPath, false);
        }

        public static bool Update(string contextualPath)
        {
            return Execute(contextualPath, true);
        }

        private static bool Execute(string contextualPath, bool write)
        {
            try
            {
                // The extension check ignores case: "MOVIE.AVI" passes, while ".mkv" returns false
                // without opening the file.
                if (!contextualPath.EndsWith(".avi", StringComparison.InvariantCultureIgnoreCase)
                    && !contextualPath.EndsWith(".divx", StringComparison.InvariantCultureIgnoreCase)
                    && !contextualPath.EndsWith(".mp4", StringComparison.InvariantCultureIgnoreCase))
                {
                    return false;
                }

                var fileAccess = FileAccess.Read;

                if (write)
                {
                    fileAccess = FileAccess.ReadWrite;
                }

                using (var stream = File.Open(contextualPath, FileMode.Open, fileAccess))
                {
                    byte[] bytes = new byte[4];
                    // The read and the write use the same fixed offset, so Update replaces exactly
                    // the four bytes that IsSupported inspects.
                    stream.Seek(188, SeekOrigin.Begin);
                    stream.Read(bytes, 0, 4);
                    string codecId = Encoding.ASCII.GetString(bytes).ToUpperInvariant();
                    var isSupported = FourCcCodes.Contains(codecId);

                    if (!write)
                    {
                        return isSupported;
                    }
                    // In write mode the code is replaced even when the value read is not in the
                    // set, and true is returned.
                    bytes = Encoding.ASCII.GetBytes("XVID");
                    stream.Seek(188, SeekOrigin.Begin);
                    stream.Write(bytes, 0, 4);

                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
