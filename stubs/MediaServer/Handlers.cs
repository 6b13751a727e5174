// Stands in for the media server's API: connection, collections, settings and state.
using System;
using System.Collections.Generic;
using System.Linq;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;

namespace MediaServer
{
    /// <summary>
    /// One public On(XxxRequest) method per server function "Xxx". A second parameter receives the
    /// caller's Account or CollectionData (see Program.Invoke).
    /// </summary>
    internal partial class Handlers
    {
        private readonly Library library;

        public Handlers(Library library)
        {
            this.library = library;
        }

        #region Connection

        public IsAliveResult On(IsAliveRequest request)
        {
            return new IsAliveResult
            {
                ServerVersion = this.library.Server.Version,
                UnityVersionRequired = this.library.Server.UnityVersionRequired,
                ServerConfiguration = new ServerConfiguration { ServerRuntimeTypes = this.library.Server.RuntimeTypes }
            };
        }

        /// <summary>
        /// CanUpgrade, and Failed, when the channel's latest server version is newer than this one.
        /// </summary>
        public CheckVersionResult On(CheckVersionRequest request)
        {
            string latest;
            bool canUpgrade = this.library.Server.LatestVersions.TryGetValue(request.Channel, out latest) &&
                              new Version(latest) > new Version(this.library.Server.Version);
            return new CheckVersionResult { CanUpgrade = canUpgrade, ErrorCode = canUpgrade ? ErrorCode.Failed : ErrorCode.Success };
        }

        /// <summary>
        /// Updates this server to the channel's latest version, when that one is newer; the next
        /// IsAlive, CheckVersion and discovery answer with it.
        /// </summary>
        public DownloadVersionResult On(DownloadVersionRequest request)
        {
            string latest;
            if (this.library.Server.LatestVersions.TryGetValue(request.Channel, out latest) &&
                new Version(latest) > new Version(this.library.Server.Version))
            {
                Console.WriteLine("Server updated from {0} to {1}", this.library.Server.Version, latest);
                this.library.Server.Version = latest;
            }

            return new DownloadVersionResult { ErrorCode = ErrorCode.Success };
        }

        /// <summary>
        /// The password is the account's own or the key a previous sign-in returned.
        /// </summary>
        public AuthResult On(AuthRequest request)
        {
            var account = this.library.Accounts.FirstOrDefault(a => string.Equals(a.Email, request.Email, StringComparison.OrdinalIgnoreCase));
            if (account == null || string.IsNullOrEmpty(request.Password) ||
                (request.Password != account.Password && request.Password != account.Key.ToString()))
            {
                return new AuthResult { ErrorCode = ErrorCode.BadCredentials };
            }

            return new AuthResult
            {
                Key = account.Key,
                Products = account.Products,
                DiskConnectMigrate = new string[0],
                CollectionInfos = this.library.Collections
                    .Where(collection => collection.IsOpenTo(account.Email))
                    .Select(collection => new CollectionInfo { Collection = collection.Collection, Alias = collection.Alias })
                    .ToArray()
            };
        }

        /// <summary>
        /// The cloud service's check of the accounts the program remembers (e-mail → key): the
        /// entries whose key is still that of the account with that e-mail.
        /// </summary>
        public VerifyAccountListResult On(VerifyAccountListRequest request)
        {
            var accountList = new Dictionary<string, string>();
            foreach (var entry in request.AccountList ?? new Dictionary<string, string>())
            {
                Guid key;
                var account = this.library.Accounts.FirstOrDefault(a => string.Equals(a.Email, entry.Key, StringComparison.OrdinalIgnoreCase));
                if (account != null && Guid.TryParse(entry.Value, out key) && key == account.Key)
                {
                    accountList[entry.Key] = entry.Value;
                }
            }
            return new VerifyAccountListResult { AccountList = accountList };
        }

        #endregion

        #region Collections

        /// <summary>
        /// Creates the collection the program chose for a new one, owned by the caller.
        /// </summary>
        public InitDatabaseResult On(InitDatabaseRequest request, Account account)
        {
            if (string.IsNullOrEmpty(request.Collection) || this.library.Collections.Any(c => c.Collection == request.Collection))
            {
                return new InitDatabaseResult { ErrorCode = ErrorCode.Failed };
            }

            var collection = new CollectionData { Collection = request.Collection, Alias = request.Alias, Owner = account.Email };
            this.library.Prepare(collection);
            if (!string.IsNullOrEmpty(request.Language))
            {
                collection.Settings.Language = request.Language;
                collection.Settings.InterfaceLanguage = request.Language;
            }
            this.library.Collections.Add(collection);
            return new InitDatabaseResult();
        }

        /// <summary>
        /// A collection written by a newer server than this one cannot be opened.
        /// </summary>
        public CheckDatabaseResult On(CheckDatabaseRequest request, CollectionData collection)
        {
            if (collection.DatabaseVersion > this.library.Server.DatabaseVersion)
            {
                return new CheckDatabaseResult { ErrorCode = ErrorCode.CollectionVersionTooHigh, MinimumClientVersion = this.library.Server.MinimumClientVersion };
            }
            return new CheckDatabaseResult { ListSoundtrackToDelete = new string[0] };
        }

        public ErrorCodeResult On(RenameCollectionRequest request, CollectionData collection)
        {
            if (!this.IsOwner(request.AuthKey, collection) || string.IsNullOrEmpty(request.NewAlias))
            {
                return new ErrorCodeResult { ErrorCode = ErrorCode.Failed };
            }
            collection.Alias = request.NewAlias;
            return new ErrorCodeResult();
        }

        public ErrorCodeResult On(RemoveCollectionRequest request, CollectionData collection)
        {
            if (!this.IsOwner(request.AuthKey, collection))
            {
                return new ErrorCodeResult { ErrorCode = ErrorCode.Failed };
            }
            this.library.Collections.Remove(collection);
            return new ErrorCodeResult();
        }

        public SharesResult On(SharesRequest request, CollectionData collection)
        {
            return new SharesResult { Shares = collection.SharedWith.Select(email => new ShareResult { Email = email, ShareState = "Shared" }).ToArray() };
        }

        /// <summary>
        /// Only the owner shares, and only with another account of this server.
        /// </summary>
        public ShareWithResult On(ShareWithRequest request, CollectionData collection)
        {
            var account = this.library.Accounts.FirstOrDefault(a => string.Equals(a.Email, request.Email, StringComparison.OrdinalIgnoreCase));
            if (!this.IsOwner(request.AuthKey, collection) || account == null || collection.IsOpenTo(account.Email))
            {
                return new ShareWithResult { ErrorCode = ErrorCode.Failed };
            }
            collection.SharedWith.Add(account.Email);
            return new ShareWithResult();
        }

        public RemoveShareResult On(RemoveShareRequest request, CollectionData collection)
        {
            bool removed = this.IsOwner(request.AuthKey, collection) && collection.SharedWith.RemoveAll(email => string.Equals(email, request.Email, StringComparison.OrdinalIgnoreCase)) > 0;
            return new RemoveShareResult { ErrorCode = removed ? ErrorCode.Success : ErrorCode.Failed };
        }

        private bool IsOwner(Guid authKey, CollectionData collection)
        {
            return this.library.FindAccount(authKey).Email == collection.Owner;
        }

        #endregion

        #region Settings

        public SettingsResult On(SettingsRequest request, CollectionData collection)
        {
            return new SettingsResult { Settings = collection.Settings };
        }

        public SettingsResult On(SetSettingsRequest request, CollectionData collection)
        {
            if (request.Settings == null)
            {
                return new SettingsResult { ErrorCode = ErrorCode.InvalidParameters, Settings = collection.Settings };
            }
            collection.Settings = request.Settings;
            collection.Settings.Email = collection.Owner;
            return new SettingsResult { Settings = collection.Settings };
        }

        public DefaultExcludeArticleResult On(DefaultExcludeArticleRequest request, CollectionData collection)
        {
            return new DefaultExcludeArticleResult { DefaultValue = this.library.Server.DefaultExcludeArticles };
        }

        public CodecRipAudioResult On(CodecRipAudioRequest request, Account account)
        {
            bool enabled;
            return new CodecRipAudioResult
            {
                CodecsEnabled = (request.Codecs ?? new List<string>()).Where(codec => this.library.Server.RipCodecs.TryGetValue(codec, out enabled) && enabled).ToList()
            };
        }

        public SetCodecRipAudioResult On(SetCodecRipAudioRequest request, Account account)
        {
            if (request.Codec == null || !this.library.Server.RipCodecs.ContainsKey(request.Codec))
            {
                return new SetCodecRipAudioResult { ErrorCode = ErrorCode.InvalidParameters };
            }
            this.library.Server.RipCodecs[request.Codec] = request.Status;
            return new SetCodecRipAudioResult();
        }

        #endregion

        #region State and tasks

        /// <summary>
        /// Counts, the running tasks, and the notifications raised after From.
        /// </summary>
        public StateResult On(StateRequest request, CollectionData collection)
        {
            var items = collection.AllItems().ToList();
            return new StateResult
            {
                Date = DateTime.UtcNow.Ticks,
                Movie = items.Count(item => item.Type == ItemKind.Movie),
                TvShow = items.Count(item => item.Type == ItemKind.TvShow),
                TvShowEpisode = items.Count(item => item.Type == ItemKind.Episode),
                TaskCount = this.RunStepTasks(collection).Length,
                Notifications = collection.Notifications.Where(entry => entry.Key > request.From).Select(entry => entry.Value).ToArray(),
                LastMediasScasErrorUpdate = collection.ScasErrorsUpdated
            };
        }

        public TaskListResult On(TaskListRequest request, CollectionData collection)
        {
            return new TaskListResult { TaskArrays = this.RunStepTasks(collection) };
        }

        public CountMediaScasErrorResult On(CountMediaScasErrorRequest request, CollectionData collection)
        {
            return new CountMediaScasErrorResult { CountMedias = collection.ScasErrors.Count };
        }

        public ScasMediaErrorListResult On(ScasMediaErrorListRequest request, CollectionData collection)
        {
            return new ScasMediaErrorListResult { MediaScasErrors = collection.ScasErrors.Skip(request.Skip).Take(request.Take).ToList() };
        }

        public ErrorCodeResult On(ClearMediaScasErrorRequest request, CollectionData collection)
        {
            collection.ScasErrors.Clear();
            collection.ScasErrorsUpdated = DateTime.UtcNow.Ticks;
            return new ErrorCodeResult();
        }

        public ErrorCodeResult On(RemoveListOfMediaScasErrorRequest request, CollectionData collection)
        {
            var paths = (request.MediaScas ?? new List<MediaScas>()).Select(scas => scas.Path).ToList();
            collection.ScasErrors.RemoveAll(scas => paths.Contains(scas.Path));
            collection.ScasErrorsUpdated = DateTime.UtcNow.Ticks;
            return new ErrorCodeResult();
        }

        #endregion

        #region Answers built from the library

        private ButtonType ButtonTypeOf(string kind)
        {
            ButtonType type;
            return this.library.Server.ButtonTypes.TryGetValue(kind, out type) ? type : ButtonType.Unknown;
        }

        private static string Inherited(MediaData item, Func<MediaData, string> picture)
        {
            return picture(item) ?? (item.Parent == null ? null : Inherited(item.Parent, picture));
        }

        private Button ToButton(MediaData item)
        {
            var info = item.TechnicalInfo;
            return new Button
            {
                Id = item.Id,
                Type = this.ButtonTypeOf(item.Type.ToString()),
                Text = item.Title,
                Icon = Inherited(item, i => i.Poster),
                Background = Inherited(item, i => i.Background),
                Episode = item.Type == ItemKind.Episode ? string.Format("{0}x{1:00}", item.Parent.Number, item.Number) : null,
                Aired = item.Aired?.Ticks,
                CreationDate = item.Added.Ticks,
                Duration = info?.Runtime,
                Rating100 = item.Rating100,
                SeenState = item.SeenState,
                AdditionalItem = item.AdditionalItem,
                Container = info?.Container,
                VideoDefinition = info?.VideoDefinition,
                IsAllowedForChildren = item.IsAllowedForChildren,
                PersonalSoundtrackId = item.PersonalSoundtrackId,
                DefaultSoundtrackId = item.SoundtrackChecked == null ? null : Inherited(item, i => i.Soundtrack),
                LastTimeDefaultSoundtrackChecked = item.SoundtrackChecked,
                IsAnimatedBackgroundEnabled = item.IsAnimatedBackgroundEnabled,
                LastTimeAnimatedBackgroundChecked = item.AnimatedBackgroundChecked
            };
        }

        private Button ToButton(CollectionData collection, GroupData group)
        {
            var items = group.Items.Select(collection.FindItem).Where(item => item != null).ToList();
            var cover = collection.FindItem(group.Picture ?? Guid.Empty) ?? items.FirstOrDefault();
            return new Button
            {
                Id = group.Id,
                Type = this.ButtonTypeOf("Group"),
                Text = group.Title,
                Icon = cover == null ? null : Inherited(cover, i => i.Poster),
                Background = cover == null ? null : Inherited(cover, i => i.Background),
                SeenState = items.All(item => item.SeenState == SeenState.Seen) ? SeenState.Seen : SeenState.Unseen,
                IsAllowedForChildren = items.All(item => item.IsAllowedForChildren)
            };
        }

        private static Media ToMedia(MediaData item)
        {
            var show = item.Root;
            return new Media
            {
                Id = item.Id,
                Type = item.Type == ItemKind.Movie ? MediaType.Movie : item.Type == ItemKind.Episode ? MediaType.TVEpisode : MediaType.Series,
                Title = item.Title,
                TvShowName = item.Type == ItemKind.Movie ? null : show.Title,
                Season = item.Type == ItemKind.Season ? item.Number : item.Type == ItemKind.Episode ? item.Parent.Number : 0,
                Episode = item.Type == ItemKind.Episode ? item.Number : 0,
                Path = item.Path,
                Synopsis = item.Synopsis ?? show.Synopsis,
                Aired = item.Aired?.Ticks,
                Rating100 = item.Rating100,
                Actors = item.Actors.Length > 0 ? item.Actors : show.Actors,
                Directors = item.Directors.Length > 0 ? item.Directors : show.Directors,
                Poster = Inherited(item, i => i.Poster),
                Background = Inherited(item, i => i.Background),
                SeenState = item.SeenState,
                AllowedForChildren = item.IsAllowedForChildren,
                AdditionalItem = item.AdditionalItem,
                IsAnimatedBackgroundEnabled = item.IsAnimatedBackgroundEnabled,
                TechnicalInfo = item.TechnicalInfo
            };
        }

        /// <summary>
        /// Where each changed button now stands in each of the program's open menus: a button no
        /// longer in a menu is removed from it. In a season's episodes the place is the episode's
        /// number, which the program compares with the episodes' numbers.
        /// </summary>
        private ButtonRefresh[] Refresh(CollectionData collection, IEnumerable<Button> buttons, Guid[] activeMenus)
        {
            var menus = (activeMenus ?? new Guid[0]).Select(id => this.BuildMenu(collection, id, false)).Where(menu => menu != null).ToList();
            return buttons.Select(button => new ButtonRefresh
            {
                Button = button,
                ActionsToPerform = menus.Select(menu =>
                {
                    int position = Array.FindIndex(menu.Buttons, b => b.Id == button.Id);
                    position = position >= 0 && menu.Code == MenuCode.Episodes && button.Episode != null ? int.Parse(button.Episode.Split('x')[1]) : position;
                    return new ButtonRefreshAction { TargetMenuId = menu.Id, IsInThisMenu = position >= 0, PositionInMenu = Math.Max(position, 0) };
                }).ToArray()
            }).ToArray();
        }

        private ButtonRefresh[] Refresh(CollectionData collection, IEnumerable<MediaData> items, Guid[] activeMenus)
        {
            return this.Refresh(collection, items.Select(this.ToButton), activeMenus);
        }

        #endregion
    }
}
