using System;

namespace Assets.Scripts.Framework.MediaInfoClass.Models.StreamKindClass
{
    /// <summary>
    /// One stream of an analysed file, read through the file's MediaInfo handle.
    /// </summary>
    public abstract class BaseStream
    {
        internal readonly MediaInfo mediaInfo;

        private readonly StreamKind _streamKind;

        private readonly Int32 _streamIndex;

        internal BaseStream(MediaInfo mediaInfo, StreamKind streamKind, Int32 streamIndex)
        {
            this.mediaInfo = mediaInfo;
            this._streamKind = streamKind;
            this._streamIndex = streamIndex;
        }

        /// <summary>
        /// Text of one field of this stream, e.g. "Format" or "Duration"; empty when unknown.
        /// </summary>
        public String Get(String parameter)
        {
            return this.mediaInfo.Get(this._streamKind, this._streamIndex, parameter);
        }
    }
}
