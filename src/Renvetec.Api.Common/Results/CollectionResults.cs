using Renvetec.Api.Common.UdpMessage;

namespace Renvetec.Api.Common.Results
{
    // Answers about the server, the collection (database), its shares, settings and tasks.

    public class IsAliveResult : ErrorCodeResult
    {
        public string ServerVersion { get; set; }
        public string UnityVersionRequired { get; set; }
        public ServerConfiguration ServerConfiguration { get; set; }
    }

    public class ServerConfiguration
    {
        public ServerRuntimeType[] ServerRuntimeTypes { get; set; }
    }

    public class CheckDatabaseResult : ErrorCodeResult
    {
        public string MinimumClientVersion { get; set; }
        public string[] ListSoundtrackToDelete { get; set; }
    }

    public class InitDatabaseResult : ErrorCodeResult
    {
    }

    public class SaveDatabaseInCloudResult : ErrorCodeResult
    {
    }

    public class SendCsvCollectionResult : ErrorCodeResult
    {
    }

    /// <summary>
    /// The collection's movies, shows and episodes, and the size of their files in bytes.
    /// </summary>
    public class GetStatisticsCollectionResult : ErrorCodeResult
    {
        public int Movies { get; set; }
        public int TvShows { get; set; }
        public int Episodes { get; set; }
        public long Size { get; set; }
    }

    public class ShareWithResult : ErrorCodeResult
    {
    }

    public class SharesResult : ErrorCodeResult
    {
        public ShareResult[] Shares { get; set; }
    }

    /// <summary>
    /// One user the collection is shared with.
    /// </summary>
    public class ShareResult
    {
        public string Email { get; set; }
        public string ShareState { get; set; }
    }

    public class RemoveShareResult : ErrorCodeResult
    {
    }

    public class SettingsResult : ErrorCodeResult
    {
        public Settings Settings { get; set; }
    }

    /// <summary>
    /// Collection state; Date is passed back as the next StateRequest.From.
    /// </summary>
    public class StateResult : ErrorCodeResult
    {
        public long Date { get; set; }
        public int Movie { get; set; }
        public int TvShow { get; set; }
        public int TvShowEpisode { get; set; }
        public int TaskCount { get; set; }
        public Notification[] Notifications { get; set; }
        public long LastMediasScasErrorUpdate { get; set; }
    }

    public class TaskListResult : ErrorCodeResult
    {
        public TaskInfo[] TaskArrays { get; set; }
    }

    /// <summary>
    /// A task running on the server, with its progress ValueActuel out of ValueMax.
    /// </summary>
    public class TaskInfo
    {
        public string Id { get; set; }
        public string Info { get; set; }
        public int ValueActuel { get; set; }
        public int ValueMax { get; set; }
        public bool Canceled { get; set; }
    }

    public class StartTaskResult : ErrorCodeResult
    {
    }
}
