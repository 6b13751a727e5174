/*
 * Registers two small language dictionaries whose FrequentWords lists decide each file's language.
 * It then writes .srt files into a unique temp folder and calls
 * ExternalSubtitles.GetExternalSubtitles by reflection with video paths in that folder. The
 * returned codes are sorted before comparing, so the order in which the files are found does not
 * matter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scripts.Framework;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The subtitles that a media's page lists: the .srt files named after its video, with or
    /// without a language as the subtitles download names them, each in the language whose
    /// frequent words it holds most.
    /// </summary>
    [Collection("Engine")]
    public class SubtitlesRulesTests
    {
        [Fact]
        public void TheSrtFilesOfTheVideoWithOrWithoutALanguageAreListedInTheLanguageOfTheirWords()
        {
            // The cultures are registered as en-IE and fr-BE, yet the results read "en" and "fr",
            // so only the two-letter language is reported.
            Register("en-IE", "the;and;you");
            Register("fr-BE", "le;la;et");
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rules-subtitles-" + Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                // The name says en-US, and the words ("the", "and", "you") are English too.
                File.WriteAllText(Path.Combine(folder, "Film.en-US.srt"), "1\n00:00:01,000 --> 00:00:02,000\nThe sea and you.\n");
                // No language in the name; "le", "et" and "la" score it as French.
                File.WriteAllText(Path.Combine(folder, "Film.srt"), "1\n00:00:01,000 --> 00:00:02,000\nLe port et la mer.\n");
                // "Film 2.srt" belongs only to "Film 2.mp4". Film.mkv gets just en and fr, so a
                // longer name that merely starts with the video's name is not picked up.
                File.WriteAllText(Path.Combine(folder, "Film 2.srt"), "1\n00:00:01,000 --> 00:00:02,000\nThe other one and you.\n");
                var subtitles = RulesTestEnvironment.Internal("Assets.Scripts.Helpers.AnalyseHelpers.ExternalSubtitles");
                Func<string, string[]> languages = video => ((IEnumerable<string>)RulesTestEnvironment.Call(subtitles, "GetExternalSubtitles", Path.Combine(folder, video))).OrderBy(code => code).ToArray();

                Assert.Equal(new[] { "en", "fr" }, languages("Film.mkv"));
                Assert.Equal(new[] { "en" }, languages("Film 2.mp4"));
                Assert.Empty(languages("Other.mkv"));
            }
            finally
            {
                // Recursive delete, because the folder still holds the .srt files.
                Directory.Delete(folder, true);
            }
        }

        private static void Register(string culture, string words)
        {
            // The dictionary XML is built by concatenation, with semicolons between the words.
            // Load parses it before it is registered for the culture.
            var dictionary = new RessourceLanguageDictionnary("<Dictionary CultureName=\"" + culture + "\" EnglishName=\"" + culture + "\"><Value Id=\"FrequentWords\" Words=\"" + words + "\"/></Dictionary>");
            dictionary.Load();
            LanguageDictionary.RegisterDictionary(CultureInfo.GetCultureInfo(culture), dictionary);
        }
    }
}
