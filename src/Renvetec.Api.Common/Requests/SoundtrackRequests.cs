/*
 * Request bodies for adding, reading, refreshing and deleting an item's soundtrack, and for
 * starting and saving a video search for an item. Audio travels as a Base64 string, so n bytes
 * become 4·ceil(n/3) characters; for example, 3,000,000 bytes become 4,000,000 characters. Items
 * are named by Guids and soundtracks by strings.
 */
using System;

namespace Renvetec.Api.Common.Requests
{
    // Soundtracks of items and the search of their video bonuses.

    public class AddSoundtrackToItemRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        /// <summary>
        /// The add and refresh requests name the item's Guid ButtonGuid, while the delete request
        /// calls its Guid ButtonId.
        /// </summary>
        public Guid ButtonGuid { get; set; }
        public ButtonType ButtonType { get; set; }
        public string BytesInBase64 { get; set; }
        public string Comment { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
    }

    public class GetSoundtrackRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string SoundtrackId { get; set; }
        /// <summary>
        /// IsDefaultSoundtrack is a flag of its own next to SoundtrackId, and the class does not
        /// tie the two together.
        /// </summary>
        public bool IsDefaultSoundtrack { get; set; }
    }

    public class GetUpdatedSoundtrackRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ButtonGuid { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
    }

    public class DeletePersonalSoundtrackRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ButtonId { get; set; }
        public string SoundtrackId { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
    }

    public class YoutubeStartSearchRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        public string Language { get; set; }
    }

    public class SaveYoutubeSearchRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid ItemId { get; set; }
        /// <summary>
        /// Status has the same array type that YoutubeStartSearchResult returns, so a caller can
        /// send back the statuses it received.
        /// </summary>
        public YoutubeVideoStatus[] Status { get; set; }
    }
}
