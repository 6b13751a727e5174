/*
 * Normalises the technical info read from a media file into display forms, rewriting the
 * TechnicalInfo object in place. Language lists become uppercase two-letter codes, looked up
 * through the cultures known to .NET. Frame rate and codec fields change only when they equal one
 * of a few exact strings. The culture list is read once, when the class is first used, and reused
 * for every lookup.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Renvetec.Api.Common;

namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    internal static class FfmpegToMedaInfo
    {
        private static readonly CultureInfo[] AllCultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures | CultureTypes.SpecificCultures);

        /// <summary>
        /// Does nothing for null. Otherwise each field is replaced by its converted value, and a
        /// null language field stays null.
        /// </summary>
        public static void Converter(TechnicalInfo info)
        {
            if (info == null)
            {
                return;
            }

            info.AudioLanguages = ConvertLanguage(info.AudioLanguages);
            info.VideoFramerate = ConvertVideoFramerate(info.VideoFramerate);
            info.VideoCodec     = ConvertVideoCodec(info.VideoCodec);
            info.AudioCodec     = ConvertAudioCodec(info.AudioCodec);
            info.Subtitles      = ConvertLanguage(info.Subtitles);
        }

        /// <summary>
        /// Uppercases the input, splits it on commas and spaces, and joins the kept codes with ",
        /// ". For example, "eng,spa xx" gives "EN, ES, XX", and "fr-FR" matches a culture name and
        /// gives "FR". Elements that match no culture are dropped silently, and an input with no
        /// usable element gives an empty string.
        /// </summary>
        private static string ConvertLanguage(string language)
        {
            if (language == null)
            {
                return null;
            }

            language = language.ToUpperInvariant();
            var languages = new List<string>();
            foreach (var element in language.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Found a 2 letter language code, nothing to convert here
                //
                if (element.Length == 2)
                {
                    languages.Add(element);
                    continue;
                }
                switch (element)
                {
                    // Corrupted 3 letter codes found in FFprobe
                    //
                    case "FRE": 
                        {
                            languages.Add("FR");
                            continue;
                        }
                    case "ENG": 
                        {
                            languages.Add("EN");
                            continue;
                        }
                    case "N/A": 
                        {
                            languages.Add("N/A");
                            continue;
                        }
                }

                // Look for the language in all cultures, based on the ISO 639-2 (3 letter) code
                var cultureFound = AllCultures.FirstOrDefault(ci => String.Equals(ci.ThreeLetterISOLanguageName, element, StringComparison.OrdinalIgnoreCase) || String.Equals(ci.ToString(), element, StringComparison.OrdinalIgnoreCase));
                // The first culture whose three-letter name or full name matches, ignoring case,
                // supplies the two-letter code.
                if (cultureFound != null)
                {
                    // Convert to ISO 639-1 (2 letter) code
                    languages.Add(cultureFound.TwoLetterISOLanguageName.ToUpperInvariant());
                }
            }
            return String.Join(", ", languages.ToArray());
        }

        /// <summary>
        /// Only exact strings match: "25" becomes "25.000", "23.98" becomes "23.976" and "24"
        /// becomes "24.000". Anything else, such as "29.97" or null, passes through unchanged.
        /// </summary>
        private static string ConvertVideoFramerate(string videoFramerate)
        {
            switch (videoFramerate)
            {
                case "25":
                    {
                        videoFramerate = "25.000";
                        break;
                    }

                case "23.98":
                    {
                        videoFramerate = "23.976";
                        break;
                    }

                case "24":
                    {
                        videoFramerate = "24.000";
                        break;
                    }
            }
            return videoFramerate;
        }

        /// <summary>
        /// The match is case-sensitive: only lowercase "h264" is renamed to "AVC".
        /// </summary>
        private static string ConvertVideoCodec(string codecVideo)
        {
            if (codecVideo == "h264")
            {
                codecVideo = "AVC";
            }
            return codecVideo;
        }

        /// <summary>
        /// The lowercase names mp3, aac and ac3 get display names, and uppercase "DTS" becomes
        /// "DTS-HD MA". Other values, including other casings, are returned as given.
        /// </summary>
        private static string ConvertAudioCodec(string codecAudio)
        {
            switch (codecAudio)
            {
                case "mp3":
                    {
                        codecAudio = "MP3";
                        break;
                    }

                case "aac":
                    {
                        codecAudio = "AAC";
                        break;
                    }

                case "ac3":
                    {
                        codecAudio = "Dolby Digital";
                        break;
                    }

                case "DTS":
                    {
                        codecAudio = "DTS-HD MA";
                        break;
                    }
            }
            return codecAudio;
        }
    }
}
