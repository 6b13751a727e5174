/*
 * Wraps one audio stream of the file, passing the shared handle, the Audio kind and the stream
 * index to BaseStream.
 */
using System;

namespace Assets.Scripts.Framework.MediaInfoClass.Models.StreamKindClass
{
    public sealed class AudioStream : BaseStream
    {
        internal AudioStream(MediaInfo mediaInfo, Int32 streamIndex)
            : base(mediaInfo, StreamKind.Audio, streamIndex)
        {
        }
    }
}
