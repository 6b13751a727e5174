/*
 * Wraps one image stream; its internal constructor lets only code in this assembly create it from
 * the shared handle and an index.
 */
using System;

namespace Assets.Scripts.Framework.MediaInfoClass.Models.StreamKindClass
{
    public sealed class ImageStream : BaseStream
    {
        internal ImageStream(MediaInfo mediaInfo, Int32 streamIndex)
            : base(mediaInfo, StreamKind.Image, streamIndex)
        {
        }
    }
}
