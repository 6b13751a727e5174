/*
 * Wraps one menu stream, passing the shared handle, the Menu kind and the stream index to
 * BaseStream.
 */
using System;

namespace Assets.Scripts.Framework.MediaInfoClass.Models.StreamKindClass
{
    public sealed class MenuStream : BaseStream
    {
        internal MenuStream(MediaInfo mediaInfo, Int32 streamIndex)
            : base(mediaInfo, StreamKind.Menu, streamIndex)
        {
        }
    }
}
