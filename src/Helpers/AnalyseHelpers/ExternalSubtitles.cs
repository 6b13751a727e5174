/*
 * Guesses the language of subtitle files that sit next to a video, and strips unwanted markup from
 * .srt and .sub files. Each format scanner pulls words out of its file in its own way and hands
 * them to GetLanguage. GetLanguage scores the words against per-language frequent-word lists,
 * which are loaded once from LanguageDictionary. GetExternalSubtitles collects the distinct
 * two-letter codes across all formats, and a scanner that throws only costs that one file.
 * CleanSubtitle strips tags and empties one fixed cue. When anything changed, it moves the
 * original aside under a numbered backup name and then writes the result in the detected encoding.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.Xml.XPath;
using Assets.Scripts.Framework;
using UnityEngine;
using Renvetec.Api.Common.SimpleHelpers;

namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    internal static class ExternalSubtitles
    {

        #region Properties

        /// <summary>
        /// These are the split characters that turn subtitle text into words. The getter builds a
        /// new array on each access, so every caller gets its own copy.
        /// </summary>
        private static char[] Delimiters
        {
            get { return new[] { ' ', ',', ';', ':', '.', '?', '!', '/', '\\', '¿', '-', '+', '*', '(', ')', '[', ']', '|', '`', '#', '&', '\'', '{', '}' }; }
        }

        private static Dictionary<CultureInfo, string[]> _frequentWords;

        /// <summary>
        /// Built on first access and then kept for the life of the process. Each entry holds a
        /// language's FrequentWords/Words translation, lowercased and split on semicolons, with
        /// empty items dropped. Dictionary.Add throws if GetLanguages yields the same culture
        /// twice.
        /// </summary>
        private static Dictionary<CultureInfo, string[]> FrequentWords
        {
            get
            {
                if (_frequentWords == null)
                {
                    // Intialisation
                    _frequentWords = new Dictionary<CultureInfo, string[]>();
                    foreach (var language in LanguageDictionary.GetLanguages())
                    {
                        var languageDictionary = LanguageDictionary.GetDictionary(language);
                        var dicoWords = languageDictionary.Translate("FrequentWords", "Words");
                        var keywords = dicoWords.ToLower().Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                        _frequentWords.Add(language, keywords);
                    }
                }
                return _frequentWords;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Looks for .srt (also with a language, "Film.en-US.srt"), .ttxt, .ssa, .ass and .sub files
        /// named after the video, in that order, and returns each distinct two-letter code found. A file that fails to parse is logged
        /// and skipped, so the others are still scanned.
        /// </summary>
        public static IEnumerable<string> GetExternalSubtitles(string mediaName)
        {
            var subtitles = new List<string>();

            var mediaNameWithoutExtension = PathHelper.GetFileNameWithoutExtension(mediaName);
            var mediaDirectory = Path.GetDirectoryName(mediaName);
            // A path with no directory part, such as a null input or a root, yields an empty
            // result before any file is touched.
            if (mediaDirectory == null)
            {
                return subtitles;
            }

            // == *.srt ==, and *.<language>.srt as the subtitles download names its files
            var srtPaths = Directory.Exists(mediaDirectory) ? Directory.GetFiles(mediaDirectory, mediaNameWithoutExtension + ".*srt") : new string[0];
            // The ".*srt" pattern matches "Film.srt" as well as tagged names such as
            // "Film.en-US.srt". A missing directory gives no .srt candidates, but the exact-name
            // checks below still run.
            foreach (var defaultSubPath in srtPaths)
            {
                try
                {
                    var lang = ScanSRT(defaultSubPath);
                    // Distinctness comes from a linear search. A code found in several files, say
                    // "en" in both Film.srt and Film.ass, appears once, in the order it was first
                    // found.
                    if (!String.IsNullOrEmpty(lang) && !subtitles.Any(k => k == lang))
                    {
                        subtitles.Add(lang);
                    }
                }
                catch (Exception)
                {
                    // Only the format name is logged, not the exception, and the scan continues
                    // with the next file.
                    Debug.LogError("Unable to parse .SRT");
                }
            }

            // = *.ttxt ==
            var ttxtPath = Path.Combine(mediaDirectory, mediaNameWithoutExtension + ".ttxt");
            // Unlike .srt, the remaining formats are looked up only under the exact video name,
            // with no language infix.
            if (File.Exists(ttxtPath))
            {
                try
                {
                    var lang = ScanTTXT(ttxtPath);
                    if (!String.IsNullOrEmpty(lang) && !subtitles.Any(k => k == lang))
                    {
                        subtitles.Add(lang);
                    }
                }
                catch (Exception)
                {
                    Debug.LogError("Unable to parse .TTXT");
                }
            }

            // == *.ssa ==
            var ssaPath = Path.Combine(mediaDirectory, mediaNameWithoutExtension + ".ssa");
            if (File.Exists(ssaPath))
            {
                try
                {
                    var lang = ScanAssSsa(ssaPath);
                    if (!String.IsNullOrEmpty(lang) && !subtitles.Any(k => k == lang))
                    {
                        subtitles.Add(lang);
                    }
                }
                catch (Exception)
                {
                    Debug.LogError("Unable to parse .SSA");
                }
            }

            // == *.ass ==
            var assPath = Path.Combine(mediaDirectory, mediaNameWithoutExtension + ".ass");
            if (File.Exists(assPath))
            {
                try
                {
                    var lang = ScanAssSsa(assPath);
                    if (!String.IsNullOrEmpty(lang) && !subtitles.Any(k => k == lang))
                    {
                        subtitles.Add(lang);
                    }
                }
                catch (Exception)
                {
                    Debug.LogError("Unable to parse .ASS");
                }
            }

            // == *.sub ==
            var subPath = Path.Combine(mediaDirectory, mediaNameWithoutExtension + ".sub");
            if (File.Exists(subPath))
            {
                try
                {
                    var lang = ScanSub(subPath);
                    if (!String.IsNullOrEmpty(lang) && !subtitles.Any(k => k == lang))
                    {
                        subtitles.Add(lang);
                    }
                }
                catch (Exception)
                {
                    Debug.LogError("Unable to parse .SUB");
                }
            }

            // The result is empty when no file gives a guess.
            return subtitles.ToArray();
        }

        /// <summary>
        /// Handles two line shapes. Lines starting with a letter are taken whole, and lines
        /// starting with '{' keep only the text after the last '{'. Lines starting with anything
        /// else, such as digits, are skipped. Words are not lowercased here.
        /// </summary>
        private static string ScanSub(string subtitlePath)
        {
            var content = File.ReadAllLines(subtitlePath);
            var words = new List<string>();
            foreach (var line in content)
            {
                if (!String.IsNullOrEmpty(line.Trim()))
                {
                    if (Char.IsLetter(line[0])) // "Text"
                    {
                        words.AddRange(line.Split(Delimiters, StringSplitOptions.RemoveEmptyEntries));
                    }
                    else if (line[0] == '{') // format "{180}{276}You don't want to leave it in the car./NAnyone who says they don't care is lying/NSo we bog it up a little."
                    {
                        var lastCurlyBracket = line.LastIndexOf('{');
                        // In the example line the last '{' is the one before 276, so the text is
                        // "276}You don't want...". Because '}' is a delimiter, "276" becomes a
                        // lone token that matches no frequent word, and "car./NAnyone" splits into
                        // "car" and "NAnyone".
                        var text = line.Substring(lastCurlyBracket + 1);
                        words.AddRange(text.Split(Delimiters, StringSplitOptions.RemoveEmptyEntries));
                    }
                }
            }
            return GetLanguage(words);
        }

        /// <summary>
        /// Only lines starting with "Dialogue:" (in any case) contribute, and each contributes only
        /// the piece after its last comma. The text field comes last, so dialogue that itself
        /// contains commas contributes only its final clause.
        /// </summary>
        private static string ScanAssSsa(string subtitlePath)
        {
            var lines = File.ReadAllLines(subtitlePath);
            var words = new List<string>();
            foreach (var line in lines)
            {
                if (line.StartsWith("Dialogue:", StringComparison.InvariantCultureIgnoreCase))
                {
                    var text = line.Split(',').LastOrDefault();
                    if (text != null)
                    {
                        words.AddRange(text.Split(Delimiters, StringSplitOptions.RemoveEmptyEntries));
                    }
                }
            }
            return GetLanguage(words);
        }

        private static string ScanTTXT(string subtitlePath)
        {
            // The whole document is lowercased before parsing, element and attribute names
            // included, so "//@text" finds text attributes whatever their original case. Malformed
            // XML throws, and the caller logs that.
            var doc = XElement.Parse(File.ReadAllText(subtitlePath).ToLower());
            // XPathEvaluate returns object; for an attribute path it is a sequence of XAttribute,
            // which is why there are two casts.
            var attributes = ((IEnumerable<object>)doc.XPathEvaluate("//@text")).Cast<XAttribute>();
            var words = new List<string>();
            foreach (var attribute in attributes)
            {
                words.AddRange(attribute.Value.Split(Delimiters, StringSplitOptions.RemoveEmptyEntries));
            }
            return GetLanguage(words);
        }

        private static string ScanSRT(string subtitlePath)
        {
            var fileContent = File.ReadAllText(subtitlePath);

            // Tokenises the entire file, including cue numbers and timestamps. Since ':' and ','
            // are delimiters, "00:01:02,500" becomes numeric fragments that match no frequent
            // word. Lowercasing lets the words meet the lowercased lists under GetLanguage's exact
            // comparison.
            return GetLanguage(fileContent.ToLower().Split(Delimiters, StringSplitOptions.RemoveEmptyEntries));
        }

        private static string GetLanguage(IEnumerable<string> words)
        {
            var base2 = 0;
            CultureInfo found = null;
            foreach (var language in FrequentWords.Keys.ToArray())
            {
                // The score is the total count of the language's frequent words. If a list were
                // {"le","la"} and words held "le" twice and "la" once, the sum would be 3. The
                // words sequence is recounted for each keyword.
                var sum = FrequentWords[language].Sum(word => words.Count(k => k == word));

                // Only a strictly higher score wins, so a tie keeps the language met first. When
                // every score is 0, no language is chosen and the method returns null.
                if (sum > base2)
                {
                    found = language;
                    base2 = sum;
                }
            }
            return found != null ? found.TwoLetterISOLanguageName : null;
        }

        /// <summary>
        /// Sibling subtitle names come from swapping the video's extension: "Film.mkv" gives
        /// "Film.srt" and "Film.sub", and each is cleaned with a backup. Names with a language
        /// infix are not covered.
        /// </summary>
        public static void CleanVideoSubtitle(string videoContextualPath)
        {
            if (string.IsNullOrEmpty(videoContextualPath))
            {
                return;
            }
            // SRT subtitle
            CleanSubtitle(Path.ChangeExtension(videoContextualPath, ".srt"), true);
            // SUB subtitle
            CleanSubtitle(Path.ChangeExtension(videoContextualPath, ".sub"), true);
        }

        /// <summary>
        /// Any exception from reading, matching, moving or writing is logged and swallowed, so the
        /// caller cannot tell whether the file changed.
        /// </summary>
        public static void CleanSubtitle(string filepath, bool makeBackup)
        {
            try
            {
                if (!File.Exists(filepath))
                {
                    return;
                }
                // first, detect correct encode to perform formal operation
                Encoding encoding = FileEncoding.DetectFileEncoding(filepath, Encoding.UTF8);
                string strTotalBuffer = File.ReadAllText(filepath, encoding);

                // Non-greedy matching removes each <...> or non-numeric {...} tag on its own, not the span
                // from the first opener to the last closer.
                string strBuffer = Regex.Replace(strTotalBuffer, @"(\<.*?\>)|(\{(?!\d*\}).*?\})", "", RegexOptions.Multiline);
                // The first pattern keeps digit-only braces, so "{180}{276}{y:i}Hi" becomes
                // "{180}{276}Hi". This second pattern finds the cue timed exactly 00:00:06,000 -->
                // 00:00:12,074 and lazily consumes everything up to the first "2" followed by a
                // line break. That cue's text is emptied, while the next cue's number survives.
                string strRegexSearch = @"00:00:06,000 --> 00:00:12,074[\r\n]+(.*?[\r\n]*)*?(2[ ]*?[\r\n]+)";
                string strRegexReplace = "00:00:06,000 --> 00:00:12,074\r\n\r\n2\r\n";
                string strResult = Regex.Replace(strBuffer, strRegexSearch, strRegexReplace, RegexOptions.Multiline);

                // Comparing against the original text means an unchanged file is neither backed up
                // nor rewritten.
                if (strTotalBuffer != strResult)
                {
                    if (makeBackup)
                    {
                        // The original is moved, not copied, so between Move and WriteAllText no
                        // file exists at filepath. If the write fails, only the backup remains.
                        string filename = GetNextFileName(filepath + ".backup");
                        File.Move(filepath, filename);
                    }

                    // The encoding detected above, with UTF-8 as the fallback passed to
                    // DetectFileEncoding, is reused for writing.
                    File.WriteAllText(filepath, strResult, encoding);
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Finds an unused name by inserting a counter before the extension. If "Film.srt.backup"
        /// is taken, the extension is ".backup", so the next tries are "Film.srt (1).backup" and
        /// then "Film.srt (2).backup", each replacing the previous counter.
        /// </summary>
        private static string GetNextFileName(string fileName)
        {
            string extension = Path.GetExtension(fileName) ?? "";
            int num = 0;

            while (File.Exists(fileName))
            {
                if (num == 0)
                {
                    fileName = fileName.Replace(extension, " (" + ++num + ")" + extension);
                }
                else
                {
                    fileName = fileName.Replace(" (" + num + ")" + extension, " (" + ++num + ")" + extension);
                }
            }
            return fileName;
        }

        #endregion

    }
}
