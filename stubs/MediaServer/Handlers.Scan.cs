// Stands in for the media server's storage browsing (the computer and the shares of the stand-in, folders
// of this machine), its identification of the files that a scan sends (the task SCAS), and its advanced
// tasks; a task of the server runs a step every few seconds, as the program asks for its state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        /// The computer that serves the shares of the stand-in.
        /// </summary>
        private const string ShareHost = "127.0.0.1";

        /// <summary>
        /// Seconds a step of a task of the server takes.
        /// </summary>
        private const int StepSeconds = 5;

        private readonly List<StepTask> stepTasks = new List<StepTask>();

        #region Storage

        /// <summary>
        /// The storage as the program's folder browser walks it: no path lists the computer that
        /// serves the shares; the computer lists its shares, a share or a folder its folders, each
        /// one a folder that the program mounts itself. Any other computer is not found.
        /// </summary>
        public FoldersResult On(FoldersRequest request, Account account)
        {
            if (string.IsNullOrEmpty(request.Path))
            {
                return new FoldersResult { Folders = new[] { FolderInfo.Create(ShareHost, @"\\" + ShareHost, FolderInfoType.Computer, BrowseStorageMethod.ByUnity) } };
            }

            string folder = ShareFolder(request.Path);
            return folder == null
                ? new FoldersResult { ErrorCode = ErrorCode.INVALID_PATH }
                : new FoldersResult
                {
                    Folders = Directory.GetDirectories(folder).Select(Path.GetFileName).OrderBy(name => name)
                        .Select(name => FolderInfo.Create(name, request.Path.TrimEnd('\\') + @"\" + name, FolderInfoType.SmbDevice, BrowseStorageMethod.ByUnity))
                        .ToArray()
                };
        }

        public FilesResult On(FilesRequest request, Account account)
        {
            string folder = ShareFolder(request.Path);
            if (folder == null)
            {
                return new FilesResult { ErrorCode = ErrorCode.INVALID_PATH };
            }

            var extensions = request.Extentions ?? new string[0];
            var files = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name)
                .Where(name => extensions.Length == 0 || extensions.Any(extension => name.EndsWith(extension, StringComparison.OrdinalIgnoreCase)))
                .ToArray();
            return new FilesResult { Files = files, FilesWithPath = files.Select(name => request.Path.TrimEnd('\\') + @"\" + name).ToArray() };
        }

        /// <summary>
        /// The shares are open to every user: credentials are right on the computer of the shares
        /// and on none other.
        /// </summary>
        public TestCredentialResult On(TestCredentialRequest request, Account account)
        {
            return new TestCredentialResult { IsValid = request.FolderInfo != null && ShareFolder(request.FolderInfo.Path) != null };
        }

        /// <summary>
        /// The storage id of a collection folder at that path, or a new one when asked to create it.
        /// </summary>
        public FolderInfoResult On(FolderInfoRequest request, Account account)
        {
            var folder = this.library.Collections.Where(c => c.IsOpenTo(account.Email))
                .SelectMany(c => c.Settings.Folders ?? new Folder[0])
                .FirstOrDefault(f => f.Path == request.Path);
            if (folder == null && !request.CreateIfNotExist)
            {
                return new FolderInfoResult { ErrorCode = ErrorCode.INVALID_PATH };
            }
            return new FolderInfoResult { RenvetecInfo = new StorageInfo { StorageId = folder == null ? Guid.NewGuid() : folder.StorageId } };
        }

        /// <summary>
        /// The folder of this machine of \\host, a share or a folder in one, or null when the host
        /// is not the stand-in's or the folder does not exist.
        /// </summary>
        private static string ShareFolder(string path)
        {
            string[] parts = (path ?? string.Empty).Split('\\', StringSplitOptions.RemoveEmptyEntries);
            if (path == null || !path.StartsWith(@"\\") || parts.Length == 0 || parts[0] != ShareHost)
            {
                return null;
            }

            string folder = parts.Length == 1 ? Library.SharesFolder : Library.LocalPath(path);
            return Directory.Exists(folder) ? folder : null;
        }

        #endregion

        #region Identification

        /// <summary>
        /// The files that are neither items, identification errors nor waiting already wait for the
        /// task SCAS, which identifies one a step and tells the counts at its end.
        /// </summary>
        public ScanMediasResult On(ScanMediasRequest request, CollectionData collection)
        {
            this.RunStepTasks(collection);
            var task = this.stepTasks.FirstOrDefault(t => t.Collection == collection && t.Id == "SCAS");
            if (task == null)
            {
                task = new StepTask { Id = "SCAS", Collection = collection, Started = DateTime.UtcNow };
                task.OnDone = () => collection.Notify("SCAS", task.Errors > 0 ? "red" : "green", task.Identified.ToString(), task.Errors.ToString());
                this.stepTasks.Add(task);
            }

            var known = new HashSet<string>(collection.AllItems().Select(item => item.Path).Concat(collection.ScasErrors.Select(scas => scas.Path)).Concat(task.Infos).Where(path => path != null));
            foreach (var media in (request.ScannedMedias ?? new NewMedia[0]).Where(media => media.Path != null && known.Add(media.Path)))
            {
                task.Add(media.Path, () =>
                {
                    if (this.Identify(collection, media))
                    {
                        task.Identified++;
                    }
                    else
                    {
                        task.Errors++;
                    }
                });
            }
            return new ScanMediasResult();
        }

        /// <summary>
        /// The identification stops: the files it did not reach are left for the next scan.
        /// </summary>
        public CancelScasTaskResult On(CancelScasTaskRequest request, CollectionData collection)
        {
            var task = this.stepTasks.FirstOrDefault(t => t.Collection == collection && t.Id == "SCAS");
            if (task != null)
            {
                task.Steps.RemoveRange(task.Done, task.Steps.Count - task.Done);
                task.Infos.RemoveRange(task.Done, task.Infos.Count - task.Done);
            }
            return new CancelScasTaskResult();
        }

        /// <summary>
        /// Adds the file as the movie "Title (Year)" or the episode SxxEyy of the show of its folder
        /// (or of the folder above a "Season" folder) that the scrapers know, a personal video
        /// by its name; any other file becomes an identification error. True when identified.
        /// </summary>
        private bool Identify(CollectionData collection, NewMedia media)
        {
            string name = Path.GetFileNameWithoutExtension(media.Path.Substring(media.Path.LastIndexOf('\\') + 1));
            var added = new MediaData { Id = Guid.NewGuid(), Type = ItemKind.Movie, Title = name, Added = DateTime.UtcNow, Path = media.Path, Hash = media.Hash, Size = media.Size };
            if (media.Type == MediaType.TVEpisode)
            {
                var folders = media.Path.Split('\\', StringSplitOptions.RemoveEmptyEntries).Reverse().Skip(1).ToList();
                string showTitle = folders.FirstOrDefault(folder => !folder.StartsWith("Season ", StringComparison.OrdinalIgnoreCase));
                var number = Regex.Match(name, @"S(\d+)E(\d+)", RegexOptions.IgnoreCase);
                var title = this.library.Titles.FirstOrDefault(t => t.Type == ItemKind.TvShow && string.Equals(t.Title, showTitle, StringComparison.OrdinalIgnoreCase));
                var episode = title == null || !number.Success ? null : title.Episodes.FirstOrDefault(e => e.SeasonNumber == int.Parse(number.Groups[1].Value) && e.EpisodeNumber == int.Parse(number.Groups[2].Value));
                if (episode != null)
                {
                    var show = collection.Media.FirstOrDefault(m => m.Type == ItemKind.TvShow && m.ImdbId == title.Id);
                    if (show == null)
                    {
                        show = new MediaData { Id = Guid.NewGuid(), Type = ItemKind.TvShow, Title = title.Title, Synopsis = title.Synopsis, ImdbId = title.Id, Added = added.Added };
                        collection.Media.Add(show);
                    }
                    var season = show.Seasons.FirstOrDefault(s => s.Number == episode.SeasonNumber);
                    if (season == null)
                    {
                        season = new MediaData { Id = Guid.NewGuid(), Type = ItemKind.Season, Number = episode.SeasonNumber, Title = "Season " + episode.SeasonNumber, Parent = show, Added = added.Added };
                        show.Seasons.Add(season);
                    }
                    added.Type = ItemKind.Episode;
                    added.Number = episode.EpisodeNumber;
                    added.Title = episode.EpisodeName;
                    added.Parent = season;
                    season.Episodes.Add(added);
                    return true;
                }
            }
            else
            {
                var match = Regex.Match(name, @"^(.+?)\s*\((\d{4})\)$");
                var title = this.library.Titles.FirstOrDefault(t => t.Type == ItemKind.Movie && match.Success && t.Year == match.Groups[2].Value && string.Equals(t.Title, match.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
                if (title != null || media.Type == MediaType.Custom)
                {
                    added.Title = title?.Title ?? name;
                    added.Synopsis = title?.Synopsis;
                    added.ImdbId = title?.Id;
                    added.Aired = title == null ? (DateTime?)null : new DateTime(int.Parse(title.Year), 1, 1);
                    collection.Media.Add(added);
                    return true;
                }
            }

            collection.ScasErrors.Add(new MediaScas
            {
                Id = Guid.NewGuid(),
                Type = media.Type == MediaType.TVEpisode ? ItemType.Episode : ItemType.Movie,
                Title = name,
                Path = media.Path,
                Hash = media.Hash,
                Size = media.Size
            });
            collection.ScasErrorsUpdated = DateTime.UtcNow.Ticks;
            return false;
        }

        #endregion

        #region Tasks

        /// <summary>
        /// RefineMoviesNFOs writes, a movie a step, the information file (.nfo) beside each movie's
        /// file: its title, its title sorted without the excluded article it starts with, its year
        /// and its synopsis.
        /// </summary>
        public StartTaskResult On(StartTaskRequest request, CollectionData collection)
        {
            var task = new StepTask { Id = request.TaskType.ToString(), Collection = collection, Started = DateTime.UtcNow };
            task.OnDone = () => collection.Notify(task.Id, "green", task.Steps.Count.ToString());
            string[] articles = (collection.Settings.ArticlesFilters ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            foreach (var movie in collection.Media.Where(m => m.Type == ItemKind.Movie && File.Exists(Library.LocalPath(m.Path))).ToList())
            {
                task.Add(movie.Title, () =>
                {
                    string article = articles.FirstOrDefault(a => movie.Title.StartsWith(a + " ", StringComparison.OrdinalIgnoreCase));
                    new XElement("movie",
                        new XElement("title", movie.Title),
                        new XElement("sorttitle", article == null ? movie.Title : movie.Title.Substring(article.Length + 1)),
                        new XElement("year", movie.Aired?.Year),
                        new XElement("plot", movie.Synopsis)).Save(Path.ChangeExtension(Library.LocalPath(movie.Path), ".nfo"));
                });
            }
            this.stepTasks.Add(task);
            return new StartTaskResult();
        }

        /// <summary>
        /// The collection's tasks, once the steps whose time has come have run; a task whose last
        /// step has run ends.
        /// </summary>
        private TaskInfo[] RunStepTasks(CollectionData collection)
        {
            foreach (var task in this.stepTasks.ToList())
            {
                while (task.Done < task.Steps.Count && DateTime.UtcNow >= task.Started.AddSeconds(StepSeconds * (task.Done + 1)))
                {
                    task.Steps[task.Done++]();
                }
                if (task.Done == task.Steps.Count)
                {
                    this.stepTasks.Remove(task);
                    task.OnDone();
                }
            }
            return this.stepTasks.Where(task => task.Collection == collection)
                .Select(task => new TaskInfo { Id = task.Id, Info = task.Infos.ElementAtOrDefault(task.Done), ValueActuel = task.Done, ValueMax = task.Steps.Count })
                .ToArray();
        }

        #endregion
    }

    /// <summary>
    /// A task of the server: its steps run one every few seconds from Started, then OnDone. Infos
    /// name what each step works on (a file that SCAS identifies, a movie); SCAS counts the files
    /// that it identified or could not.
    /// </summary>
    internal class StepTask
    {
        public string Id { get; set; }
        public CollectionData Collection { get; set; }
        public DateTime Started { get; set; }
        public List<Action> Steps { get; } = new List<Action>();
        public List<string> Infos { get; } = new List<string>();
        public int Done { get; set; }
        public Action OnDone { get; set; }
        public int Identified { get; set; }
        public int Errors { get; set; }

        public void Add(string info, Action step)
        {
            this.Infos.Add(info);
            this.Steps.Add(step);
        }
    }
}
