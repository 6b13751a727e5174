// Stands in for the media server's and the cloud service's collection import and server tasks, the
// cloud's application versions and update channels, and the web sites that the program reads at
// start and for an update: the global alert, the sign-in tips and their pictures, the changelogs
// and the installers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;

namespace MediaServer
{
    internal partial class Handlers
    {
        #region Cloud collections

        /// <summary>
        /// The account's collections kept in the cloud that this server does not hold.
        /// </summary>
        public CollectionsFromCloudResult On(CollectionsFromCloudRequest request, Account account)
        {
            return new CollectionsFromCloudResult
            {
                ArrayCollections = this.library.CloudCollections
                    .Where(c => c.Owner == account.Email && this.library.Collections.All(known => known.Collection != c.Collection))
                    .Select(c => new CollectionInfo { Collection = c.Collection, Alias = c.Alias })
                    .ToArray()
            };
        }

        /// <summary>
        /// Copies the cloud collection onto the server and imports its items as the task
        /// MigrationCloud, a step an item; a notification tells when it is done.
        /// </summary>
        public ErrorCodeResult On(StartCollectionFromCloudRequest request)
        {
            var account = this.library.FindAccount(request.Authkey);
            var cloud = account == null || request.Collection == null ? null : this.library.CloudCollections.FirstOrDefault(c => c.Collection == request.Collection.Collection && c.Owner == account.Email);
            if (cloud == null || this.library.Collections.Any(c => c.Collection == cloud.Collection))
            {
                return new ErrorCodeResult { ErrorCode = ErrorCode.Failed };
            }

            var collection = Library.Copy(cloud);
            collection.Alias = request.Collection.Alias ?? cloud.Alias;
            this.library.Prepare(collection);
            this.library.Collections.Add(collection);
            int items = collection.AllItems().Count();
            var task = new StepTask { Id = "MigrationCloud", Collection = collection, Started = DateTime.UtcNow };
            task.OnDone = () => collection.Notify("MigrationCloud", "green", collection.Alias, items.ToString());
            for (int i = 0; i < items; i++)
            {
                task.Add(collection.Alias, () => { });
            }
            this.stepTasks.Add(task);
            return new ErrorCodeResult();
        }

        #endregion

        #region Versions

        /// <summary>
        /// The published versions for the platform.
        /// </summary>
        public AvailableVersionResult On(AvailableVersionRequest request)
        {
            return new AvailableVersionResult
            {
                Versions = this.library.Web.Versions.Where(v => v.Platform == request.Platform)
                    .Select(v => new VersionInfo { Version = v.Version, Channel = v.Channel, ApplicationPlatform = v.Platform })
                    .ToArray()
            };
        }

        public VersionChannelResult On(VersionChannelRequest request, Account account)
        {
            return new VersionChannelResult { Channel = account.Channel };
        }

        public SetVersionChannelResult On(SetVersionChannelRequest request, Account account)
        {
            account.Channel = request.Channel;
            return new SetVersionChannelResult();
        }

        #endregion

        #region Web sites

        /// <summary>
        /// A page of the web sites that the library's data answers, or null when there is none.
        /// </summary>
        public (HttpStatusCode Status, string ContentType, byte[] Data)? Site(Uri uri)
        {
            var web = this.library.Web;
            var query = HttpUtility.ParseQueryString(uri.Query);
            byte[] data = null;
            switch (uri.Host + uri.AbsolutePath)
            {
                case "alerts.mediacenter.example/GlobalAlert":
                    data = web.GlobalAlert == null ? null : Encoding.UTF8.GetBytes("#GlobalAlert" + web.GlobalAlert.Index + "\n" + web.GlobalAlert.Message);
                    break;
                case "media-cloud.example/splash/zmc4k.txt":
                    data = Encoding.UTF8.GetBytes(string.Join("\n", web.Tips.Select(tip => tip.Line)));
                    break;
                case "updates.example/Changelog":
                    // The changelog of the version's major and minor numbers, in the culture asked or the first.
                    var changelogs = web.Versions.FirstOrDefault(v => v.Version.StartsWith(query["version"] + "."))?.Changelog;
                    var changelog = changelogs == null ? null : changelogs.TryGetValue(query["culture"] ?? string.Empty, out var asked) ? asked : changelogs.Values.FirstOrDefault();
                    data = changelog == null ? null : Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(changelog));
                    break;
                case "updates.example/Version/Download":
                    var version = web.Versions.FirstOrDefault(v => v.Version == query["version"] && v.Platform == query["platform"]);
                    data = version == null ? null : Installer(version);
                    break;
                default:
                    var tipPicture = uri.Host == "cdn.media-pictures.example" ? web.Tips.FirstOrDefault(tip => uri.AbsolutePath == "/splash/" + tip.Line)?.Picture : null;
                    data = tipPicture == null ? null : File.ReadAllBytes(Path.Combine(this.library.Folder, tipPicture));
                    break;
            }
            return data == null ? ((HttpStatusCode, string, byte[])?)null : (HttpStatusCode.OK, "application/octet-stream", data);
        }

        /// <summary>
        /// The installer of a version: its name line repeated up to its size.
        /// </summary>
        private static byte[] Installer(PublishedVersion version)
        {
            byte[] line = Encoding.ASCII.GetBytes(string.Format("Renvetec Video {0} for {1}\n", version.Version, version.Platform));
            return Enumerable.Range(0, version.Size).Select(i => line[i % line.Length]).ToArray();
        }

        #endregion
    }

    /// <summary>
    /// The web sites' data: the global alert (none when null), the sign-in tips (a line of the
    /// tips list and the picture file the picture site gives for it) and the published versions.
    /// </summary>
    internal class WebData
    {
        public GlobalAlert GlobalAlert { get; set; }
        public List<Tip> Tips { get; set; } = new List<Tip>();
        public List<PublishedVersion> Versions { get; set; } = new List<PublishedVersion>();
    }

    internal class GlobalAlert
    {
        public int Index { get; set; }
        public string Message { get; set; }
    }

    internal class Tip
    {
        public string Line { get; set; }
        public string Picture { get; set; }
    }

    /// <summary>
    /// A version of the application; its installer has Size bytes and its changelog one entry a culture.
    /// </summary>
    internal class PublishedVersion
    {
        public string Version { get; set; }
        public VersionChannel Channel { get; set; }
        public string Platform { get; set; }
        public int Size { get; set; }
        public Dictionary<string, Changelog> Changelog { get; set; }
    }

    internal class Changelog
    {
        public string Title { get; set; }
        public string Features { get; set; }
        public string Improvements { get; set; }
        public string Fixes { get; set; }
        public string Various { get; set; }
    }
}
