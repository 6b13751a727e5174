// Stands in for the media server's API: an item's animated background and pictures.
using System;
using System.IO;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;

namespace MediaServer
{
    internal partial class Handlers
    {
        /// <summary>
        /// The item's animated background, if it has one, and when its file last changed; the
        /// call is the program's check of the item.
        /// </summary>
        public GetAnimatedBackgroundInfoResult On(GetAnimatedBackgroundInfoRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.ButtonGuid);
            if (item == null)
            {
                return new GetAnimatedBackgroundInfoResult { ErrorCode = ErrorCode.Failed };
            }
            item.AnimatedBackgroundChecked = DateTime.UtcNow.Ticks;
            return item.AnimatedBackground == null ? new GetAnimatedBackgroundInfoResult() : new GetAnimatedBackgroundInfoResult
            {
                AnimatedBackgroundId = this.AnimatedBackgroundId(item),
                LastModificationTicks = File.GetLastWriteTimeUtc(this.AnimatedBackgroundFile(item)).Ticks
            };
        }

        /// <summary>
        /// The video of the item's animated background while the id asked is still its own.
        /// </summary>
        public GetAnimatedBackgroundResult On(GetAnimatedBackgroundRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.ButtonGuid);
            if (item?.AnimatedBackground == null || request.AnimatedBackgroundId != this.AnimatedBackgroundId(item))
            {
                return new GetAnimatedBackgroundResult { ErrorCode = ErrorCode.Failed };
            }
            return new GetAnimatedBackgroundResult { BytesInBase64 = Convert.ToBase64String(File.ReadAllBytes(this.AnimatedBackgroundFile(item))) };
        }

        private string AnimatedBackgroundFile(MediaData item)
        {
            return Path.Combine(this.library.Folder, item.AnimatedBackground);
        }

        /// <summary>
        /// The item and a version of the video (item_animated_version): the program keeps one
        /// file for the first two parts.
        /// </summary>
        private string AnimatedBackgroundId(MediaData item)
        {
            return item.Id.ToString("N") + "_animated_" + Library.Hash(File.ReadAllBytes(this.AnimatedBackgroundFile(item))).Substring(0, 8);
        }
    }
}
