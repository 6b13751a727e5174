// Stands in for the media server's API: changes to items, groups, categories, soundtracks and scans.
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
        #region Items

        /// <summary>
        /// A show's or season's state follows its episodes, so it is always set on all of them.
        /// For an episode, Recursive is the program's "the previous episodes too": those of its
        /// show before it.
        /// </summary>
        public SetSeenStateResult On(SetSeenStateRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.ItemId);
            if (item == null)
            {
                return new SetSeenStateResult { ErrorCode = ErrorCode.Failed };
            }
            var episodes = item.Root.SelfAndDescendants().Where(i => i.Type == ItemKind.Episode).ToList();
            var changed = request.Recursive && item.Type == ItemKind.Episode ? episodes.Take(episodes.IndexOf(item) + 1).ToList() : item.SelfAndDescendants().ToList();
            changed.ForEach(i => i.SeenState = request.State);
            item.Root.HiddenFromNext = false;
            return new SetSeenStateResult { ButtonsToRefresh = this.Refresh(collection, changed.Concat(Ancestors(item)), request.CurrentActiveMenus) };
        }

        /// <summary>
        /// Seasons and episodes below the item follow its new flag.
        /// </summary>
        public SetAllowedForChildrenResult On(SetAllowedForChildrenRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.ItemId);
            if (item == null)
            {
                return new SetAllowedForChildrenResult { ErrorCode = ErrorCode.Failed };
            }
            foreach (var child in item.SelfAndDescendants())
            {
                child.AllowedForChildren = child == item ? request.AllowedForChildren : (bool?)null;
            }
            return new SetAllowedForChildrenResult { ButtonsToRefresh = this.Refresh(collection, item.SelfAndDescendants(), request.CurrentActiveMenus) };
        }

        public SetIsAnimatedBackgroundEnabledResult On(SetIsAnimatedBackgroundEnabledRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.ItemId);
            if (item == null)
            {
                return new SetIsAnimatedBackgroundEnabledResult { ErrorCode = ErrorCode.Failed };
            }
            item.IsAnimatedBackgroundEnabled = request.EnableAnimatedBackground;
            return new SetIsAnimatedBackgroundEnabledResult();
        }

        public ErrorCodeResult On(EditRequest request, CollectionData collection)
        {
            var media = request.Media;
            var item = media == null ? null : collection.FindItem(media.Id);
            if (item == null)
            {
                return new ErrorCodeResult { ErrorCode = ErrorCode.Failed };
            }
            item.Title = media.Title ?? item.Title;
            item.Synopsis = media.Synopsis;
            item.Aired = media.Aired.HasValue ? new DateTime(media.Aired.Value) : (DateTime?)null;
            item.Rating100 = media.Rating100;
            item.Actors = media.Actors ?? new string[0];
            item.Directors = media.Directors ?? new string[0];
            item.AdditionalItem = media.AdditionalItem;
            item.TechnicalInfo = media.TechnicalInfo ?? item.TechnicalInfo;
            return new ErrorCodeResult();
        }

        /// <summary>
        /// Removes the item from the library (not its file), from its groups and categories, and
        /// a season or show left empty; or removes a group (see DeleteGroup).
        /// </summary>
        public DeleteItemResult On(DeleteItemRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.Id);
            if (item == null)
            {
                return this.DeleteGroup(request, collection);
            }
            var parents = Ancestors(item).ToList();
            Remove(collection, item);
            return new DeleteItemResult { ButtonsToRefresh = this.Refresh(collection, new[] { item }.Concat(parents), request.CurrentActiveMenus) };
        }

        private static void Remove(CollectionData collection, MediaData item)
        {
            if (item.Parent == null)
            {
                collection.Media.Remove(item);
            }
            else
            {
                item.Parent.Seasons.Remove(item);
                item.Parent.Episodes.Remove(item);
                if (!item.Parent.Children.Any())
                {
                    Remove(collection, item.Parent);
                }
            }
            collection.Groups.ForEach(group => group.Items.Remove(item.Id));
            collection.Groups.RemoveAll(group => group.Items.Count == 0);
            collection.Categories.ForEach(category => category.Items.Remove(item.Id));
        }

        private static IEnumerable<MediaData> Ancestors(MediaData item)
        {
            for (var parent = item.Parent; parent != null; parent = parent.Parent)
            {
                yield return parent;
            }
        }

        /// <summary>
        /// A picture sent as bytes, or the address of one that SearchPicture offers. A group's is one
        /// that SearchPicture offered (see ChangeGroupPicture).
        /// </summary>
        public ChangePictureResult On(ChangePictureRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.ItemId);
            if (item == null)
            {
                return this.ChangeGroupPicture(request, collection);
            }
            byte[] data = string.IsNullOrEmpty(request.BytesInBase64) ? this.OfferedPicture(request.Url, request.PictureType) : Convert.FromBase64String(request.BytesInBase64);
            if (data == null)
            {
                return new ChangePictureResult { ErrorCode = ErrorCode.Failed };
            }
            string hash = this.library.AddPicture(data);
            var changed = request.ApplyToChildren ? item.SelfAndDescendants().ToList() : new List<MediaData> { item };
            foreach (var target in changed)
            {
                if (request.PictureType == PictureType.Poster)
                {
                    target.Poster = hash;
                }
                else
                {
                    target.Background = hash;
                }
            }
            return new ChangePictureResult { ButtonsToRefresh = this.Refresh(collection, changed, request.CurrentActiveMenus) };
        }

        /// <summary>
        /// Fills what the library does not know yet from the program's analysis.
        /// </summary>
        public SetTechnicalInfoResult On(SetTechnicalInfoRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.Id);
            if (item == null)
            {
                return new SetTechnicalInfoResult { ErrorCode = ErrorCode.Failed };
            }
            item.TechnicalInfo = item.TechnicalInfo ?? new TechnicalInfo();
            item.TechnicalInfo.MergeTechnicalInformation(request.TechnicalInfo);
            return new SetTechnicalInfoResult { TechnicalInfo = item.TechnicalInfo };
        }

        public ForceTechnicalInfoResult On(ForceTechnicalInfoRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.Id);
            if (item == null || request.TechnicalInfo == null)
            {
                return new ForceTechnicalInfoResult { ErrorCode = ErrorCode.Failed };
            }
            item.TechnicalInfo = request.TechnicalInfo;
            return new ForceTechnicalInfoResult { TechnicalInfo = item.TechnicalInfo };
        }

        #endregion

        #region Groups

        public AllGroupResult On(AllGroupRequest request, CollectionData collection)
        {
            return new AllGroupResult { ListGroup = collection.Groups.Select(ToGroup).ToArray() };
        }

        /// <summary>
        /// The groups that the item may join: those that do not hold it yet.
        /// </summary>
        public AllGroupResult On(AllActivatedGroupRequest request, CollectionData collection)
        {
            return new AllGroupResult { ListGroup = collection.Groups.Where(group => !group.Items.Contains(request.Id)).Select(ToGroup).ToArray() };
        }

        private static Group ToGroup(GroupData group)
        {
            return new Group { Id = group.Id, Title = group.Title };
        }

        /// <summary>
        /// No Id creates the group; otherwise renames it and adds or removes items. A group left
        /// empty is removed. An empty title is refused, on a rename as on a create.
        /// </summary>
        public PutGroupResult On(PutGroupRequest request, CollectionData collection)
        {
            var group = request.Id.HasValue ? collection.Groups.FirstOrDefault(g => g.Id == request.Id.Value) : null;
            if (request.Id.HasValue ? group == null || request.Title == string.Empty : string.IsNullOrEmpty(request.Title))
            {
                return new PutGroupResult { ErrorCode = ErrorCode.Failed };
            }
            if (group == null)
            {
                group = new GroupData { Id = Guid.NewGuid() };
                collection.Groups.Add(group);
            }

            var added = (request.ItemsToAdd ?? new Guid[0]).Where(id => collection.FindItem(id) != null && !group.Items.Contains(id)).ToList();
            var removed = (request.ItemsToRemove ?? new Guid[0]).Where(group.Items.Contains).ToList();
            group.Title = request.Title ?? group.Title;
            group.Items.AddRange(added);
            group.Items.RemoveAll(removed.Contains);
            var buttons = added.Concat(removed).Select(id => this.ToButton(collection.FindItem(id))).ToList();
            if (group.Items.Count == 0)
            {
                collection.Groups.Remove(group);
            }
            buttons.Add(this.ToButton(collection, group));
            return new PutGroupResult { GroupId = group.Id, ButtonsToRefresh = this.Refresh(collection, buttons, request.CurrentActiveMenusGuids) };
        }

        public SagaNameResult On(SagaNameRequest request, CollectionData collection)
        {
            var saga = collection.Groups.FirstOrDefault(group => group.IsSaga && group.Items.Contains(request.ItemId));
            return new SagaNameResult { ErrorCode = saga == null ? ErrorCode.Failed : ErrorCode.Success, SagaName = saga?.Title };
        }

        public SetGroupPictureResult On(SetGroupPictureRequest request, CollectionData collection)
        {
            var group = collection.Groups.FirstOrDefault(g => g.Id == request.GroupId);
            if (group == null || !group.Items.Contains(request.ItemId))
            {
                return new SetGroupPictureResult { ErrorCode = ErrorCode.Failed };
            }
            group.Picture = request.ItemId;
            return new SetGroupPictureResult { ButtonsToRefresh = this.Refresh(collection, new[] { this.ToButton(collection, group) }, request.CurrentActiveMenus) };
        }

        /// <summary>
        /// Links the group to the saga of the item (the saga group that holds it), whose pictures
        /// the group is then offered; an item in no saga has none.
        /// </summary>
        public ErrorCodeResult On(SetGroupSagaRequest request, CollectionData collection)
        {
            var group = collection.Groups.FirstOrDefault(g => g.Id == request.GroupId);
            var saga = collection.Groups.FirstOrDefault(g => g.IsSaga && g.Items.Contains(request.ItemId));
            if (group == null || saga == null)
            {
                return new ErrorCodeResult { ErrorCode = ErrorCode.Failed };
            }
            group.Saga = saga.Id;
            return new ErrorCodeResult();
        }

        #endregion

        #region Categories

        public CategoriesResult On(CategoriesRequest request, CollectionData collection)
        {
            return new CategoriesResult
            {
                ListOfCategories = collection.Categories.OrderBy(c => c.Position)
                    .Select(c => new Category { Id = c.Id, Name = c.Name, IconHash = c.IconHash }).ToArray()
            };
        }

        public CreateCategoryResult On(CreateCategoryRequest request, CollectionData collection)
        {
            if (string.IsNullOrEmpty(request.NameCategory) || collection.Categories.Any(c => c.Name == request.NameCategory))
            {
                return new CreateCategoryResult { ErrorCode = ErrorCode.Failed };
            }
            collection.Categories.Add(new CategoryData
            {
                Id = Guid.NewGuid(),
                Name = request.NameCategory,
                IconHash = request.IconHashCategory,
                Position = collection.Categories.Select(c => c.Position + 1).DefaultIfEmpty(0).Max()
            });
            return new CreateCategoryResult();
        }

        public EditCategoryResult On(EditCategoryRequest request, CollectionData collection)
        {
            var category = collection.Categories.FirstOrDefault(c => c.Id == request.CategoryId);
            if (category == null)
            {
                return new EditCategoryResult { ErrorCode = ErrorCode.Failed };
            }
            category.Name = string.IsNullOrEmpty(request.NewCategoryName) ? category.Name : request.NewCategoryName;
            category.IconHash = request.NewCategoryIcon ?? category.IconHash;
            return new EditCategoryResult();
        }

        public DeleteCategoryResult On(DeleteCategoryRequest request, CollectionData collection)
        {
            bool removed = collection.Categories.RemoveAll(c => c.Id == request.CategoryId) > 0;
            return new DeleteCategoryResult { ErrorCode = removed ? ErrorCode.Success : ErrorCode.Failed };
        }

        public ResetCategoryResult On(ResetCategoryRequest request, CollectionData collection)
        {
            collection.Categories = Library.Copy(this.library.Defaults.Categories);
            return new ResetCategoryResult();
        }

        /// <summary>
        /// Positions are places in the home menu, where the categories follow its own entries: the
        /// categories take the order of their places, those not moved keeping theirs.
        /// </summary>
        public MoveCategoryResult On(MoveCategoryRequest request, CollectionData collection)
        {
            int first = collection.Menus.Where(m => m.Content == "Menus").Select(m => m.Submenus.Length).FirstOrDefault();
            var places = collection.Categories.OrderBy(c => c.Position).Select((c, rank) => new { c, rank }).ToDictionary(e => e.c, e => first + e.rank);
            foreach (var move in request.ListCategoryMoved ?? new MoveCategory[0])
            {
                var category = collection.Categories.FirstOrDefault(c => c.Id == move.Id);
                if (category != null)
                {
                    places[category] = move.Position;
                }
            }
            int position = 0;
            foreach (var category in places.OrderBy(p => p.Value).Select(p => p.Key).ToList())
            {
                category.Position = position++;
            }
            return new MoveCategoryResult();
        }

        public ItemCategoriesResult On(ItemCategoriesRequest request, CollectionData collection)
        {
            return new ItemCategoriesResult
            {
                Id = request.ItemId,
                AssociatedCategories = collection.Categories.Where(c => c.Items.Contains(request.ItemId)).Select(c => c.Id).ToArray()
            };
        }

        /// <summary>
        /// The item ends up in exactly the given categories.
        /// </summary>
        public EditCategoryLinksResult On(EditCategoryLinksRequest request, CollectionData collection)
        {
            if (collection.FindItem(request.ItemId) == null)
            {
                return new EditCategoryLinksResult { ErrorCode = ErrorCode.Failed };
            }
            var wanted = request.Categories ?? new Guid[0];
            foreach (var category in collection.Categories)
            {
                category.Items.Remove(request.ItemId);
                if (wanted.Contains(category.Id))
                {
                    category.Items.Add(request.ItemId);
                }
            }
            return new EditCategoryLinksResult();
        }

        #endregion

        #region Soundtracks

        public AddSoundtrackToItemResult On(AddSoundtrackToItemRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.ButtonGuid);
            if (item == null || string.IsNullOrEmpty(request.BytesInBase64))
            {
                return new AddSoundtrackToItemResult { ErrorCode = ErrorCode.Failed };
            }
            byte[] data = Convert.FromBase64String(request.BytesInBase64);
            item.PersonalSoundtrackId = Library.Hash(data);
            this.library.Soundtracks[item.PersonalSoundtrackId] = data;
            return new AddSoundtrackToItemResult
            {
                SoundtrackId = item.PersonalSoundtrackId,
                ButtonsToRefresh = this.Refresh(collection, new[] { item }, request.CurrentActiveMenus)
            };
        }

        public GetSoundtrackResult On(GetSoundtrackRequest request, CollectionData collection)
        {
            byte[] data;
            return request.SoundtrackId != null && this.library.Soundtracks.TryGetValue(request.SoundtrackId, out data)
                ? new GetSoundtrackResult { BytesInBase64 = Convert.ToBase64String(data) }
                : new GetSoundtrackResult { ErrorCode = ErrorCode.Failed };
        }

        /// <summary>
        /// Looks up the title's theme music (a show's for its seasons and episodes): its buttons
        /// now carry it and the time of the check.
        /// </summary>
        public GetUpdatedSoundtrackResult On(GetUpdatedSoundtrackRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.ButtonGuid);
            if (item == null)
            {
                return new GetUpdatedSoundtrackResult { ErrorCode = ErrorCode.Failed };
            }
            item.SoundtrackChecked = DateTime.Now.Ticks;
            return new GetUpdatedSoundtrackResult
            {
                SoundtrackId = Inherited(item, i => i.Soundtrack),
                ButtonsToRefresh = this.Refresh(collection, new[] { item }, request.CurrentActiveMenus)
            };
        }

        public DeletePersonalSoundtrackResult On(DeletePersonalSoundtrackRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.ButtonId);
            if (item == null || item.PersonalSoundtrackId == null || item.PersonalSoundtrackId != request.SoundtrackId)
            {
                return new DeletePersonalSoundtrackResult { ErrorCode = ErrorCode.Failed };
            }
            item.PersonalSoundtrackId = null;
            return new DeletePersonalSoundtrackResult { ButtonsToRefresh = this.Refresh(collection, new[] { item }, request.CurrentActiveMenus) };
        }

        #endregion

        #region Scan

        public GetAllPathHashMoviesResult On(GetAllPathHashMoviesRequest request, CollectionData collection)
        {
            return new GetAllPathHashMoviesResult { MoviesPathHash = this.PathHashes(collection, ItemKind.Movie, MediaType.Movie) };
        }

        public GetAllPathHashTvShowsEpisodeResult On(GetAllPathHashTvShowsEpisodeRequest request, CollectionData collection)
        {
            return new GetAllPathHashTvShowsEpisodeResult { TvShowsPathHash = this.PathHashes(collection, ItemKind.Episode, MediaType.TVEpisode) };
        }

        private MediaPathHash[] PathHashes(CollectionData collection, ItemKind kind, MediaType type)
        {
            return collection.AllItems().Where(item => item.Type == kind && item.Path != null)
                .Select(item => new MediaPathHash { Path = item.Path, Hash = item.Hash, mediaType = type }).ToArray();
        }

        public RemoveMediasResult On(RemoveMediasRequest request, CollectionData collection)
        {
            var paths = request.PathArray ?? new string[0];
            foreach (var item in collection.AllItems().Where(item => paths.Contains(item.Path)).ToList())
            {
                Remove(collection, item);
            }
            collection.ScasErrors.RemoveAll(scas => paths.Contains(scas.Path));
            collection.ScasErrorsUpdated = DateTime.UtcNow.Ticks;
            return new RemoveMediasResult();
        }

        public CreateEmptyResult On(CreateEmptyRequest request, CollectionData collection)
        {
            var item = this.AddUnidentified(collection, request.Path, request.Title, request.Hash, request.FileSize, request.TechnicalInformation);
            return item == null
                ? new CreateEmptyResult { ErrorCode = ErrorCode.Failed }
                : new CreateEmptyResult { ButtonToRefresh = this.Refresh(collection, new[] { item }, request.CurrentActiveMenus) };
        }

        /// <summary>
        /// The file's former item goes from the menus.
        /// </summary>
        public RescrapToEmptyResult On(RescrapToEmptyRequest request, CollectionData collection)
        {
            var former = collection.AllItems().Where(item => item.Path == request.Path).ToList();
            var item = this.AddUnidentified(collection, request.Path, request.Title, request.Hash, request.FileSize, null);
            return item == null
                ? new RescrapToEmptyResult { ErrorCode = ErrorCode.Failed }
                : new RescrapToEmptyResult { ButtonToRefresh = this.Refresh(collection, former.Concat(new[] { item }), request.CurrentActiveMenus) };
        }

        /// <summary>
        /// Keeps a file as a movie known only by its title, in place of its identification error
        /// or its former item.
        /// </summary>
        private MediaData AddUnidentified(CollectionData collection, string path, string title, string hash, long size, TechnicalInfo technicalInfo)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            foreach (var old in collection.AllItems().Where(item => item.Path == path).ToList())
            {
                Remove(collection, old);
            }
            collection.ScasErrors.RemoveAll(scas => scas.Path == path);
            collection.ScasErrorsUpdated = DateTime.UtcNow.Ticks;
            var added = new MediaData
            {
                Id = Guid.NewGuid(),
                Type = ItemKind.Movie,
                Title = title,
                Added = DateTime.UtcNow,
                Path = path,
                Hash = hash,
                Size = size,
                TechnicalInfo = technicalInfo
            };
            collection.Media.Add(added);
            return added;
        }

        #endregion
    }
}
