// Stands in for the media server's trailers and bonus video searches, and for the video site's
// search API (YouTube Data API v3, reached through the proxy), both from the library's videos.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;
using Renvetec.Api.Common.Youtube;

namespace MediaServer
{
    internal partial class Handlers
    {
        /// <summary>
        /// The path of the video site's search, GET with its parameters in the query.
        /// </summary>
        public const string VideoSearchPath = "/youtube/v3/search";

        /// <summary>
        /// The bonus videos checked for each item (SaveYoutubeSearch), by item id.
        /// </summary>
        private readonly Dictionary<Guid, List<YoutubeVideoStatus>> bonusSearches = new Dictionary<Guid, List<YoutubeVideoStatus>>();

        /// <summary>
        /// The videos of the site that are trailers of the item's title (or of its show's), by its
        /// IMDb id.
        /// </summary>
        public TrailersResult On(TrailersRequest request, CollectionData collection)
        {
            var item = collection.FindItem(request.MediaId);
            if (item == null)
            {
                return new TrailersResult { ErrorCode = ErrorCode.Failed };
            }
            return new TrailersResult
            {
                YoutubeTrailers = this.library.Videos
                    .Where(video => video.TrailerOf != null && video.TrailerOf == item.Root.ImdbId)
                    .Select(video => new YoutubeTrailerResult { Site = "YouTube", Key = video.Id })
                    .ToArray()
            };
        }

        /// <summary>
        /// The videos saved for the item before, in the language asked.
        /// </summary>
        public YoutubeStartSearchResult On(YoutubeStartSearchRequest request, CollectionData collection)
        {
            if (collection.FindItem(request.ItemId) == null)
            {
                return new YoutubeStartSearchResult { ErrorCode = ErrorCode.Failed };
            }
            List<YoutubeVideoStatus> saved;
            this.bonusSearches.TryGetValue(request.ItemId, out saved);
            return new YoutubeStartSearchResult { Status = (saved ?? new List<YoutubeVideoStatus>()).Where(status => status.Language == request.Language).ToArray() };
        }

        /// <summary>
        /// Keeps the statuses for the item; a video saved again in the same category replaces its
        /// earlier status.
        /// </summary>
        public SaveYoutubeSearchResult On(SaveYoutubeSearchRequest request, CollectionData collection)
        {
            if (collection.FindItem(request.ItemId) == null)
            {
                return new SaveYoutubeSearchResult { ErrorCode = ErrorCode.Failed };
            }
            List<YoutubeVideoStatus> saved;
            if (!this.bonusSearches.TryGetValue(request.ItemId, out saved))
            {
                this.bonusSearches[request.ItemId] = saved = new List<YoutubeVideoStatus>();
            }
            foreach (var status in request.Status ?? new YoutubeVideoStatus[0])
            {
                saved.RemoveAll(old => old.VideoId == status.VideoId && old.Category == status.Category);
                saved.Add(status);
            }
            return new SaveYoutubeSearchResult();
        }

        /// <summary>
        /// The video site's search (path and query): q is phrases in quotes, alternatives joined
        /// by '|' and groups by spaces; a video is found when, for every group, all the words of
        /// one of its phrases are words of its title. At most maxResults, in the library's order.
        /// </summary>
        public object SearchVideos(string target)
        {
            var query = HttpUtility.ParseQueryString(target.Contains('?') ? target.Substring(target.IndexOf('?')) : string.Empty);
            var groups = Regex.Matches(query["q"] ?? string.Empty, "(\"[^\"]*\"|[^\\s\"|]+)(\\|(\"[^\"]*\"|[^\\s\"|]+))*")
                .Select(group => group.Value.Split('|').Select(Words).ToList())
                .ToList();
            int max;
            var found = this.library.Videos
                .Where(video => groups.All(phrases => phrases.Any(words => words.All(Words(video.Title).Contains))))
                .Take(int.TryParse(query["maxResults"], out max) ? max : 5)
                .ToList();
            return new
            {
                pageInfo = new { totalResults = found.Count, resultsPerPage = found.Count },
                items = found.Select(video => new
                {
                    id = new { kind = "youtube#video", videoId = video.Id },
                    snippet = new { title = video.Title, thumbnails = new { high = new { url = "https://i.ytimg.com/vi/" + video.Id + "/hqdefault.jpg" } } }
                })
            };
        }

        private static string[] Words(string text)
        {
            return Regex.Matches(text.ToLowerInvariant(), "[\\p{L}\\p{N}]+").Select(word => word.Value).ToArray();
        }
    }

    /// <summary>
    /// A video of the video site; TrailerOf is the IMDb id of the title whose trailer it is.
    /// </summary>
    internal class Video
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string TrailerOf { get; set; }
    }
}
