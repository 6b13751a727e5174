// Stands in for the media server's API: deleting a group, a group's pictures, and the custom categories
// on the home menu.
using System;
using System.Collections.Generic;
using System.Linq;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;

namespace MediaServer
{
    internal partial class Handlers
    {
        /// <summary>
        /// The address under which SearchPicture offers a picture of the library, by its hash.
        /// </summary>
        private const string PictureAddress = "http://pictures.media-server.example/";

        /// <summary>
        /// The entry that the program offers to create a category on (a custom button).
        /// </summary>
        private static readonly Guid NewCategoryId = new Guid("5f0c2d7e-8b1a-4c3e-9a6f-2e4d8c1b7a90");

        /// <summary>
        /// Deletes the group asked for as an item: its items stay in the library.
        /// </summary>
        private DeleteItemResult DeleteGroup(DeleteItemRequest request, CollectionData collection)
        {
            var group = collection.Groups.FirstOrDefault(g => g.Id == request.Id);
            if (group == null)
            {
                return new DeleteItemResult { ErrorCode = ErrorCode.Failed };
            }
            collection.Groups.Remove(group);
            return new DeleteItemResult { ButtonsToRefresh = this.Refresh(collection, new[] { this.ToButton(collection, group) }, request.CurrentActiveMenus) };
        }

        /// <summary>
        /// A group is offered the pictures of that kind of its items and of its saga's.
        /// </summary>
        private SearchPictureResult SearchGroupPictures(SearchPictureRequest request, CollectionData collection)
        {
            var group = collection.Groups.FirstOrDefault(g => g.Id == request.ItemId);
            if (group == null)
            {
                return new SearchPictureResult { ErrorCode = ErrorCode.Failed };
            }
            return new SearchPictureResult
            {
                SearchEntities = GroupItems(collection, group).Select(item => PictureOf(item, request.PictureType)).Where(hash => hash != null).Distinct()
                    .Select(hash => new PictureResult { Uri = PictureAddress + hash, CulturesName = new string[0] }).ToArray()
            };
        }

        /// <summary>
        /// The group's picture becomes the item whose picture, one that SearchPicture offered, was
        /// chosen.
        /// </summary>
        private ChangePictureResult ChangeGroupPicture(ChangePictureRequest request, CollectionData collection)
        {
            var group = collection.Groups.FirstOrDefault(g => g.Id == request.ItemId);
            string hash = request.Url != null && request.Url.StartsWith(PictureAddress) ? request.Url.Substring(PictureAddress.Length) : null;
            var cover = group == null || hash == null ? null : GroupItems(collection, group).FirstOrDefault(item => PictureOf(item, request.PictureType) == hash);
            if (cover == null)
            {
                return new ChangePictureResult { ErrorCode = ErrorCode.Failed };
            }
            group.Picture = cover.Id;
            return new ChangePictureResult { ButtonsToRefresh = this.Refresh(collection, new[] { this.ToButton(collection, group) }, request.CurrentActiveMenus) };
        }

        private static IEnumerable<MediaData> GroupItems(CollectionData collection, GroupData group)
        {
            var saga = collection.Groups.FirstOrDefault(g => g.Id == group.Saga);
            return group.Items.Concat(saga == null ? new Guid[0] : saga.Items).Distinct().Select(collection.FindItem).Where(item => item != null);
        }

        private static string PictureOf(MediaData item, PictureType type)
        {
            return type == PictureType.Poster ? Inherited(item, i => i.Poster) : Inherited(item, i => i.Background);
        }

        /// <summary>
        /// What the home menu shows after its own entries: the custom categories in their order,
        /// then the entry to create one.
        /// </summary>
        private static IEnumerable<Button> CategoryButtons(CollectionData collection)
        {
            return collection.Categories.OrderBy(c => c.Position).Select(c => new Button
            {
                Id = c.Id,
                Type = ButtonType.Category,
                CategoryType = CategoryType.Custom,
                Text = c.Name,
                Icon = c.IconHash,
                IsAllowedForChildren = true
            }).Concat(new[] { new Button { Id = NewCategoryId, Type = ButtonType.Custom, Text = "New category", IsAllowedForChildren = true } });
        }
    }
}
