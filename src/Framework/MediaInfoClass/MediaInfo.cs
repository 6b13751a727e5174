/*
 * Wraps one native MediaInfo instance in a SafeHandle, so the instance is deleted exactly once
 * when the wrapper is disposed or finalized. The constructor creates the instance. One Open
 * overload then analyses either a file path or a stream fed in chunks, and Count and Get read
 * their results from that same instance afterwards. When the library cannot be loaded the handle
 * stays zero and every method skips the native call: Count gives 0 and Get gives null, so callers
 * see a file with no streams.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Assets.Scripts.Framework.MediaInfoClass
{
    /// <summary>
    /// Handle on the native MediaInfo library (libmediainfo), which analyses media files. Where
    /// the library is not installed the handle stays invalid and every count and value is empty.
    /// </summary>
    internal sealed class MediaInfo : SafeHandle
    {
        /// <summary>
        /// Every import below binds to this name, and the platform loader resolves it on the first
        /// call, not when the class loads.
        /// </summary>
        private const string Library = "mediainfo";

        [DllImport(Library)]
        private static extern IntPtr MediaInfo_New();

        [DllImport(Library)]
        private static extern void MediaInfo_Delete(IntPtr handle);

        /// <summary>
        /// The A variants marshal their string arguments as UTF-8, so paths and parameter names
        /// with non-ASCII characters reach the library unchanged.
        /// </summary>
        [DllImport(Library)]
        private static extern IntPtr MediaInfoA_Open(IntPtr handle, [MarshalAs(UnmanagedType.LPUTF8Str)] string fileName);

        [DllImport(Library)]
        private static extern IntPtr MediaInfo_Open_Buffer_Init(IntPtr handle, long fileSize, long fileOffset);

        [DllImport(Library)]
        private static extern IntPtr MediaInfo_Open_Buffer_Continue(IntPtr handle, byte[] buffer, IntPtr bufferSize);

        [DllImport(Library)]
        private static extern long MediaInfo_Open_Buffer_Continue_GoTo_Get(IntPtr handle);

        [DllImport(Library)]
        private static extern IntPtr MediaInfo_Open_Buffer_Finalize(IntPtr handle);

        [DllImport(Library)]
        private static extern IntPtr MediaInfo_Count_Get(IntPtr handle, IntPtr streamKind, IntPtr streamNumber);

        [DllImport(Library)]
        private static extern IntPtr MediaInfoA_Get(IntPtr handle, IntPtr streamKind, IntPtr streamNumber, [MarshalAs(UnmanagedType.LPUTF8Str)] string parameter, IntPtr kindOfInfo, IntPtr kindOfSearch);

        public MediaInfo()
            : base(IntPtr.Zero, true)
        {
            // DllNotFoundException derives from TypeLoadException, so a missing library lands in
            // the catch below and leaves the handle at zero.
            try
            {
                this.SetHandle(MediaInfo_New());
            }
            catch (TypeLoadException)
            {
                // No native library on this machine.
            }
        }

        public override bool IsInvalid
        {
            get { return this.handle == IntPtr.Zero; }
        }

        /// <summary>
        /// SafeHandle calls this only for a handle that is not invalid, so MediaInfo_Delete never
        /// receives zero.
        /// </summary>
        protected override bool ReleaseHandle()
        {
            MediaInfo_Delete(this.handle);
            return true;
        }

        public void Open(String filePath)
        {
            if (!this.IsInvalid)
            {
                MediaInfoA_Open(this.handle, filePath);
            }
        }

        /// <summary>
        /// Feeds the stream chunk by chunk until the library has read enough, seeking where it asks.
        /// </summary>
        public void Open(Stream stream, Int32 chunkSize)
        {
            if (this.IsInvalid)
            {
                return;
            }

            // The stream must support Length and Seek, because Length is read at the start and
            // again after each jump.
            Byte[] buffer = new Byte[chunkSize];
            MediaInfo_Open_Buffer_Init(this.handle, stream.Length, 0);
            Int32 read;
            while ((read = stream.Read(buffer, 0, chunkSize)) > 0)
            {
                // Bit 3 of the status means the library needs no more data.
                if (((Int64)MediaInfo_Open_Buffer_Continue(this.handle, buffer, (IntPtr)read) & 0x08) != 0)
                {
                    break;
                }

                // This is the offset the library wants to read from next, or -1 to keep reading in
                // order. After a jump, Init runs again with the new offset so the library counts
                // bytes from there.
                Int64 position = MediaInfo_Open_Buffer_Continue_GoTo_Get(this.handle);
                if (position != -1)
                {
                    stream.Seek(position, SeekOrigin.Begin);
                    MediaInfo_Open_Buffer_Init(this.handle, stream.Length, position);
                }
            }
            // Finalize runs whether the loop stopped on the done flag or at the end of the stream.
            MediaInfo_Open_Buffer_Finalize(this.handle);
        }

        public Int32 Count(StreamKind streamKind)
        {
            return this.IsInvalid ? 0 : (Int32)MediaInfo_Count_Get(this.handle, (IntPtr)streamKind, (IntPtr)(-1));
        }

        public String Get(StreamKind streamKind, Int32 streamNumber, String parameter)
        {
            return this.IsInvalid ? null : Marshal.PtrToStringUTF8(MediaInfoA_Get(this.handle, (IntPtr)streamKind, (IntPtr)streamNumber, parameter, (IntPtr)InfoKind.Text, (IntPtr)InfoKind.Name));
        }
    }
}
