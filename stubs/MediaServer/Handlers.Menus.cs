// Stands in for the media server's API: menus, media, pictures, modules and search.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;

namespace MediaServer
{
    internal partial class Handlers
    {
        #region Menus

        /// <summary>
        /// By name, by letter (a group's title for GroupContent) or by id.
        /// </summary>
        public MenuResult On(MenuRequest request, CollectionData collection)
        {
            bool parental = request.IsParentalControlActive;
            Menu menu;
            if (!string.IsNullOrEmpty(request.ByName))
            {
                var data = collection.Menus.FirstOrDefault(m => m.Names.Contains(request.ByName));
                menu = data == null ? null : this.BuildMenu(collection, data, parental);
            }
            else if (!string.IsNullOrEmpty(request.LetterName) && request.Type == MenuType.GroupContent)
            {
                var group = collection.Groups.FirstOrDefault(g => g.Title == request.LetterName);
                menu = group == null ? null : this.BuildMenu(collection, group.Id, parental);
            }
            else if (!string.IsNullOrEmpty(request.LetterName))
            {
                menu = this.BuildMenu(collection, LetterMenuId(request.LetterName), parental);
            }
            else
            {
                menu = this.BuildMenu(collection, request.ById, parental);
            }
            return new MenuResult { ErrorCode = menu == null ? ErrorCode.Failed : ErrorCode.Success, Menu = menu };
        }

        /// <summary>
        /// A menu by id: one of the collection's menus, or the content of a show, season, movie,
        /// group, category or first letter.
        /// </summary>
        private Menu BuildMenu(CollectionData collection, Guid id, bool parental)
        {
            var data = collection.Menus.FirstOrDefault(menu => menu.Id == id);
            if (data != null)
            {
                return this.BuildMenu(collection, data, parental);
            }

            var item = collection.FindItem(id);
            if (item != null)
            {
                var code = item.Type == ItemKind.TvShow ? MenuCode.TvShowSeason : item.Type == ItemKind.Season ? MenuCode.Episodes : MenuCode.FullScreenMovieInfo;
                var content = item.Children.Any() ? item.Children : new[] { item };
                return this.NewMenu(id, code, content.Select(this.ToButton), parental, Inherited(item, i => i.Background));
            }

            var group = collection.Groups.FirstOrDefault(g => g.Id == id);
            if (group != null)
            {
                return this.NewMenu(id, MenuCode.InGroup, group.Items.Select(collection.FindItem).Where(i => i != null).Select(this.ToButton), parental, null);
            }

            var category = collection.Categories.FirstOrDefault(c => c.Id == id);
            if (category != null)
            {
                return this.NewMenu(id, MenuCode.Row, category.Items.Select(collection.FindItem).Where(i => i != null).Select(this.ToButton), parental, null);
            }

            var letter = collection.Media.Select(media => FirstLetter(media.Title)).FirstOrDefault(l => LetterMenuId(l) == id);
            if (letter != null)
            {
                var content = collection.Media.Where(media => FirstLetter(media.Title) == letter).OrderBy(media => media.Title);
                return this.NewMenu(id, MenuCode.SearchByName, content.Select(this.ToButton), parental, null);
            }
            return null;
        }

        private Menu BuildMenu(CollectionData collection, MenuData data, bool parental)
        {
            MenuName name = MenuName.NotSet;
            data.Names.FirstOrDefault(n => Enum.TryParse(n, out name));
            IEnumerable<Button> buttons;
            switch (data.Content)
            {
                case "Menus":
                    buttons = data.Submenus.Select(id => collection.Menus.FirstOrDefault(m => m.Id == id)).Where(m => m != null).Select(m => new Button
                    {
                        Id = m.Id,
                        Type = m.ButtonType,
                        Text = m.Text,
                        Icon = this.BuildMenu(collection, m, parental).Buttons.Select(b => b.Icon).FirstOrDefault(icon => icon != null),
                        IsAllowedForChildren = true
                    }).Concat(CategoryButtons(collection));
                    break;
                case "Groups":
                    buttons = collection.Groups.Select(group => this.ToButton(collection, group));
                    break;
                case "Letters":
                    buttons = collection.Media.Select(media => FirstLetter(media.Title)).Distinct().OrderBy(letter => letter)
                        .Select(letter => new Button { Id = LetterMenuId(letter), Type = ButtonType.FilterByLetter, Text = letter, IsAllowedForChildren = true });
                    break;
                default:
                    buttons = this.Content(collection, data.Content).Select(this.ToButton);
                    break;
            }
            var menu = this.NewMenu(data.Id, data.Code, buttons, parental, null);
            menu.Name = name;
            return menu;
        }

        private Menu NewMenu(Guid id, MenuCode code, IEnumerable<Button> buttons, bool parental, string background)
        {
            return new Menu
            {
                Id = id,
                Code = code,
                Background = background,
                Buttons = buttons.Where(button => !parental || button.IsAllowedForChildren).ToArray()
            };
        }

        private IEnumerable<MediaData> Content(CollectionData collection, string content)
        {
            switch (content)
            {
                case "All":
                    return collection.Media.OrderBy(media => media.Title);
                case "Movies":
                    return collection.Media.Where(media => media.Type == ItemKind.Movie).OrderBy(media => media.Title);
                case "TvShows":
                    return collection.Media.Where(media => media.Type == ItemKind.TvShow).OrderBy(media => media.Title);
                case "Recent":
                    return collection.Media.OrderByDescending(media => media.Added).Take(20);
                case "Ongoing":
                    return collection.Media.Where(media => media.SeenState == SeenState.Ongoing && !media.HiddenFromNext);
                default:
                    return new MediaData[0];
            }
        }

        private static string FirstLetter(string title)
        {
            return string.IsNullOrEmpty(title) || !char.IsLetter(title[0]) ? "#" : title.Substring(0, 1).ToUpperInvariant();
        }

        private static Guid LetterMenuId(string letter)
        {
            return new Guid(MD5.HashData(Encoding.UTF8.GetBytes("letter:" + letter)));
        }

        public MediaResult On(MediaRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.Id);
            return new MediaResult { ErrorCode = item == null ? ErrorCode.Failed : ErrorCode.Success, MediaInfo = item == null ? null : ToMedia(item) };
        }

        /// <summary>
        /// The following episode of the same show, across seasons.
        /// </summary>
        public NextEpisodeResult On(NextEpisodeRequest request, CollectionData collection)
        {
            var current = collection.FindItem(request.CurentEpisodeId);
            var episodes = current == null ? new List<MediaData>() : current.Root.Seasons.OrderBy(s => s.Number)
                .SelectMany(season => season.Episodes.OrderBy(e => e.Number)).ToList();
            int index = episodes.IndexOf(current);
            if (index < 0 || index + 1 >= episodes.Count)
            {
                return new NextEpisodeResult { ErrorCode = ErrorCode.EPISODE_NOT_FOUND };
            }
            return new NextEpisodeResult { NextEpisode = this.ToButton(episodes[index + 1]) };
        }

        /// <summary>
        /// A movie's or episode's file; for a show or season, the folder that holds all its files.
        /// </summary>
        public PathMediaResult On(PathMediaRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.Id);
            var files = item == null ? new List<string>() : item.SelfAndDescendants().Select(i => i.Path).Where(path => path != null).ToList();
            if (files.Count == 0)
            {
                return new PathMediaResult { ErrorCode = ErrorCode.Failed };
            }
            string folder = item.Path ?? files[0].Substring(0, files[0].LastIndexOf('\\'));
            while (item.Path == null && !files.All(file => file.StartsWith(folder + "\\")))
            {
                folder = folder.Substring(0, folder.LastIndexOf('\\'));
            }
            return new PathMediaResult { Path = folder };
        }

        public GetIdsFromItemIdResult On(GetIdsFromItemIdRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.ItemId);
            return new GetIdsFromItemIdResult { ErrorCode = item == null ? ErrorCode.Failed : ErrorCode.Success, ImdbId = item?.Root.ImdbId };
        }

        public TitleByItemIdResult On(TitleByItemIdRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.ItemId);
            return new TitleByItemIdResult { ErrorCode = item == null ? ErrorCode.Failed : ErrorCode.Success, Title = item?.Root.Title };
        }

        #endregion

        #region Pictures

        /// <summary>
        /// The first posters of each named menu, for the program to load before the menus show.
        /// </summary>
        public FirstPagesPicturesResult On(FirstPagesPicturesRequest request, CollectionData collection)
        {
            var pictures = new List<MenuPicturesToPreload>();
            foreach (var preload in request.MenuToPreloadPicturesFrom ?? new Renvetec.Api.Common.Containers.MenuToPreloadPicturesFrom[0])
            {
                var data = collection.Menus.FirstOrDefault(m => m.Names.Contains(preload.MenuName.ToString()));
                if (data == null)
                {
                    continue;
                }
                var menu = this.BuildMenu(collection, data, false);
                pictures.Add(new MenuPicturesToPreload
                {
                    MenuCode = menu.Code,
                    PictureHashToLoad = menu.Buttons.Select(b => b.Icon).Where(icon => icon != null).Distinct().Take(preload.PictureToPreloadCount).ToArray()
                });
            }
            return new FirstPagesPicturesResult { PicturesToPreloadInMenus = pictures.ToArray() };
        }

        /// <summary>
        /// Posters and backgrounds of the collection added after RecentDate.
        /// </summary>
        public PicturesHashResult On(PicturesHashRequest request, CollectionData collection)
        {
            var pictures = new List<PictureHash>();
            foreach (var item in collection.AllItems())
            {
                var itemType = item.Type == ItemKind.Movie ? ItemType.Movie : item.Type == ItemKind.Episode ? ItemType.Episode : ItemType.TvShow;
                pictures.AddRange(new[] { new PictureHash { Hash = item.Poster, Type = PictureEnum.Poster, ItemType = itemType }, new PictureHash { Hash = item.Background, Type = PictureEnum.Backdrop, ItemType = itemType } }
                    .Where(picture => picture.Hash != null && this.library.PictureDates[picture.Hash] > request.RecentDate));
            }
            pictures.ForEach(picture => picture.Date = this.library.PictureDates[picture.Hash]);
            return new PicturesHashResult { Pictures = pictures.GroupBy(p => p.Hash).Select(g => g.First()).ToArray() };
        }

        /// <summary>
        /// The picture's bytes as stored (no resizing); an unknown hash answers a short error text.
        /// </summary>
        public byte[] On(PictureRequest request, CollectionData collection)
        {
            byte[] data;
            return request.Hash != null && this.library.Pictures.TryGetValue(request.Hash, out data) ? data : Encoding.UTF8.GetBytes(ErrorCode.Failed.ToString());
        }

        #endregion

        #region Modules

        public ModulesResult On(ModulesRequest request, CollectionData collection)
        {
            var modules = collection.Menus.Where(m => m.Module != null);
            if (request.ModuleRequestSubSet == ModuleRequestSubSet.Disabled)
            {
                modules = modules.Where(m => m.Module.Disabled);
            }
            else if (request.ModuleRequestSubSet == ModuleRequestSubSet.MainMenu)
            {
                modules = modules.Where(m => !m.Module.Disabled);
            }
            return new ModulesResult { Modules = modules.OrderBy(m => m.Module.Position).Select(ToModule).ToArray() };
        }

        private static ModuleButton ToModule(MenuData menu)
        {
            return new ModuleButton { Id = menu.Id, Text = menu.Text, Icon = menu.Module.Icon, Position = menu.Module.Position, Action = ModuleActionType.Menu };
        }

        public ModuleShowcaseResult On(ModuleShowcaseRequest request, CollectionData collection)
        {
            var showcase = collection.Menus.FirstOrDefault(m => m.Id == collection.Showcase && m.Module != null);
            return new ModuleShowcaseResult { ErrorCode = showcase == null ? ErrorCode.Failed : ErrorCode.Success, ModuleShowcase = showcase == null ? null : ToModule(showcase) };
        }

        /// <summary>
        /// ActivationStatus true disables the module.
        /// </summary>
        public SetModuleResult On(SetModuleRequest request, CollectionData collection)
        {
            var module = collection.Menus.FirstOrDefault(m => m.Id == request.ModuleId && m.Module != null);
            if (module == null)
            {
                return new SetModuleResult { ErrorCode = ErrorCode.Failed };
            }
            module.Module.Disabled = request.ActivationStatus;
            return new SetModuleResult();
        }

        public ModulesPositionsResult On(ModulesPositionsRequest request, CollectionData collection)
        {
            foreach (var position in request.Positions ?? new Dictionary<Guid, int>())
            {
                var module = collection.Menus.FirstOrDefault(m => m.Id == position.Key && m.Module != null);
                if (module != null)
                {
                    module.Module.Position = (short)position.Value;
                }
            }
            return new ModulesPositionsResult();
        }

        public SetModuleAsShowcaseResult On(SetModuleAsShowcaseRequest request, CollectionData collection)
        {
            if (!collection.Menus.Any(m => m.Id == request.ModuleId && m.Module != null))
            {
                return new SetModuleAsShowcaseResult { ErrorCode = ErrorCode.Failed };
            }
            collection.Showcase = request.ModuleId;
            return new SetModuleAsShowcaseResult();
        }

        /// <summary>
        /// Modules and showcase go back to the library's defaults.
        /// </summary>
        public ResetModulesResult On(ResetModulesRequest request, CollectionData collection)
        {
            foreach (var menu in collection.Menus)
            {
                var original = this.library.Defaults.Menus.FirstOrDefault(m => m.Id == menu.Id);
                menu.Module = original == null ? menu.Module : Library.Copy(original.Module);
            }
            collection.Showcase = this.library.Defaults.Showcase;
            return new ResetModulesResult();
        }

        /// <summary>
        /// Hides the item from the Ongoing content ("continue watching") until it is watched again.
        /// </summary>
        public DeleteItemFromNextModuleResult On(DeleteItemFromNextModuleRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.Id);
            if (item == null)
            {
                return new DeleteItemFromNextModuleResult { ErrorCode = ErrorCode.Failed };
            }
            item.Root.HiddenFromNext = true;
            return new DeleteItemFromNextModuleResult();
        }

        #endregion

        #region Search

        /// <summary>
        /// Titles answer one entry holding the matching items; actors and directors answer one
        /// entry per matching person holding that person's movies and shows.
        /// </summary>
        public SearchResult On(SearchRequest request, CollectionData collection)
        {
            string word = request.Word ?? string.Empty;
            Func<string, bool> matches = text => text != null && text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0;
            var items = collection.AllItems().Where(item => !request.IsParentalControlActive || item.IsAllowedForChildren).ToList();
            SearchObject[] found;
            if (request.Type == SearchType.Actor || request.Type == SearchType.Director)
            {
                found = items.Where(item => item.Parent == null)
                    .SelectMany(item => (request.Type == SearchType.Actor ? item.Actors : item.Directors).Select(person => new { person, item }))
                    .Where(entry => matches(entry.person))
                    .GroupBy(entry => entry.person)
                    .Select(group => new SearchObject { key = group.Key, values = group.Select(entry => this.ToSearchItem(entry.item)).ToArray() })
                    .ToArray();
            }
            else
            {
                var kind = request.Type == SearchType.Movie ? ItemKind.Movie : request.Type == SearchType.Show ? ItemKind.TvShow : ItemKind.Episode;
                var values = items.Where(item => item.Type == kind && matches(item.Title)).Select(this.ToSearchItem).ToArray();
                found = values.Length == 0 ? new SearchObject[0] : new[] { new SearchObject { key = word, values = values } };
            }
            return new SearchResult { Items = found };
        }

        private SearchItem ToSearchItem(MediaData item)
        {
            return new SearchItem
            {
                Id = item.Id,
                Title = item.Title,
                ButtonType = this.ButtonTypeOf(item.Type.ToString()),
                BackgroundHash = Inherited(item, i => i.Background) ?? Inherited(item, i => i.Poster),
                IsAllowedForChildren = item.IsAllowedForChildren,
                PersonalSoundtrackId = item.PersonalSoundtrackId,
                IsAnimatedBackgroundEnabled = item.IsAnimatedBackgroundEnabled
            };
        }

        #endregion
    }
}
