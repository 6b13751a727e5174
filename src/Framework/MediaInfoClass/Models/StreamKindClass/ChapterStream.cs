/*
 * Wraps one chapter stream, which is read through the library's Other kind rather than a chapter
 * kind of its own.
 */
using System;

namespace Assets.Scripts.Framework.MediaInfoClass.Models.StreamKindClass
{
    public sealed class ChapterStream : BaseStream
    {
        internal ChapterStream(MediaInfo mediaInfo, Int32 streamIndex)
            : base(mediaInfo, StreamKind.Other, streamIndex)
        {
        }
    }
}
