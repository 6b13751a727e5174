/*
 * Declares the collection-level request bodies as plain auto properties. Most pair ApiKey, AuthKey
 * and a Collection string. IsAliveRequest sends ApiKey alone, and RemoveCollectionRequest and
 * RenameCollectionRequest have no ApiKey property at all.
 */
using System;

namespace Renvetec.Api.Common.Requests
{
    // Server, collection (database), sharing, settings and task calls.

    public class IsAliveRequest
    {
        public Guid ApiKey { get; set; }
    }

    public class CheckDatabaseRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// ForceMigration defaults to false on a new request object.
        /// </summary>
        public bool ForceMigration { get; set; }
    }

    public class InitDatabaseRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// Alias and Language appear only at creation; RenameCollectionRequest later changes the
        /// alias through NewAlias.
        /// </summary>
        public string Alias { get; set; }
        public string Email { get; set; }
        public string Language { get; set; }
    }

    public class RemoveCollectionRequest
    {
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class RenameCollectionRequest
    {
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string NewAlias { get; set; }
    }

    public class SaveDatabaseInCloudRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        /// <summary>
        /// SaveDatabaseInCloudRequest, SendCsvCollectionRequest and GetStatisticsCollectionRequest
        /// share this exact shape and are told apart only by type.
        /// </summary>
        public string Collection { get; set; }
    }

    public class SendCsvCollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class GetStatisticsCollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    /// <summary>
    /// ShareWithRequest and RemoveShareRequest share the same fields and are told apart only by
    /// type.
    /// </summary>
    public class ShareWithRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Email { get; set; }
    }

    public class SharesRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class RemoveShareRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Email { get; set; }
    }

    public class SettingsRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string Device { get; set; }
    }

    public class SetSettingsRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// Sends a whole Settings object rather than single changed values.
        /// </summary>
        public Settings Settings { get; set; }
    }

    /// <summary>
    /// Polls the collection state; From is the date of the previous answer.
    /// </summary>
    public class StateRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public long From { get; set; }
    }

    public class TaskListRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class StartTaskRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// TaskType is an enum, so an unset one carries the enum's zero value.
        /// </summary>
        public TaskType TaskType { get; set; }
    }
}
