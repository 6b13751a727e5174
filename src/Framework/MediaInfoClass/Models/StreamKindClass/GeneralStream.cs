/*
 * Gives the file its own fresh MediaInfo at stream index 0 of the General kind and runs the
 * analysis in the constructor. It then caches the number of streams of each kind in protected
 * fields that subclasses can read. Open must finish before CountStreams runs, and with no native
 * library every count stays 0.
 */
using System;
using System.IO;

namespace Assets.Scripts.Framework.MediaInfoClass.Models.StreamKindClass
{
    /// <summary>
    /// The whole file: opens it and counts its streams of each kind.
    /// </summary>
    public class GeneralStream : BaseStream
    {
        protected Int32 videoCount;
        protected Int32 audioCount;
        protected Int32 textCount;
        protected Int32 imageCount;
        protected Int32 chapterCount;
        protected Int32 menuCount;

        public GeneralStream(String filePath)
            : base(new MediaInfo(), StreamKind.General, 0)
        {
            this.mediaInfo.Open(filePath);
            this.CountStreams();
        }

        public GeneralStream(Stream stream, Int32 chunkSize)
            : base(new MediaInfo(), StreamKind.General, 0)
        {
            this.mediaInfo.Open(stream, chunkSize);
            this.CountStreams();
        }

        /// <summary>
        /// Each Count is one native call, made once here so that later reads use the cached fields.
        /// </summary>
        private void CountStreams()
        {
            this.videoCount = this.mediaInfo.Count(StreamKind.Video);
            this.audioCount = this.mediaInfo.Count(StreamKind.Audio);
            this.textCount = this.mediaInfo.Count(StreamKind.Text);
            this.imageCount = this.mediaInfo.Count(StreamKind.Image);
            // Chapters are the library's "Other" kind.
            this.chapterCount = this.mediaInfo.Count(StreamKind.Other);
            this.menuCount = this.mediaInfo.Count(StreamKind.Menu);
        }
    }
}
