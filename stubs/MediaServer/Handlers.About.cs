// Stands in for the media server's collection statistics and CSV export, and for the cloud service's
// support requests: computed from the library, the mails and requests kept in memory and written to
// standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;

namespace MediaServer
{
    internal partial class Handlers
    {
        /// <summary>
        /// The support requests received, with the e-mail of their account.
        /// </summary>
        private readonly List<KeyValuePair<string, ContactSupportRequest>> supportRequests = new List<KeyValuePair<string, ContactSupportRequest>>();

        /// <summary>
        /// The CSV files mailed, with the address they went to.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> csvMails = new List<KeyValuePair<string, string>>();

        public GetStatisticsCollectionResult On(GetStatisticsCollectionRequest request, CollectionData collection)
        {
            var items = collection.AllItems().ToList();
            return new GetStatisticsCollectionResult
            {
                Movies = items.Count(item => item.Type == ItemKind.Movie),
                TvShows = items.Count(item => item.Type == ItemKind.TvShow),
                Episodes = items.Count(item => item.Type == ItemKind.Episode),
                Size = items.Sum(item => item.Size)
            };
        }

        /// <summary>
        /// Mails the caller a CSV file of the collection's movies and episodes, one line each.
        /// </summary>
        public SendCsvCollectionResult On(SendCsvCollectionRequest request, CollectionData collection)
        {
            var lines = new List<string> { Csv("Type", "Title", "Show", "Season", "Episode", "Aired", "Path", "Size", "SeenState") };
            foreach (var item in collection.AllItems().Where(item => item.Type == ItemKind.Movie || item.Type == ItemKind.Episode))
            {
                bool episode = item.Type == ItemKind.Episode;
                lines.Add(Csv(item.Type, item.Title, episode ? item.Root.Title : null, episode ? item.Parent.Number : (int?)null, episode ? item.Number : (int?)null,
                    item.Aired?.ToString("yyyy-MM-dd"), item.Path, item.Size, item.SeenState));
            }

            string email = this.library.FindAccount(request.AuthKey).Email;
            this.csvMails.Add(new KeyValuePair<string, string>(email, string.Join("\n", lines)));
            Console.WriteLine("CSV mail {0} to {1}: collection {2}, {3} lines\n{4}", this.csvMails.Count, email, collection.Alias, lines.Count, this.csvMails.Last().Value);
            return new SendCsvCollectionResult();
        }

        /// <summary>
        /// The cloud service's support: keeps the request of the account.
        /// </summary>
        public ContactSupportResult On(ContactSupportRequest request, Account account)
        {
            this.supportRequests.Add(new KeyValuePair<string, ContactSupportRequest>(account.Email, request));
            Console.WriteLine("Support request {0} from {1}: {2} {3} on {4}", this.supportRequests.Count, account.Email, request.ApplicationName, request.ApplicationVersion, request.OSVersion);
            return new ContactSupportResult();
        }

        private static string Csv(params object[] values)
        {
            return string.Join(",", values.Select(value => "\"" + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)?.Replace("\"", "\"\"") + "\""));
        }
    }
}
