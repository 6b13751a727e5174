/*
 * Holds user settings and per-collection state as a plain object of public properties, plus
 * helpers that guard its collections. Most dictionary and set properties can be null, so many
 * helpers create them on first use and answer missing keys with null or false instead of throwing;
 * the OverscanConfig and KnowedUsers getters do the same. Credentials are keyed by a path or host
 * name, and replacing them matches keys by path segment. UpdateSequenceState is the only member
 * that saves the configuration, through the shared business instance; the other setters change
 * memory only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components;
using Renvetec.Api.Common;


namespace Assets.Scripts.Business
{
    /// <summary>
    /// Per-collection state stored in Configuration.CollectionDates; Date holds DateTime ticks, and
    /// entries created by GetCollectionDate start at DateTime.MinValue.Ticks, which is 0.
    /// </summary>
    public class CollectionDate
    {
        public long Date { get; set; }

        public long DateLastSynchro { get; set; }

        public long DateLastUpdateMediaScasErrorCount { get; set; }

        public string CollectionId { get; set; }

        public int MigrationVersion { get; set; }

        public string SubtitleLanguage { get; set; }

        public List<NotificationEntity> Notifications { get; set; }
    }

    public class Configuration
    {
        private OverscanConfig _overscanConfig;
        private Dictionary<string, string> _knowedUsers;

        public bool AutoUseFourCC { get; set; }

        public bool ShuffleMusicMode { get; set; }

        public bool ShuffleSlideshow { get; set; }

        public bool RepeatMusic { get; set; }

        public bool RepeatSlideshow { get; set; }

        public bool RepeatVideo { get; set; }

        public bool PlaylistMusic { get; set; }

        public SlideshowSpeedEnum SlideshowSpeed { get; set; }

        public SlideshowTransitionTypeEnum SlideshowTransitionType { get; set; }

        public bool PlaylistVideo { get; set; }

        public string Email { get; set; }

        public string AuthKey { get; set; }

        public string Ip { get; set; }

        public int Port { get; set; }

        public Renvetec.Api.Common.UdpMessage.ServerRuntimeType ServerRuntimeType { get; set; }

        public Guid DeviceId { get; set; }

        public bool ForceSelectServer { get; set; }

        public bool UseTradeshowScreenSaver { get; set; }

        public string LastCollectionUsedAlias { get; set; }

        public string ServerName { get; set; }

        /// <summary>
        /// Never returns null: a default OverscanConfig is built on first read, and assigning null
        /// makes the next read build a new one.
        /// </summary>
        public OverscanConfig OverscanConfig
        {
            get
            {
                if (_overscanConfig == null)
                {
                    _overscanConfig = new OverscanConfig();
                }

                return _overscanConfig;
            }
            set { _overscanConfig = value; }
        }

        public string ExplorerTheme { get; set; }

        public string BluRayMenuBehaviourExplorer { get; set; }

        /// <summary>
        /// Same lazy rule as OverscanConfig: the getter always yields a dictionary, empty on first
        /// use.
        /// </summary>
        public Dictionary<string, string> KnowedUsers
        {
            get
            {
                if (_knowedUsers == null)
                {
                    _knowedUsers = new Dictionary<string, string>();
                }
                return _knowedUsers;
            }
            set { _knowedUsers = value; }
        }

        /// <summary>
        /// Null until a sequence helper below first runs, unless assigned.
        /// </summary>
        public Dictionary<string, bool> DoneSequences { get; set; }

        public HashSet<string> Favorites { get; set; }

        public Dictionary<string, Credential> Credentials { get; set; }

        public Dictionary<string, CollectionDate> CollectionDates { get; set; }

        public Dictionary<string, string> SortMethodsByMenu { get; set; }

        public string PutInCache { get; set; }

        public string CacheCollection { get; set; }

        public bool IsOffline { get; set; }

        public string CacheAuthKey { get; set; }

        public string LastCultureUsed { get; set; }

        public string LastCollectionUsed { get; set; }

        public string ThemeVariation { get; set; }

        public Dictionary<string, string> SubtitleLanguagesComparer { get; set; }

        public RenvetecBehaviourModeEnum ZappitiBehaviourMode { get; set; }

        public string IgnoreVersion { get; set; }

        public VersionChannel VersionChannel { get; set; }

        public int LastGlobalAlertIndex { get; set; }

        public Dictionary<string, string> CustomRemoteCommands { get; set; }

        /// <summary>
        /// Creates the dictionary on first use; an unknown key returns null because TryGetValue
        /// leaves result at its default.
        /// </summary>
        public string GetCustomRemoteCommands(string key)
        {
            if (CustomRemoteCommands == null)
            {
                CustomRemoteCommands = new Dictionary<string, string>();
            }
            string result;
            CustomRemoteCommands.TryGetValue(key, out result);
            return result;
        }

        /// <summary>
        /// Adds the key or overwrites its value; the two branches give the same result as one
        /// indexer assignment.
        /// </summary>
        public void SetCustomRemoteCommands(string key, string value)
        {
            if (CustomRemoteCommands == null)
            {
                CustomRemoteCommands = new Dictionary<string, string>();
            }

            if (!CustomRemoteCommands.ContainsKey(key))
            {
                CustomRemoteCommands.Add(key, value);
                return;
            }

            CustomRemoteCommands[key] = value;
        }

        /// <summary>
        /// Same lazy creation and null-for-missing rule as GetCustomRemoteCommands.
        /// </summary>
        public string GetSubtitleLanguagesComparer(string key)
        {
            if (SubtitleLanguagesComparer == null)
            {
                SubtitleLanguagesComparer = new Dictionary<string, string>();
            }
            string result;
            SubtitleLanguagesComparer.TryGetValue(key, out result);
            return result;
        }

        public void SetSubtitleLanguagesComparer(string key, string value)
        {
            if (SubtitleLanguagesComparer == null)
            {
                SubtitleLanguagesComparer = new Dictionary<string, string>();
            }

            if (!SubtitleLanguagesComparer.ContainsKey(key))
            {
                SubtitleLanguagesComparer.Add(key, value);
                return;
            }

            SubtitleLanguagesComparer[key] = value;
        }

        /// <summary>
        /// Reading has a side effect: an unknown collection is added with Date 0, so later calls
        /// return that same stored instance and edits to it stay in the configuration. Null or
        /// empty names return null and add nothing.
        /// </summary>
        public CollectionDate GetCollectionDate(string collection)
        {
            if (string.IsNullOrEmpty(collection))
            {
                return null;
            }

            if (CollectionDates == null)
            {
                CollectionDates = new Dictionary<string, CollectionDate>();
            }

            if (!CollectionDates.ContainsKey(collection))
            {
                CollectionDates.Add(collection, new CollectionDate() { CollectionId = collection, Date = DateTime.MinValue.Ticks });
            }

            return CollectionDates[collection];
        }

        /// <summary>
        /// Missing keys count as not done, and the lookup never adds an entry.
        /// </summary>
        public bool IsSequenceDone(string key)
        {
            if (DoneSequences == null)
            {
                DoneSequences = new Dictionary<string, bool>();
            }

            bool value;
            if (DoneSequences.TryGetValue(key, out value))
            {
                return value;
            }
            return false;
        }

        /// <summary>
        /// Saves the whole configuration on every call, so callers need not save afterwards.
        /// </summary>
        public void UpdateSequenceState(string key, bool value)
        {
            if (DoneSequences == null)
            {
                DoneSequences = new Dictionary<string, bool>();
            }

            if (DoneSequences.ContainsKey(key))
            {
                DoneSequences[key] = value;
            }
            else
            {
                DoneSequences.Add(key, value);
            }

            ZappitiBusiness.Instance.SaveConfiguration();
        }

        /// <summary>
        /// Clears the offline cache markers and drops every collection entry; the next
        /// GetCollectionDate call recreates each one with Date 0.
        /// </summary>
        public void ResetOfflineCache()
        {
            PutInCache = null;
            CacheAuthKey = null;
            CacheCollection = null;
            CollectionDates = null;
        }

        /// <summary>
        /// Exact-key lookup; null when there is no dictionary or no entry, and the dictionary is
        /// not created here.
        /// </summary>
        public Credential GetCredential(string path)
        {
            if (Credentials == null)
            {
                return null;
            }

            if (Credentials.ContainsKey(path))
            {
                return Credentials[path];
            }

            return null;
        }

        /// <summary>
        /// Returns false for any blank argument or when no credentials exist yet, without creating
        /// the dictionary; otherwise drops every entry whose key has name as a path segment and
        /// stores the new credential under name.
        /// </summary>
        public bool UpdateCredentials(string name, string user, string cryptedPassword)
        {
            if (String.IsNullOrWhiteSpace(name) || String.IsNullOrWhiteSpace(user) || String.IsNullOrWhiteSpace(cryptedPassword))
            {
                return false;
            }

            if (Credentials == null)
            {
                return false;
            }

            // Keys are split on both slash kinds and compared segment by segment, case-sensitive:
            // with name "nas", keys "nas", "\\nas\\films" and "nas/music" match but "nas2" does
            // not. The matches are copied into a dictionary first because removing from
            // Credentials while this lazy query still enumerates it would throw.
            var keys = Credentials
                .Where(k => k.Key.Split(new[] { '\\', '/' }).Contains(name))
                .Select(k => new KeyValuePair<string, Credential>(k.Key, k.Value))
                .ToDictionary(
                    x => x.Key,
                    y => y.Value);
            if (keys != null && keys.Any())
            {
                foreach (var key in keys)
                {
                    Credentials.Remove(key.Key);
                }
            }
            // When name held an entry it was just removed, so AddCredentials takes its add branch
            // and IsHostNameManual is not carried over; a name with a slash, e.g. "nas/films",
            // never equals one of its own key's segments, so that entry is replaced instead and
            // keeps the flag.
            AddCredentials(name, new Credential() { User = user, CryptedPassword = cryptedPassword });
            return true;
        }

        public void AddCredentials(string name, Credential credential)
        {
            if (Credentials == null)
            {
                Credentials = new Dictionary<string, Credential>();
            }

            if (Credentials.ContainsKey(name))
            {
                // An existing entry is never replaced by one with an empty user.
                if (String.IsNullOrEmpty(credential.User))
                {
                    return;
                }
                // Copies the manual host flag from the old entry onto the passed object, which is
                // then stored as it is.
                credential.IsHostNameManual = Credentials[name].IsHostNameManual;
                Credentials[name] = credential;
                return;
            }
            Credentials.Add(name, credential);
        }

        /// <summary>
        /// HashSet drops duplicates, so adding a path twice keeps one entry.
        /// </summary>
        public void AddFavorite(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return;
            }

            if (Favorites == null)
            {
                Favorites = new HashSet<string>();
            }

            if (Favorites != null)
            {
                Favorites.Add(path);
            }
        }

        /// <summary>
        /// Empty paths, a null set and absent paths are all ignored.
        /// </summary>
        public void RemoveFavorite(string path)
        {
            if (String.IsNullOrEmpty(path))
            {
                return;
            }

            if (Favorites != null && Favorites.Contains(path))
            {
                Favorites.Remove(path);
            }
        }

        public DateTime LastCheckBetaFeedbackMonitor { get; set; }

        public string LastVersionBetaFeedbackMonitor { get; set; }

        public bool BetaFeedbackMonitorEnabled { get; internal set; }
    }
}
