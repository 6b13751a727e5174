// Stands in for the media server's API: an item's animated background and pictures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;

namespace MediaServer
{
    internal partial class Handlers
    {
        /// <summary>
        /// The picture site where the stand-in's scrapers find pictures: the library's picture files.
        /// </summary>
        private const string PictureSite = "https://pictures.example/";

        /// <summary>
        /// The pictures of the kind asked (the library's -poster or -background files), by their
        /// address on the picture site, in English; a group's are its items' (SearchGroupPictures).
        /// </summary>
        public SearchPictureResult On(SearchPictureRequest request, CollectionData collection)
        {
            if (collection.FindItem(request.ItemId) == null)
            {
                return this.SearchGroupPictures(request, collection);
            }
            return new SearchPictureResult
            {
                SearchEntities = this.PictureFiles(request.PictureType).Select(file => new PictureResult { Uri = PictureSite + Path.GetFileName(file), CulturesName = new[] { "en" } }).ToArray()
            };
        }

        private IEnumerable<string> PictureFiles(PictureType type)
        {
            return Directory.GetFiles(Path.Combine(this.library.Folder, "pictures"), type == PictureType.Poster ? "*-poster.png" : "*-background.png").OrderBy(file => file, StringComparer.Ordinal);
        }

        /// <summary>
        /// The picture of the kind at that address of the picture site, or null.
        /// </summary>
        private byte[] OfferedPicture(string url, PictureType type)
        {
            string file = this.PictureFiles(type).FirstOrDefault(f => PictureSite + Path.GetFileName(f) == url);
            return file == null ? null : File.ReadAllBytes(file);
        }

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
