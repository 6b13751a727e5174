/*
 * Produces a TechnicalInfo summary for a media file, an .iso image or a disc folder. GetInfo first
 * turns a directory into one representative file (an IFO, else the largest VOB, else the largest
 * M2TS) and remembers the disc container it implies. An .iso path never opens a media reader:
 * GetFakeDiskInfos picks a preset profile from the image size and name keywords and marks it
 * ByMount. Any other existing file goes through the supplied media-info helper, and
 * ConvertFileInfoToTechnicalInfo maps its streams and marks the result ByAnalyse. The public
 * resolution and aspect-ratio helpers turn pixel sizes into labels.
 */
using System.IO;

namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using AnalyseHelpers.MediaInfoHelpers;
    using Framework;
    using Renvetec.Api.Common;

    public static class AnalyseHelper
    {
        public static TechnicalInfo GetInfo(this string filename, long size, CultureInfo culture, AbstractMediaInfoHelper mediaInfoHelper)
        {
            // Preset profiles use this as their audio and subtitle languages; a French culture
            // gives "fr, en", while English gives just "en".
            var language = culture.TwoLetterISOLanguageName.ToLowerInvariant();
            if (language != "en")
                language += ", en";

            string container = null;
            // When no IFO, VOB or M2TS file is found, filename becomes null, Path.GetExtension
            // then returns null, and GetInfo returns null.
            if (Directory.Exists(filename))
                filename = GetBestFileInStructure(filename, out container);

            string extensionLower = Path.GetExtension(filename);

            if (extensionLower == null)
                return null;
            
            // ToUpper makes ".iso" and ".Iso" take the preset path as well.
            switch (extensionLower.ToUpper())
            {
                case ".ISO":
                    return GetFakeDiskInfos(filename, size, language);
                default:
                    var technicalInfo = GetMediaInfo(filename, mediaInfoHelper);
                    // The disc container ("DVD", "Blu-ray", "Blu-ray 3D") replaces the
                    // extension-based one, such as "VOB", that the conversion set.
                    if (technicalInfo != null && container != null)
                        technicalInfo.Container = container;
                    return 
                        technicalInfo;
            }
        }

        /// <summary>
        /// Builds the result in a fixed order: container from the extension (e.g. "movie.mkv" gives
        /// "MKV"), first audio stream, all audio languages, first video stream, then subtitles. A
        /// null fileInfo returns early with only the container filled and without the ByAnalyse
        /// stamp.
        /// </summary>
        private static TechnicalInfo ConvertFileInfoToTechnicalInfo(FileInfo fileInfo, string filepath)
        {
            TechnicalInfo technicalInfo = new TechnicalInfo();
            string extension = Path.GetExtension(filepath);
            if (!string.IsNullOrEmpty(extension))
                technicalInfo.Container = extension.Substring(1).ToUpper();

            if (fileInfo == null)
                return technicalInfo;

            var audioStream = fileInfo.StreamDetails.Audios.FirstOrDefault();
            if (audioStream != null)
            {
                technicalInfo.AudioChannels = audioStream.Channels;
                technicalInfo.AudioCodec = audioStream.Format;
                if (!string.IsNullOrEmpty(audioStream.FormatProfile))
                    technicalInfo.AudioFormatProfile = audioStream.FormatProfile;
            }

            // Languages of every audio stream are joined in stream order and uppercased; "en" and
            // "fr" give "EN, FR". "N/A" appears when the joined text is empty, which includes the
            // case of no audio streams.
            string[] audioLanguages =
                fileInfo.StreamDetails.Audios.Select(l => l.Language)
                    .ToArray();
            technicalInfo.AudioLanguages = string.Join(", ", audioLanguages).ToUpper();
            if (string.IsNullOrEmpty(technicalInfo.AudioLanguages))
                technicalInfo.AudioLanguages = "N/A";

            var video = fileInfo.StreamDetails.Videos.FirstOrDefault();
            if (video != null)
            {
                technicalInfo.Width = video.Width;
                technicalInfo.Height = video.Height;
                technicalInfo.ScanType = video.ScanType;
                technicalInfo.VideoCodec = video.Codec;
                technicalInfo.VideoFramerate = video.FrameRate;

                // Runtime is left unchanged when the duration text yields no value.
                var runtime = ParseRuntime.ParseRun(video.Duration);
                if (runtime.HasValue)
                    technicalInfo.Runtime = runtime.Value;

                // A failed parse leaves 0, so GetDefinition and GetCinemaAspectRatio then return
                // null for that dimension pair.
                int width;
                int.TryParse(video.Width, out width);
                int height;
                int.TryParse(video.Height, out height);
                int colorDepth;
                int.TryParse(video.ColorDepth, out colorDepth);
                technicalInfo.VideoDefinition = GetDefinition(width, height, video.ScanType);
                // HDR is inferred only from a "4k" or "uhd" definition plus a bit depth of at least
                // 10. A color depth that fails to parse stays 0 and never sets it.
                if ((technicalInfo.VideoDefinition == "4k" || technicalInfo.VideoDefinition == "uhd") && colorDepth >= 10)
                    technicalInfo.HDR = "HDR";

                technicalInfo.VideoAspectRatio = GetCinemaAspectRatio(width, height);
                technicalInfo.VideoColorDepth = colorDepth;
            }

            var subtitle = new List<string>();
            if (fileInfo.StreamDetails != null && fileInfo.StreamDetails.Subtitles != null)
                subtitle.AddRange(fileInfo.StreamDetails.Subtitles.Select(k => k.Language));

            // Empty languages are dropped, duplicates removed and the rest sorted; "fr", "en",
            // "fr" becomes "EN, FR".
            technicalInfo.Subtitles = 
                string.Join(", ", subtitle.Where(k => !string.IsNullOrEmpty(k)).Distinct().OrderBy(k=>k).ToArray()).ToUpper();

            // Runs on the fully filled object, before the analysis type is stamped.
            FfmpegToMedaInfo.Converter(technicalInfo);
            technicalInfo.TechnicalInfoType = TechnicalInfoTypeEnum.ByAnalyse;
            return technicalInfo;
        }

	    private static TechnicalInfo GetMediaInfo(string path, AbstractMediaInfoHelper mediaInfoHelper)
        {
            // A missing file yields null without calling the media-info helper.
            if (!File.Exists(path))
                return null;

            return ConvertFileInfoToTechnicalInfo(mediaInfoHelper.GetFileInfoFromMediaInfo(path), path);
        }

        /// <summary>
        /// The ?? chain stops at the first method that returns a path. Each method resets container
        /// to null before searching, so the out value comes from the one that succeeded, and is
        /// null when all three fail.
        /// </summary>
        private static string GetBestFileInStructure(string path, out string container)
        {
            var files = DirectoryHelper.GetFiles(path, "*.*", SearchOption.AllDirectories).ToList();

            return GetFromIFO(files, out container) ??
                   GetFromVOB(files, out container) ??
                   GetFromM2TS(path, files, out container);
        }

        /// <summary>
        /// Picks the largest .vob; on a size tie the first in listing order wins. With no matches
        /// the predicate never runs, so Max is never evaluated on an empty array and null is
        /// returned.
        /// </summary>
        private static string GetFromVOB(List<string> files, out string container)
        {
            container = null;
            files = files.Where(k => k.EndsWith(".vob", StringComparison.OrdinalIgnoreCase)).ToList();
            var fileInfos = files.Select(file => new System.IO.FileInfo(file)).ToArray();
            var max = fileInfos.FirstOrDefault(k => k.Length == fileInfos.Max(m => m.Length));
            if (max == null)
                return null;
            container = "DVD";
            return max.FullName;
        }

        private static string GetFromM2TS(string filenameAndPath, List<string> files, out string container)
        {
            container = null;
            files = files.Where(k => k.EndsWith(".m2ts", StringComparison.OrdinalIgnoreCase)).ToList();
            var fileInfos = files.Select(file => new System.IO.FileInfo(file)).ToArray();
            var max = fileInfos.FirstOrDefault(k => k.Length == fileInfos.Max(m => m.Length));
            if (max == null)
                return null;
            // The "3D" test is case-sensitive and covers the whole folder path passed in, not only
            // the file name.
            container = filenameAndPath.Contains("3D") ? "Blu-ray 3D" : "Blu-ray";
            return max.FullName;
        }

        /// <summary>
        /// Starts from the largest .ifo and swaps it for the matching first title file when one
        /// exists. For example, "VTS_01_0.IFO" is cut at its last underscore to "VTS_01", giving
        /// "VTS_01_1.vob". If that file is absent, the IFO path itself is returned.
        /// </summary>
        private static string GetFromIFO(List<string> files, out string container)
        {
            container = null;
            files = files.Where(k => k.EndsWith(".ifo", StringComparison.OrdinalIgnoreCase)).ToList();
            var fileInfos = files.Select(file => new System.IO.FileInfo(file)).ToArray();
            var max = fileInfos.FirstOrDefault(k => k.Length == fileInfos.Max(m => m.Length));
            if (max == null)
                return null;
            var file = max.FullName;
            string title = PathHelper.GetFileNameWithoutExtension(file);
            int lastIndexOf = title.LastIndexOf("_", StringComparison.Ordinal);
            // The directory part is cut off by the file-name call, so it is joined back before
            // the existence check below resolves "_1.vob" in the disc folder.
            title = title.Substring(0, lastIndexOf);
            title = Path.Combine(Path.GetDirectoryName(file), title + "_1.vob");
            if (System.IO.File.Exists(title))
                file = title;
            container = "DVD";
            return file;
        }

        /// <summary>
        /// Preset profiles used for images that are never analysed. Only the languages vary, and
        /// the definition too in GetUHDMovieInfos. Runtime is always 0.
        /// </summary>
        private static TechnicalInfo GetDvdInfos(string language)
        {
            var technicalInfo = new TechnicalInfo
            {
                VideoAspectRatio = "2.35:1",
                VideoCodec = "MPEG-2",
                VideoFramerate = "50.00",
                AudioCodec = "Dolby Digital",
                AudioChannels = "5.1",
                AudioLanguages = language,
                Subtitles = language,
                Runtime = 0,
                VideoDefinition = "sd",
                Container = "DVD"
            };
            return technicalInfo;
        }

        private static TechnicalInfo GetBluRayInfos(string language)
        {
            var technicalInfo = new TechnicalInfo
            {
                VideoAspectRatio = "2.35:1",
                VideoCodec = "AVC",
                VideoFramerate = "23.976",
                AudioCodec = "DTS-HD MA",
                AudioChannels = "5.1",
                AudioLanguages = language,
                Subtitles = language,
                Runtime = 0,
                VideoDefinition = "1080p",

                Container = "Blu-ray"
            };
            return technicalInfo;
        }

        /// <summary>
        /// Only this preset sets HDR, and its definition is uppercase "4K", unlike the lowercase
        /// labels GetDefinition returns.
        /// </summary>
        private static TechnicalInfo GetBluRay4kHDRInfos(string language)
        {
            var technicalInfo = new TechnicalInfo
            {
                VideoAspectRatio = "2.35:1",
                VideoCodec = "HEVC",
                VideoFramerate = "23.976",
                AudioCodec = "Dolby Atmos",
                AudioChannels = "Object based / 8",
                AudioLanguages = language,
                Subtitles = language,
                Runtime = 0,
                VideoDefinition = "4K",
                HDR = "HDR",
                Container = "Blu-ray"
            };
            return technicalInfo;
        }

        private static TechnicalInfo GetBluRay3DInfos(string language)
        {
            var technicalInfo = new TechnicalInfo
            {
                VideoAspectRatio = "2.35:1",
                VideoCodec = "AVC",
                VideoFramerate = "23.976",
                AudioCodec = "DTS-HD MA",
                AudioChannels = "5.1",
                AudioLanguages = language,
                Subtitles = language,
                Runtime = 0,
                VideoDefinition = "1080p",
                Container = "Blu-ray 3D"
            };
            return technicalInfo;
        }

        /// <summary>
        /// Used for name-keyword matches; it keeps AVC and DTS-HD MA and sets no HDR, unlike
        /// GetBluRay4kHDRInfos.
        /// </summary>
        private static TechnicalInfo GetUHDMovieInfos(string twoLetterIsoLanguages, string videoDefinition)
        {
            var technicalInfo = new TechnicalInfo
            {
                VideoAspectRatio = "2.35:1",
                VideoCodec = "AVC",
                VideoFramerate = "23.976",
                AudioCodec = "DTS-HD MA",
                AudioChannels = "5.1",
                AudioLanguages = twoLetterIsoLanguages,
                Subtitles = twoLetterIsoLanguages,
                Runtime = 0,
                VideoDefinition = videoDefinition,
                Container = "Blu-ray"
            };
            return technicalInfo;
        }

        /// <summary>
        /// Chooses a preset by size first, then by name. An ISO under 10 GiB becomes a DVD. A
        /// larger one is tested for keywords in this order: UHD, then 4K/2160/3840/4096, then 3D.
        /// Without a keyword, anything over 55 GiB becomes the 4K HDR Blu-ray and the rest a plain
        /// Blu-ray. Any non-ISO extension falls to the DVD preset.
        /// </summary>
        private static TechnicalInfo GetFakeDiskInfos(string filename, long sizeFile, string twoLetterIsoLanguages)
        {
            string extension = Path.GetExtension(filename);
            if (extension != null)
                extension = extension.ToUpperInvariant();

            double filesizeInGB = 0;
            if (extension == ".ISO")
            {
                if (sizeFile != 0)
                {
                    // Bytes are divided by 1024 three times, so the result is in GiB. For example,
                    // 50,000,000,000 bytes is about 46.57 GiB, which takes the Blu-ray path
                    // without reaching the 55 GiB preset.
                    filesizeInGB = sizeFile / 1024d / 1024d / 1024d;
                }
                else if (File.Exists(filename))
                {
                    var fileInfo = new System.IO.FileInfo(filename);

                    filesizeInGB = fileInfo.Length / 1024d / 1024d / 1024d;
                }

                if (filesizeInGB < 10)
                {
                    extension = ".VOB";
                }
                else
                {
                    extension = ".M2TS";
                }
            }

            TechnicalInfo technicalInfo = null;
            switch (extension)
            {
                case ".M2TS":
                    var fileNameAndParentFolderToUpper = GetFileNameAndParentFolderToUpper(filename);
                    // UHD is tested first, so a name holding both "UHD" and "4K" gets the "UHD"
                    // definition.
                    if (fileNameAndParentFolderToUpper.Contains("UHD") || fileNameAndParentFolderToUpper.Contains("ULTRAHD") || fileNameAndParentFolderToUpper.Contains("ULTRA-HD"))
                    {
                        technicalInfo = GetUHDMovieInfos(twoLetterIsoLanguages, "UHD");
                    }
                    else if (fileNameAndParentFolderToUpper.Contains("4K") || fileNameAndParentFolderToUpper.Contains("2160") || fileNameAndParentFolderToUpper.Contains("3840") || fileNameAndParentFolderToUpper.Contains("4096"))
                    {
                        technicalInfo = GetUHDMovieInfos(twoLetterIsoLanguages, "4K");
                    }
                    else if (fileNameAndParentFolderToUpper.Contains("3D"))
                    {
                        technicalInfo = GetBluRay3DInfos(twoLetterIsoLanguages);
                    }

                    // A keyword match skips the size-based choice below.
                    if (technicalInfo != null)
                        break;

                    if (filesizeInGB > 55)
                    {
                        technicalInfo = GetBluRay4kHDRInfos(twoLetterIsoLanguages);
                        break;
                    }
                    technicalInfo = GetBluRayInfos(twoLetterIsoLanguages);
                    break;
                case ".VOB":
                default:
                    technicalInfo = GetDvdInfos(twoLetterIsoLanguages);
                    break;
            }
            // Every preset result is marked as coming from a mounted image, not from stream
            // analysis.
            technicalInfo.TechnicalInfoType = TechnicalInfoTypeEnum.ByMount;
            return technicalInfo;
        }

        /// <summary>
        /// Only the nearest folder name and the file name without extension are searched, joined by
        /// the platform separator and uppercased. Keywords in higher folders are ignored.
        /// </summary>
        private static string GetFileNameAndParentFolderToUpper(string filename)
        {
            var directoryName = Path.GetFileName(Path.GetDirectoryName(filename));
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filename);
            var result = "";
            if (directoryName == null)
            {
                if (fileNameWithoutExtension != null)
                    result = fileNameWithoutExtension.ToUpper();
            }
            else
                result = Path.Combine(directoryName, fileNameWithoutExtension).ToUpper();
            return result;
        }

        public static string GetCinemaAspectRatio(int width, int height)
        {
            if (width <= 0 || height <= 0)
                return null;
            // string.Format uses the current culture, so a comma decimal separator is turned back
            // into a dot. 1920x1080 gives "1.78:1", and 3840x1600 gives "2.40:1".
            return string.Format("{0:0.00}:1", width / (float)height).Replace(",", ".");
        }

        /// <summary>
        /// The thresholds are checked from the smallest up, and a height of exactly 720 or
        /// 1080/1088 overrides a larger width. So 1280x536 gives "720p", 1920x800 gives "1080p",
        /// and 3840x1080 gives "1080p". Only the exact scan type "Interlaced" yields the "i"
        /// suffix.
        /// </summary>
        public static string GetDefinition(int width, int height, string scanType)
        {
            if (width <= 0 || height <= 0)
                return null;
            if (width < 1280)
                return "sd";
            if (width < 1920 || height == 720)
                return "720p";
            if (width < 3840 || height == 1080 || height == 1088)
                return "1080" + (scanType == "Interlaced" ? "i" : "p");
            // Widths from 3840 up to 4095 map to "uhd", 4096 to 7679 to "4k". So a 3840x2160 file
            // is "uhd", which the HDR check in ConvertFileInfoToTechnicalInfo accepts alongside
            // "4k".
            if (width < 4096)
                return "uhd";
            if (width < 7680)
                return "4k";
            return "8k";
        }
	}
}
