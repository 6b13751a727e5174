/*
 * Wraps one video stream, passing the shared handle, the Video kind and the stream index to
 * BaseStream.
 */
using System;

namespace Assets.Scripts.Framework.MediaInfoClass.Models.StreamKindClass
{
    public sealed class VideoStream : BaseStream
    {
        internal VideoStream(MediaInfo mediaInfo, Int32 streamIndex)
            : base(mediaInfo, StreamKind.Video, streamIndex)
        {
        }
    }
}
