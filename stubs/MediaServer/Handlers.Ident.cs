// Stands in for the media server's identification (its scrapers' search and a show's episodes,
// identifying a file or a folder again, a media's subtitle data) from the library's titles, and for
// the subtitles service (OpenSubtitles' XML-RPC API, reached through the proxy) from its files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;

namespace MediaServer
{
    internal partial class Handlers
    {
        /// <summary>
        /// The subtitles service, POST of an XML-RPC call.
        /// </summary>
        public const string SubtitlesService = "http://api.opensubtitles.org/xml-rpc";

        /// <summary>
        /// The subtitles service's sessions, from LogIn to LogOut.
        /// </summary>
        private readonly HashSet<string> subtitleSessions = new HashSet<string>();

        #region Identification

        /// <summary>
        /// The titles of the kind searched (a show's for an episode or a folder) whose IMDb id is
        /// ById, or whose title holds every word of ByTitle but its numbers (a year).
        /// </summary>
        public ScrapSearchResult On(ScrapSearchRequest request, CollectionData collection)
        {
            var kind = IsShow(request.ItemType) ? ItemKind.TvShow : ItemKind.Movie;
            string[] words = Words(request.ByTitle ?? string.Empty).Where(word => !word.All(char.IsDigit)).ToArray();
            return new ScrapSearchResult
            {
                SearchEntities = this.library.Titles
                    .Where(title => title.Type == kind && (request.ById != null
                        ? string.Equals(title.Id, request.ById.Trim(), StringComparison.OrdinalIgnoreCase)
                        : words.Length > 0 && words.All(Words(title.Title).Contains)))
                    .Select(title => new SearchEntity { Id = title.Id, Title = title.Title, Year = title.Year })
                    .ToArray()
            };
        }

        public TVShowEpisodesResult On(TVShowEpisodesRequest request)
        {
            var show = this.FindTitle(request.ScrapperId, ItemKind.TvShow);
            return show == null ? new TVShowEpisodesResult { ErrorCode = ErrorCode.Failed } : new TVShowEpisodesResult { Episodes = show.Episodes };
        }

        /// <summary>
        /// Identifies a file as the title chosen: a movie (the file's own, or a new one), or, for an
        /// episode's file, the episodes that SeasonAndEpisode names ("s02e04", several joined by
        /// commas) in the title's show of the collection, made when missing. The file's other items
        /// and its identification error go.
        /// </summary>
        public RescrapVideoResult On(RescrapVideoRequest request, CollectionData collection)
        {
            var title = this.FindTitle(request.Item?.Id, request.Type == ItemType.TvShowVersion ? ItemKind.TvShow : ItemKind.Movie);
            if (title == null || string.IsNullOrEmpty(request.Path))
            {
                return new RescrapVideoResult { ErrorCode = ErrorCode.Failed };
            }

            var former = collection.AllItems().Where(item => item.Path == request.Path).ToList();
            var identified = new List<MediaData>();
            if (title.Type == ItemKind.Movie)
            {
                var movie = former.FirstOrDefault(item => item.Type == ItemKind.Movie) ?? new MediaData { Id = Guid.NewGuid(), Type = ItemKind.Movie, Added = DateTime.UtcNow };
                identified.Add(Identify(movie, title));
                if (!collection.Media.Contains(movie))
                {
                    collection.Media.Add(movie);
                }
            }
            else
            {
                var episodes = Regex.Matches(request.Item.SeasonAndEpisode ?? string.Empty, "s(\\d+)e(\\d+)", RegexOptions.IgnoreCase)
                    .Select(match => title.Episodes.FirstOrDefault(e => e.SeasonNumber == int.Parse(match.Groups[1].Value) && e.EpisodeNumber == int.Parse(match.Groups[2].Value)))
                    .ToList();
                if (episodes.Count == 0 || episodes.Contains(null))
                {
                    return new RescrapVideoResult { ErrorCode = ErrorCode.EPISODE_NOT_FOUND };
                }
                var show = ShowOf(collection, title);
                identified.AddRange(episodes.Select(episode => EpisodeOf(show, episode)));
            }

            foreach (var item in identified.Where(item => item.Path != request.Path))
            {
                item.Path = request.Path;
                item.Hash = request.Hash;
                item.Size = request.Size;
            }
            foreach (var old in former.Except(identified))
            {
                Remove(collection, old);
            }
            collection.ScasErrors.RemoveAll(scas => scas.Path == request.Path);
            collection.ScasErrorsUpdated = DateTime.UtcNow.Ticks;
            var changed = identified.Concat(identified.SelectMany(Ancestors)).Concat(former).Distinct();
            return new RescrapVideoResult { ButtonToRefresh = this.Refresh(collection, changed, request.CurrentActiveMenus) };
        }

        /// <summary>
        /// Identifies a folder that could not be identified (TvShowId, its error's id) as the show
        /// chosen (Id): its files named with a season and an episode ("S01E02") become those
        /// episodes of the title's show in the collection, made when missing. A show of the
        /// collection (TvShowId, its id) takes the title's information.
        /// </summary>
        public RescrapTvShowResult On(RescrapTvShowRequest request, CollectionData collection)
        {
            var title = this.FindTitle(request.Id, ItemKind.TvShow);
            var identified = collection.FindItem(request.TvShowId);
            if (title != null && identified?.Type == ItemKind.TvShow)
            {
                return new RescrapTvShowResult { ButtonToRefresh = this.Refresh(collection, new[] { Identify(identified, title) }, request.CurrentActiveMenus) };
            }

            var folder = collection.ScasErrors.FirstOrDefault(scas => scas.Id == request.TvShowId && scas.Type == ItemType.Folder);
            string local = folder == null ? null : Library.LocalPath(folder.Path);
            if (title == null || local == null || !Directory.Exists(local))
            {
                return new RescrapTvShowResult { ErrorCode = ErrorCode.Failed };
            }

            var files = Directory.GetFiles(local, "*", SearchOption.AllDirectories)
                .Select(file => new { File = file, Number = Regex.Match(Path.GetFileName(file), "s(\\d+)e(\\d+)", RegexOptions.IgnoreCase) })
                .Select(file => new { file.File, Episode = !file.Number.Success ? null : title.Episodes.FirstOrDefault(e => e.SeasonNumber == int.Parse(file.Number.Groups[1].Value) && e.EpisodeNumber == int.Parse(file.Number.Groups[2].Value)) })
                .Where(file => file.Episode != null)
                .ToList();
            if (files.Count == 0)
            {
                return new RescrapTvShowResult { ErrorCode = ErrorCode.EPISODE_NOT_FOUND };
            }

            var show = ShowOf(collection, title);
            var changed = new List<MediaData> { show };
            foreach (var file in files)
            {
                var episode = EpisodeOf(show, file.Episode);
                episode.Path = folder.Path + "\\" + Path.GetRelativePath(local, file.File).Replace('/', '\\');
                changed.Add(episode.Parent);
                changed.Add(episode);
            }
            collection.ScasErrors.Remove(folder);
            collection.ScasErrorsUpdated = DateTime.UtcNow.Ticks;
            return new RescrapTvShowResult { ButtonToRefresh = this.Refresh(collection, changed.Distinct(), request.CurrentActiveMenus) };
        }

        /// <summary>
        /// A movie's or episode's file, its show's name and its place ("2x04").
        /// </summary>
        public SubtitleResult On(SubtitleRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.ItemId);
            if (item?.Path == null)
            {
                return new SubtitleResult { ErrorCode = ErrorCode.Failed };
            }
            return new SubtitleResult { Name = item.Root.Title, Path = item.Path, Position = item.Type == ItemKind.Episode ? item.Parent.Number + "x" + item.Number : null };
        }

        private static bool IsShow(ItemType type)
        {
            return new[] { ItemType.TvShow, ItemType.TvShowVersion, ItemType.TV_SHOWS_COLLECTION, ItemType.Series, ItemType.Episode, ItemType.Folder }.Contains(type);
        }

        private ScraperTitle FindTitle(string id, ItemKind kind)
        {
            return this.library.Titles.FirstOrDefault(title => title.Id == id && title.Type == kind);
        }

        private static MediaData Identify(MediaData item, ScraperTitle title)
        {
            item.Title = title.Title;
            item.ImdbId = title.Id;
            item.Synopsis = title.Synopsis;
            item.Aired = new DateTime(int.Parse(title.Year), 1, 1);
            return item;
        }

        /// <summary>
        /// The collection's show of that title, or a new one.
        /// </summary>
        private static MediaData ShowOf(CollectionData collection, ScraperTitle title)
        {
            var show = collection.Media.FirstOrDefault(item => item.Type == ItemKind.TvShow && item.ImdbId == title.Id);
            if (show == null)
            {
                show = Identify(new MediaData { Id = Guid.NewGuid(), Type = ItemKind.TvShow, Added = DateTime.UtcNow }, title);
                collection.Media.Add(show);
            }
            return show;
        }

        /// <summary>
        /// The show's episode, made with its season when missing.
        /// </summary>
        private static MediaData EpisodeOf(MediaData show, EpisodeInfo info)
        {
            var season = show.Seasons.FirstOrDefault(s => s.Number == info.SeasonNumber);
            if (season == null)
            {
                season = new MediaData { Id = Guid.NewGuid(), Type = ItemKind.Season, Number = info.SeasonNumber, Title = "Season " + info.SeasonNumber, Added = DateTime.UtcNow, Parent = show };
                show.Seasons.Add(season);
            }
            var episode = season.Episodes.FirstOrDefault(e => e.Number == info.EpisodeNumber);
            if (episode == null)
            {
                episode = new MediaData { Id = Guid.NewGuid(), Type = ItemKind.Episode, Number = info.EpisodeNumber, Title = info.EpisodeName, Added = DateTime.UtcNow, Parent = season };
                season.Episodes.Add(episode);
            }
            return episode;
        }

        #endregion

        #region Subtitles service

        /// <summary>
        /// An XML-RPC call: LogIn opens a session (anonymous or not) and LogOut closes it; in a
        /// session, SearchSubtitles finds the files in the languages asked (sublanguageid, joined by
        /// commas) of the IMDb id asked (imdbid without "tt", with season and episode for an
        /// episode), and DownloadSubtitles gives the files asked by id, gzipped, in base64.
        /// </summary>
        public string CallSubtitles(Stream body)
        {
            var call = XDocument.Load(body).Root;
            string method = call.Element("methodName").Value;
            var values = call.Element("params").Elements("param").Select(param => param.Element("value")).ToList();
            XElement answer;
            if (method == "LogIn")
            {
                string token = Guid.NewGuid().ToString("N");
                this.subtitleSessions.Add(token);
                answer = Struct("token", token, "status", "200 OK");
            }
            else if (values.Count == 0 || !this.subtitleSessions.Contains(values[0].Value))
            {
                answer = Struct("status", "401 Unauthorized");
            }
            else if (method == "LogOut")
            {
                this.subtitleSessions.Remove(values[0].Value);
                answer = Struct("status", "200 OK");
            }
            else if (method == "SearchSubtitles" && values.Count > 1)
            {
                var query = values[1].Descendants("member").ToDictionary(member => member.Element("name").Value, member => member.Element("value").Value);
                string season, episode;
                query.TryGetValue("season", out season);
                query.TryGetValue("episode", out episode);
                var found = this.library.Subtitles.Where(file => query.GetValueOrDefault("sublanguageid", string.Empty).Split(',').Contains(file.Language)
                    && file.ImdbId == "tt" + query.GetValueOrDefault("imdbid") && file.Season?.ToString() == season && file.Episode?.ToString() == episode);
                answer = Struct("status", "200 OK", "data", found.Select(file => Struct("IDSubtitleFile", file.Id, "SubLanguageID", file.Language, "LanguageName", file.LanguageName, "SubDownloadsCnt", file.Downloads.ToString())).ToList());
            }
            else if (method == "DownloadSubtitles" && values.Count > 1)
            {
                var ids = values[1].Descendants("string").Select(id => id.Value).ToList();
                answer = Struct("status", "200 OK", "data", this.library.Subtitles.Where(file => ids.Contains(file.Id)).Select(file => Struct("idsubtitlefile", file.Id, "data", Gzip(file.Text))).ToList());
            }
            else
            {
                answer = Struct("status", "400 Bad request");
            }
            return new XElement("methodResponse", new XElement("params", new XElement("param", answer))).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// A struct's value from its members' names and values: a string, or a list of values (an array).
        /// </summary>
        private static XElement Struct(params object[] members)
        {
            return new XElement("value", new XElement("struct", Enumerable.Range(0, members.Length / 2).Select(i => new XElement("member",
                new XElement("name", members[2 * i]),
                members[2 * i + 1] is List<XElement> items ? new XElement("value", new XElement("array", new XElement("data", items))) : new XElement("value", new XElement("string", members[2 * i + 1]))))));
        }

        private static string Gzip(string text)
        {
            var packed = new MemoryStream();
            using (var gzip = new GZipStream(packed, CompressionLevel.Optimal, true))
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                gzip.Write(data, 0, data.Length);
            }
            return Convert.ToBase64String(packed.ToArray());
        }

        #endregion
    }

    /// <summary>
    /// A movie or show that the scrapers know, by its IMDb id; a show's episodes by season.
    /// </summary>
    internal class ScraperTitle
    {
        public string Id { get; set; }
        public ItemKind Type { get; set; }
        public string Title { get; set; }
        public string Year { get; set; }
        public string Synopsis { get; set; }
        public List<EpisodeInfo> Episodes { get; set; } = new List<EpisodeInfo>();
    }

    /// <summary>
    /// A file of the subtitles service: its title's IMDb id (with season and episode for an
    /// episode), its language (ISO 639-2 code and name), how often it was downloaded, its text.
    /// </summary>
    internal class SubtitleFile
    {
        public string Id { get; set; }
        public string ImdbId { get; set; }
        public int? Season { get; set; }
        public int? Episode { get; set; }
        public string Language { get; set; }
        public string LanguageName { get; set; }
        public int Downloads { get; set; }
        public string Text { get; set; }
    }
}
