// Stands in for the media server's database: the library file it loads at start, kept and changed in
// memory while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Renvetec.Api.Common.UdpMessage;

namespace MediaServer
{
    /// <summary>
    /// The whole library: the server's own description, the defaults of a new collection, the
    /// accounts and their collections. Pictures are kept by the SHA-1 of their bytes.
    /// </summary>
    internal class Library
    {
        public ServerData Server { get; set; }
        public CollectionDefaults Defaults { get; set; }
        public List<Account> Accounts { get; set; } = new List<Account>();

        /// <summary>
        /// The apps that the cloud service knows, allowed to call the program's local API or not.
        /// </summary>
        public List<ThirdParty> ThirdParties { get; set; } = new List<ThirdParty>();

        /// <summary>
        /// The video site's videos, a few for each title: its search looks through them.
        /// </summary>
        public List<Video> Videos { get; set; } = new List<Video>();

        /// <summary>
        /// The movies and shows that the scrapers know: a search or an identification looks through them.
        /// </summary>
        public List<ScraperTitle> Titles { get; set; } = new List<ScraperTitle>();

        /// <summary>
        /// The subtitles service's files.
        /// </summary>
        public List<SubtitleFile> Subtitles { get; set; } = new List<SubtitleFile>();

        public List<CollectionData> Collections { get; set; } = new List<CollectionData>();

        /// <summary>
        /// The collections that the cloud service keeps, which a server can import.
        /// </summary>
        public List<CollectionData> CloudCollections { get; set; } = new List<CollectionData>();

        public WebData Web { get; set; } = new WebData();

        [JsonIgnore]
        public Dictionary<string, byte[]> Pictures { get; } = new Dictionary<string, byte[]>();

        /// <summary>
        /// When each picture was added (ticks), read by PicturesHash.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, long> PictureDates { get; } = new Dictionary<string, long>();

        [JsonIgnore]
        public Dictionary<string, byte[]> Soundtracks { get; } = new Dictionary<string, byte[]>();

        [JsonIgnore]
        public string Folder { get; private set; }

        /// <summary>
        /// Where the stand-in's shares are, a folder each: a temporary folder unless set before.
        /// </summary>
        public static string SharesFolder { get; set; } = Path.Combine(Path.GetTempPath(), "media-server-stand-in-shares");

        /// <summary>
        /// The file of this machine that a path of a share (\\host\share\rest) names, or null for
        /// another path.
        /// </summary>
        public static string LocalPath(string path)
        {
            string[] parts = (path ?? string.Empty).Split('\\', StringSplitOptions.RemoveEmptyEntries);
            return path != null && path.StartsWith(@"\\") && parts.Length > 1 ? Path.Combine(new[] { SharesFolder }.Concat(parts.Skip(1)).ToArray()) : null;
        }

        public static Library Load(string file)
        {
            var library = JsonConvert.DeserializeObject<Library>(File.ReadAllText(file), Program.JsonSettings);
            library.Folder = Path.GetDirectoryName(Path.GetFullPath(file));
            foreach (var collection in library.Collections)
            {
                library.Prepare(collection);
            }
            return library;
        }

        /// <summary>
        /// Fills what a collection leaves out from the defaults, loads its picture files and links
        /// seasons and episodes to their parents.
        /// </summary>
        public void Prepare(CollectionData collection)
        {
            collection.Settings = collection.Settings ?? Copy(this.Defaults.Settings);
            collection.Menus = collection.Menus ?? Copy(this.Defaults.Menus);
            collection.Categories = collection.Categories ?? Copy(this.Defaults.Categories);
            collection.Showcase = collection.Showcase ?? this.Defaults.Showcase;
            collection.DatabaseVersion = collection.DatabaseVersion ?? this.Server.DatabaseVersion;
            collection.Settings.Email = collection.Owner;
            foreach (var media in collection.Media)
            {
                this.PrepareItem(media, null);
            }
        }

        private void PrepareItem(MediaData item, MediaData parent)
        {
            item.Parent = parent;
            item.Poster = this.LoadPicture(item.Poster);
            item.Background = this.LoadPicture(item.Background);
            item.Soundtrack = this.LoadSoundtrack(item.Soundtrack);
            item.PersonalSoundtrackId = this.LoadSoundtrack(item.PersonalSoundtrackId);
            if (item.Path != null && item.Hash == null)
            {
                item.Hash = Hash(System.Text.Encoding.UTF8.GetBytes(item.Path));
            }
            foreach (var season in item.Seasons)
            {
                season.Type = ItemKind.Season;
                this.PrepareItem(season, item);
            }
            foreach (var episode in item.Episodes)
            {
                episode.Type = ItemKind.Episode;
                this.PrepareItem(episode, item);
            }
        }

        private string LoadPicture(string file)
        {
            if (file == null || this.Pictures.ContainsKey(file))
            {
                return file;
            }
            string path = Path.Combine(this.Folder, file);
            return File.Exists(path) ? this.AddPicture(File.ReadAllBytes(path)) : null;
        }

        /// <summary>
        /// A soundtrack file beside the library file, kept under its name without extension.
        /// </summary>
        private string LoadSoundtrack(string file)
        {
            if (file == null || this.Soundtracks.ContainsKey(file))
            {
                return file;
            }
            string path = Path.Combine(this.Folder, file);
            if (!File.Exists(path))
            {
                return null;
            }
            string id = Path.GetFileNameWithoutExtension(path);
            this.Soundtracks[id] = File.ReadAllBytes(path);
            return id;
        }

        public string AddPicture(byte[] data)
        {
            string hash = Hash(data);
            this.Pictures[hash] = data;
            this.PictureDates[hash] = DateTime.UtcNow.Ticks;
            return hash;
        }

        public Account FindAccount(Guid key)
        {
            return this.Accounts.FirstOrDefault(account => account.Key == key);
        }

        /// <summary>
        /// The collection, when the account owns it or it is shared with the account.
        /// </summary>
        public CollectionData FindCollection(Guid key, string collection)
        {
            var account = this.FindAccount(key);
            return account == null ? null : this.Collections.FirstOrDefault(data => data.Collection == collection && data.IsOpenTo(account.Email));
        }

        public static string Hash(byte[] data)
        {
            return Convert.ToHexString(SHA1.HashData(data)).ToLowerInvariant();
        }

        public static T Copy<T>(T value)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value, Program.JsonSettings), Program.JsonSettings);
        }
    }

    internal class ServerData
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public string UnityVersionRequired { get; set; }
        public ServerRuntimeType[] RuntimeTypes { get; set; }
        public Dictionary<VersionChannel, string> LatestVersions { get; set; } = new Dictionary<VersionChannel, string>();

        /// <summary>
        /// The button type of a Movie, TvShow, Season, Episode and Group.
        /// </summary>
        public Dictionary<string, ButtonType> ButtonTypes { get; set; } = new Dictionary<string, ButtonType>();
        public int DatabaseVersion { get; set; }
        public string MinimumClientVersion { get; set; }
        public Dictionary<string, bool> RipCodecs { get; set; } = new Dictionary<string, bool>();
        public string DefaultExcludeArticles { get; set; }
    }

    /// <summary>
    /// What a new collection starts with, and what a reset of modules or categories goes back to.
    /// </summary>
    internal class CollectionDefaults
    {
        public Settings Settings { get; set; }
        public Guid? Showcase { get; set; }
        public List<MenuData> Menus { get; set; } = new List<MenuData>();
        public List<CategoryData> Categories { get; set; } = new List<CategoryData>();
    }

    internal class Account
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public Guid Key { get; set; }
        public string[] Products { get; set; }

        /// <summary>
        /// The update channel that the cloud service keeps for the account.
        /// </summary>
        public VersionChannel Channel { get; set; }
        public List<Renvetec.Api.Common.Results.TokenInfo> Tokens { get; set; } = new List<Renvetec.Api.Common.Results.TokenInfo>();
    }

    internal class CollectionData
    {
        public string Collection { get; set; }
        public string Alias { get; set; }
        public string Owner { get; set; }
        public List<string> SharedWith { get; set; } = new List<string>();
        public int? DatabaseVersion { get; set; }
        public Settings Settings { get; set; }
        public Guid? Showcase { get; set; }
        public List<MenuData> Menus { get; set; }
        public List<MediaData> Media { get; set; } = new List<MediaData>();
        public List<GroupData> Groups { get; set; } = new List<GroupData>();
        public List<CategoryData> Categories { get; set; }

        /// <summary>
        /// Files found by a scan that could not be identified.
        /// </summary>
        public List<MediaScas> ScasErrors { get; set; } = new List<MediaScas>();

        [JsonIgnore]
        public long ScasErrorsUpdated { get; set; }

        /// <summary>
        /// Notifications with the time (ticks) they were raised, read back by State.
        /// </summary>
        [JsonIgnore]
        public List<KeyValuePair<long, Notification>> Notifications { get; } = new List<KeyValuePair<long, Notification>>();

        public bool IsOpenTo(string email)
        {
            return this.Owner == email || this.SharedWith.Contains(email);
        }

        /// <summary>
        /// Every movie and show with their seasons and episodes.
        /// </summary>
        public IEnumerable<MediaData> AllItems()
        {
            return this.Media.SelectMany(media => media.SelfAndDescendants());
        }

        public MediaData FindItem(Guid id)
        {
            return this.AllItems().FirstOrDefault(item => item.Id == id);
        }

        public void Notify(string vid, string color, params string[] parameters)
        {
            var notification = new Notification { Vid = vid, Color = color, Params = JsonConvert.SerializeObject(parameters) };
            this.Notifications.Add(new KeyValuePair<long, Notification>(DateTime.UtcNow.Ticks, notification));
        }
    }

    /// <summary>
    /// A menu of the collection. Content says what its buttons are: Menus (its Submenus), All,
    /// Movies, TvShows, Recent, Ongoing or Groups. A menu with Module data is also a home module.
    /// </summary>
    internal class MenuData
    {
        public Guid Id { get; set; }
        public string[] Names { get; set; } = new string[0];
        public string Text { get; set; }
        public MenuCode Code { get; set; }
        public string Content { get; set; }
        public Guid[] Submenus { get; set; } = new Guid[0];
        public ButtonType ButtonType { get; set; } = ButtonType.MovieCollection;
        public ModuleData Module { get; set; }
    }

    internal class ModuleData
    {
        public string Icon { get; set; }
        public short Position { get; set; }
        public bool Disabled { get; set; }
    }

    internal enum ItemKind
    {
        Movie,
        TvShow,
        Season,
        Episode
    }

    /// <summary>
    /// A movie or show; a show holds Seasons, a season holds Episodes. Poster and Background are
    /// picture files in the library file and picture hashes once loaded.
    /// </summary>
    internal class MediaData
    {
        public Guid Id { get; set; }
        public ItemKind Type { get; set; }
        public string Title { get; set; }
        public string Synopsis { get; set; }
        public DateTime? Aired { get; set; }
        public DateTime Added { get; set; }
        public int Rating100 { get; set; }
        public string ImdbId { get; set; }
        public string[] Actors { get; set; } = new string[0];
        public string[] Directors { get; set; } = new string[0];
        [JsonIgnore]
        public SeenState OwnSeenState { get; set; }
        public bool? AllowedForChildren { get; set; }
        public AdditionalItemType AdditionalItem { get; set; }
        public string PersonalSoundtrackId { get; set; }

        /// <summary>
        /// The title's theme music (a file in the library file, its id once loaded), which the
        /// server finds when asked for an updated soundtrack (SoundtrackChecked, ticks).
        /// </summary>
        public string Soundtrack { get; set; }
        [JsonIgnore]
        public long? SoundtrackChecked { get; set; }
        public bool IsAnimatedBackgroundEnabled { get; set; }
        public bool HiddenFromNext { get; set; }

        /// <summary>
        /// A video file of the library's folder, and when the program last asked for it (ticks).
        /// </summary>
        public string AnimatedBackground { get; set; }
        [JsonIgnore]
        public long AnimatedBackgroundChecked { get; set; }
        public string Poster { get; set; }
        public string Background { get; set; }
        public string Path { get; set; }
        public string Hash { get; set; }
        public long Size { get; set; }
        public int Number { get; set; }
        public TechnicalInfo TechnicalInfo { get; set; }
        public List<MediaData> Seasons { get; set; } = new List<MediaData>();
        public List<MediaData> Episodes { get; set; } = new List<MediaData>();

        [JsonIgnore]
        public MediaData Parent { get; set; }

        [JsonIgnore]
        public IEnumerable<MediaData> Children => this.Seasons.Concat(this.Episodes);

        /// <summary>
        /// A season or episode without its own flag follows its parent.
        /// </summary>
        [JsonIgnore]
        public bool IsAllowedForChildren => this.AllowedForChildren ?? (this.Parent != null && this.Parent.IsAllowedForChildren);

        /// <summary>
        /// A show's or season's state follows its episodes: Seen when all are, Unseen when none is.
        /// </summary>
        [JsonProperty("SeenState")]
        public SeenState SeenState
        {
            get
            {
                var episodes = this.SelfAndDescendants().Where(item => item.Type == ItemKind.Episode).ToList();
                if (this.Type == ItemKind.Movie || this.Type == ItemKind.Episode || episodes.Count == 0)
                {
                    return this.OwnSeenState;
                }
                if (episodes.All(episode => episode.OwnSeenState == SeenState.Seen))
                {
                    return SeenState.Seen;
                }
                return episodes.All(episode => episode.OwnSeenState == SeenState.Unseen) ? SeenState.Unseen : SeenState.Ongoing;
            }
            set { this.OwnSeenState = value; }
        }

        /// <summary>
        /// The show a season or episode belongs to, or the item itself.
        /// </summary>
        [JsonIgnore]
        public MediaData Root => this.Parent == null ? this : this.Parent.Root;

        public IEnumerable<MediaData> SelfAndDescendants()
        {
            return new[] { this }.Concat(this.Children.SelectMany(child => child.SelfAndDescendants()));
        }
    }

    internal class GroupData
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public bool IsSaga { get; set; }

        /// <summary>
        /// The saga whose pictures the group is offered (SetGroupSaga).
        /// </summary>
        public Guid? Saga { get; set; }
        public Guid? Picture { get; set; }
        public List<Guid> Items { get; set; } = new List<Guid>();
    }

    internal class CategoryData
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string IconHash { get; set; }
        public int Position { get; set; }
        public List<Guid> Items { get; set; } = new List<Guid>();
    }
}
