/*
 * Wraps one text stream, passing the shared handle, the Text kind and the stream index to
 * BaseStream.
 */
using System;

namespace Assets.Scripts.Framework.MediaInfoClass.Models.StreamKindClass
{
    public sealed class TextStream : BaseStream
    {
        internal TextStream(MediaInfo mediaInfo, Int32 streamIndex)
            : base(mediaInfo, StreamKind.Text, streamIndex)
        {
        }
    }
}
