/*
 * Searches for subtitles through the OpenSubtitles XML-RPC service and saves a chosen one next to
 * a video file. The constructor logs in anonymously and keeps the returned token, which is passed
 * as the first parameter of every later call. Dispose and GetAvailableLanguage send LogOut with
 * that token. Responses are read either with XDocument, walking params/param/value/struct down to
 * the member named data, or through ParsingXml as a flat list of value texts picked by index. Most
 * methods catch every exception and return null or false, so a failed call or an unexpected reply
 * shows up only as that return value.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Helpers.AnalyseHelpers;
using JsonFx.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Renvetec.Api.Common;

namespace Assets.Scripts.Components.OpenSubtitles
{
    public class OpenSubtitlesScraper : IDisposable
    {
        private static string Lang { get; set; }
        private const string OsAgent = "YOUR_OPENSUBTITLES_USER_AGENT";
        private const string UrlServer = "http://api.opensubtitles.org/xml-rpc";
        private readonly List<object> _parametreLogin;
        private readonly string _token;

        public OpenSubtitlesScraper()
        {
            // Login runs in the constructor, so creating an instance already makes a network call;
            // a failed login leaves the token null or empty.
            _token = LogIn();
            _parametreLogin = new List<object> { _token };
        }

        private static string LogIn()
        {
            // An empty user name and password give an anonymous session; the third entry is the
            // language code and the fourth the user agent string.
            List<object> loginParameters = (new List<object>
            {
                "",  //login Anonyme
                "",  //pass anonyme  
                "fre", //Langage
                OsAgent  //ID OpenSubtitles
            });
            // The token is taken as the text of the first string element in the reply.
            return RegexToken(OpenSubtitlesCall.XmlRpcExecMethod(UrlServer, "LogIn", loginParameters));
        }

        private void LogOut()
        {
            OpenSubtitlesCall.XmlRpcExecMethod(UrlServer, "LogOut", _parametreLogin);
        }

        private string SearchImdbByTitle(String titre, String langue)
        {
            try
            {
                // For SearchMoviesOnIMDB, XmlRpcExecMethod sends only the first array entry, the
                // title. The title has & and < escaped here because strings are inserted into the
                // body unescaped.
                var parametreSearchImdbStrings = new List<object>{
                        _token
                    , new String[]
                    {
                        titre.Replace("&", "&amp;").Replace("<", "&lt;")
                        ,null //exact
                        ,null //type
                        ,langue
                    }
                };

                string result = OpenSubtitlesCall.XmlRpcExecMethod(UrlServer, "SearchMoviesOnIMDB", parametreSearchImdbStrings);

                var doc = XDocument.Parse(result);
                // Takes the struct member named data and lists the value elements of its array,
                // one per movie in the reply.
                var values = doc.Root.Element("params")
                    .Element("param")
                    .Element("value")
                    .Element("struct")
                    .Elements("member")
                    .Select(a => new { a, element = a.Element("name") })
                    .Where(a => a.element != null && a.element.Value == "data")
                    .Select(a => a.a)
                    .FirstOrDefault()
                    .Element("value")
                    .Element("array")
                    .Element("data")
                    .Elements("value");

                List<Movie> movieList = new List<Movie>();

                foreach (var el in values)
                {
                    var listeMembres = el.Element("struct").Elements("member");

                    var movie = new Movie();
                    movie.title = listeMembres.Where(abd => abd.Element("name").Value == "title").Select(abd => abd.Element("value").Element("string").Value).FirstOrDefault();
                    movie.id = listeMembres.Where(abd => abd.Element("name").Value == "id").Select(abd => abd.Element("value").Element("string").Value).FirstOrDefault();

                    // Returns the first entry whose cleaned title equals the cleaned query; for
                    // example, "The Matrix (1999)" matches "the.matrix". If none matches, the
                    // first entry in the reply is used.
                    if (CleanMovieTitle(movie.title) == CleanMovieTitle(titre))
                    {
                        return movie.id;
                    }

                    movieList.Add(movie);
                }
                // With no entries this index throws, and the catch returns null, as it does when
                // any element along the XML path is missing.
                return movieList[0].id;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Normalizes a title for comparison. It lowercases the text, drops parts in [], () and {},
        /// turns punctuation into spaces, removes the detected year and collapses runs of spaces.
        /// Example: "The.Matrix.(1999)[HD]" becomes "the matrix". A null title returns null.
        /// </summary>
        public string CleanMovieTitle(string movieTitle)
        {
            if (movieTitle == null)
            {
                return null;
            }

            // The year is found before any text is removed, so a year inside brackets is still
            // detected; the later Replace then finds nothing because the bracket is already gone.
            string year = GetYear(movieTitle);

            char[] removedChars = new char[] { '.', '-', '_', '[', ']', '(', ')', '{', '}', ',', ';', '?', '!' };

            //Supprimme les caractère spéciaux
            movieTitle = movieTitle.ToLowerInvariant();

            // Supp [bleh] {bleh} (bleh)
            movieTitle = new Regex(@"(\[[^\]]*\])").Replace(movieTitle, " ");
            movieTitle = new Regex(@"(\([^\)]*\))").Replace(movieTitle, " ");
            movieTitle = new Regex(@"(\{[^\}]*\})").Replace(movieTitle, " ");
            foreach (var c in removedChars)
                movieTitle = movieTitle.Replace(c, ' ');

            // Supp l'année
            if (year != null)
                movieTitle = movieTitle.Replace(year, " ");

            movieTitle = movieTitle.Trim();
            // Repeats until no double space is left, since one Replace pass turns three spaces
            // into two.
            while (movieTitle.Contains("  "))
                movieTitle = movieTitle.Replace("  ", " ");

            return movieTitle;
        }

        /// <summary>
        /// Returns the last four-digit match from 2000 to 2019 if there is one, otherwise the last
        /// match from 1700 to 1999, otherwise null. Example: "Title 2049 1982" gives "1982",
        /// because 2049 fits neither pattern.
        /// </summary>
        private string GetYear(string movieTitle)
        {
            String year = null;
            Match match = new Regex(@"(20[0-1][0-9])").Match(movieTitle);
            while (match.Success)
            {
                year = match.Result("$1");
                match = match.NextMatch();
            }

            if (year == null)
            {
                match = new Regex(@"(1[7-9][0-9][0-9])").Match(movieTitle);
                while (match.Success)
                {
                    year = match.Result("$1");
                    match = match.NextMatch();
                }
            }

            return year;
        }

        /// <param name="tableauParam">tableauParam[0]=langue;
        ///      tableauParam[1]=hashedFile;
        ///      tableauParam[2]=byteSizeFile;
        ///      tableauParam[3]=imdbId;
        ///      tableauParam[4]=movieTitle;
        ///      tableauParam[5]=seasonNumber;
        ///      tableauParam[6]=episodeNumber;
        ///      tableauParam[7]=tag;</param>
        private List<SubtitlesInfo> SearchCallImdb(String[] tableauParam)
        {
            try
            {
                // The token goes first, and the string array is sent as the single search struct,
                // laid out by the index mapping in the comment above.
                List<object> psXmlRpcParam = new List<object> { _token, tableauParam };
                string result = OpenSubtitlesCall.XmlRpcExecMethod(UrlServer, "SearchSubtitles", psXmlRpcParam);
                // The second value in the flattened reply is compared with "200 OK"; any other
                // status returns null.
                if (ParsingXml.Parser(result)[1] != "200 OK")
                {
                    return null;
                }
                var doc = XDocument.Parse(result);

                var nodes = doc.Root.Element("params")
                    .Element("param")
                    .Element("value")
                    .Element("struct")
                    .Elements("member")
                    .Where(a => a.Element("name").Value == "data")
                    .FirstOrDefault()
                    .Element("value")
                    .Element("array")
                    .Element("data")
                    .Elements("value")
                    .ToArray();

                var subtitlesInfoList = new List<SubtitlesInfo>();
                foreach (XElement element in nodes)
                {
                    var members = element.Element("struct").Elements("member").ToArray();
                    var subtitlesInfo = new SubtitlesInfo();

                    foreach (XElement member in members)
                    {
                        // Only these five members are copied; other fields in the reply are
                        // ignored, and any that are absent stay null.
                        switch (member.Element("name").Value)
                        {
                            case "ISO639":
                                subtitlesInfo.ISO639 = member.Element("value").Element("string").Value;
                                break;
                            case "SubLanguageID":
                                subtitlesInfo.SubLanguageID = member.Element("value").Element("string").Value;
                                break;
                            case "IDSubtitleFile":
                                subtitlesInfo.IDSubtitleFile = member.Element("value").Element("string").Value;
                                break;
                            case "LanguageName":
                                subtitlesInfo.LanguageName = member.Element("value").Element("string").Value;
                                break;
                            case "SubDownloadsCnt":
                                subtitlesInfo.SubDownloadsCnt = member.Element("value").Element("string").Value;
                                break;

                        }
                    }
                    subtitlesInfoList.Add(subtitlesInfo);
                }
                return subtitlesInfoList;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public bool DownloadSub(string subtitleid, string path, string SubLanguageID)
        {
            try
            {
                // The target file name is resolved first, so a language with no mapping aborts
                // before anything is downloaded.
                string filename = GetSubtitleFilename(path, SubLanguageID);
                if (filename == null)
                {
                    return false;
                }

                string dirName = Path.GetDirectoryName(path);
                // DownloadSubtitles sends only the first array entry, the subtitle id.
                var psXmlRpcParam = new List<object> { _token, new string[] { subtitleid, null } };
                string returnedResponse = OpenSubtitlesCall.XmlRpcExecMethod(UrlServer, "DownloadSubtitles", psXmlRpcParam);

                var arrayOfString = ParsingXml.Parser(returnedResponse);

                // The sixth flattened value is read as Base64, decoded, then gunzipped into the
                // contents of the subtitle file.
                var responseDecod = Convert.FromBase64String(arrayOfString[5]);
                var responseDecompressed = Decompresseur.Decompress(responseDecod);

                // The file is written beside the video: path /media/Film.mkv with code fr gives
                // /media/Film.fr.srt. File.WriteAllBytes replaces any existing file.
                string subtitlePath = Path.Combine(dirName, filename);
                File.WriteAllBytes(subtitlePath, responseDecompressed);

                ExternalSubtitles.CleanSubtitle(subtitlePath, false);

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private static string GetSubtitleFilename(string path, string SubLanguageID)
        {
            // The language id is mapped through the configuration; a null or empty result means no
            // file name can be built.
            var lcId = (ZappitiBusiness.Instance.Configuration.GetSubtitleLanguagesComparer(SubLanguageID));

            if (lcId == null || lcId == "")
            {
                return null;
            }

            return string.Format("{0}.{1}.srt", Path.GetFileNameWithoutExtension(path), lcId);
        }

        private static string RegexToken(string param)
        {
            if (param == null)
            {
                return null;
            }

            // Captures the text after the first <string> up to the next '<'. With no match the
            // group value is an empty string, and string.Concat of one string returns it
            // unchanged.
            Match match = new Regex(@"(?:<string>)([^<]*)").Match(param);
            return string.Concat(match.Groups[1].Value);
        }

        public void Dispose()
        {
            LogOut();
        }

        /// <summary>
        /// Looks up subtitles by IMDb id for a movie or an episode. A leading "tt" is stripped, so
        /// "tt0133093" is sent as "0133093", and the languages are joined with commas, so
        /// {"fre","eng"} becomes "fre,eng". Item types other than Movie and Episode search nothing
        /// and return null.
        /// </summary>
        public SubtitlesInfo[] GetAvailableLanguage(string imdbId, string[] languages, Renvetec.Api.Common.ItemType itemType, string tvshowname, string season, string episode)
        {
            if (imdbId == null)
            {
                return null;
            }

            if (imdbId.StartsWith("tt"))
            {
                imdbId = imdbId.Substring(2, imdbId.Length - 2);
            }

            var langue = string.Join(",", languages);
            List<SubtitlesInfo> values = null;

            switch (itemType)
            {
                case ItemType.Movie:
                {
                    string[] moviesParams = new[] { langue, null, null, imdbId };
                    values = SearchCallImdb(moviesParams);
                    break;
                }
                case ItemType.Episode:
                {
                    var tvshowParams = new[] { langue, null, null, imdbId, null, season, episode, null };
                    values = SearchCallImdb(tvshowParams);
                    break;
                }
            }

            // Logs the session out after the single search, whatever its result.
            LogOut();

            if (values == null)
            {
                return null;
            }

            return values.ToArray();
        }
    }
}
