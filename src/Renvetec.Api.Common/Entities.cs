using System;
using Renvetec.Api.Common.Results;

namespace Renvetec.Api.Common
{
    public class Group
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
    }

    public class Category
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string IconHash { get; set; }
    }

    /// <summary>
    /// New place of a category in the list.
    /// </summary>
    public class MoveCategory
    {
        public Guid Id { get; set; }
        public int Position { get; set; }
    }

    /// <summary>
    /// A message from the server. Vid names its text; Params holds the text's arguments as a JSON
    /// array of strings.
    /// </summary>
    public class Notification
    {
        public string Vid { get; set; }
        public string Params { get; set; }
        public string Color { get; set; }
    }

    /// <summary>
    /// A title found by a scraper search.
    /// </summary>
    public class SearchEntity
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Year { get; set; }
        public string Poster { get; set; }
        public string SeasonAndEpisode { get; set; }
    }

    /// <summary>
    /// The titles a search found under one heading (a category or a person).
    /// </summary>
    public class SearchObject
    {
        public string key { get; set; }
        public SearchItem[] values { get; set; }
    }

    public class SearchItem
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public ButtonType ButtonType { get; set; }
        public string BackgroundHash { get; set; }
        public bool IsAllowedForChildren { get; set; }
        public string PersonalSoundtrackId { get; set; }
        public string DefaultSoundtrackId { get; set; }
        public long? LastTimeDefaultSoundtrackChecked { get; set; }
        public string AnimatedBackgroundId { get; set; }
        public bool IsAnimatedBackgroundEnabled { get; set; }
        public long? LastTimeAnimatedBackgroundChecked { get; set; }
    }

    /// <summary>
    /// A YouTube clip checked for the bonus menu of an item.
    /// </summary>
    public class YoutubeVideoStatus
    {
        public string VideoId { get; set; }
        public string VideoTitle { get; set; }
        public string ThumbnailUrl { get; set; }
        public string Language { get; set; }
        public YoutubeBonusType Category { get; set; }
        public YoutubeVideoReadability Readability { get; set; }
    }

    public class PutItem
    {
    }

    public class PutVideo
    {
    }

    /// <summary>
    /// Asks the server to open a collection kept in the cloud.
    /// </summary>
    public class StartCollectionFromCloudRequest
    {
        public Guid Authkey { get; set; }
        public CollectionInfo Collection { get; set; }
    }
}
