/*
 * Turns media technical metadata and file-browser types into theme resource paths and sprites.
 * Text fields from TechnicalInfo are normalised by SplitAndCleanup, then looked up in
 * MediaDictionary tables whose entries decide the match through Match; the matching entry's
 * SpriteName is appended to a per-category folder path. GetImagePathFromType is the entry point
 * for logo paths and dispatches by LogoType to one private helper per category, and the audio
 * codec helper first merges codec and profile through GetBestAudioCodecMatch. The remaining
 * methods map container or resolution to header paths, seen state to synopsis paths, and explorer
 * extensions or button types to ExplorerTheme sprites. Most of them return null when the input is
 * missing or unmatched.
 */
using System;
using System.Linq;
using Assets.Scripts.Components.EditMedia;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Components.RenvetecExplorer;
using UnityEngine;
using Renvetec.Api.Common;
using Assets.Scripts.Components.LoadMedia;

namespace Assets.Scripts.Business
{
    public class Converter
    {
        #region methods

        /// <summary>
        /// Normalises a metadata string for table lookups by lowercasing it, stripping spaces,
        /// hyphens and underscores, then keeping only the text before the first '/'. Example:
        /// "DTS-HD MA / Core" becomes "dtshdma/core" and then "dtshdma". Null stays null, and an
        /// empty string comes back empty; some callers test for that and others pass it on to the
        /// lookup.
        /// </summary>
        public static string SplitAndCleanup(string name)
        {
            if (name == null)
            {
                return null;
            }

            // ToLowerInvariant keeps the result independent of the device culture, so table
            // matching behaves the same on every device.
            name = name.ToLowerInvariant();
            name = name.Replace(" ", string.Empty);
            name = name.Replace("-", string.Empty);
            name = name.Replace("_", string.Empty);
            // The split runs after the removals, so any '/'-separated trailing value is dropped; a
            // string without '/' comes back whole.
            name = name.Split('/').First();

            return name;
        }

        /// <summary>
        /// Each helper returns a path under component/Themes/Logos, or null when the field is empty
        /// or no table entry accepts it.
        /// </summary>
        public static string GetImagePathFromType(TechnicalInfo technicalInfo, LogoType logoType)
        {
            string imagePath;

            switch (logoType)
            {
                case LogoType.VideoFramerate:
                    imagePath = GetImagePathForVideoFramerate(technicalInfo);
                    break;
                case LogoType.AudioCodec:
                    imagePath = GetImagePathForAudioCodec(technicalInfo);
                    break;
                case LogoType.AudioChannels:
                    imagePath = GetImagePathForAudioChannels(technicalInfo);
                    break;
                case LogoType.Container:
                    imagePath = GetImagePathForContainer(technicalInfo);
                    break;
                case LogoType.VideoCodec:
                    imagePath = GetImagePathForVideoCodec(technicalInfo);
                    break;
                case LogoType.VideoResolutionHDR:
                    imagePath = GetImagePathForVideoResolutionHDR(technicalInfo);
                    break;
                case LogoType.VideoResolution:
                    imagePath = GetImagePathForVideoResolution(technicalInfo);
                    break;
                case LogoType.HDR:
                    imagePath = GetImagePathForHDR(technicalInfo);
                    break;

                // LogoType values without a helper yield null instead of a path.
                default:
                    return null;
            }

            return imagePath;
        }

        /// <summary>
        /// Both the resolution and the HDR value must survive cleanup, otherwise there is no
        /// combined logo.
        /// </summary>
        private static string GetImagePathForVideoResolutionHDR(TechnicalInfo technicalInfo)
        {
            var resolutionName = SplitAndCleanup(technicalInfo.VideoDefinition);
            var hdrName = SplitAndCleanup(technicalInfo.HDR);

            // Any resolution starting with "4k" is collapsed to "4k", e.g. "4K UHD" → "4kuhd" →
            // "4k", so the combination below uses a single key form.
            if (resolutionName != null && resolutionName.StartsWith("4k"))
            {
                resolutionName = "4k";
            }

            if (string.IsNullOrWhiteSpace(resolutionName) || string.IsNullOrWhiteSpace(hdrName))
            {
                return null;
            }

            // Both concatenation orders are tried, e.g. "4k" and "hdr10" give "4khdr10" and
            // "hdr104k", so an entry written either way is found; the first value whose Match
            // accepts either string wins.
            var technicalLogo = MediaDictionary.ResolutionHDRList.Values.FirstOrDefault(k => k.Match(resolutionName + hdrName) || k.Match(hdrName + resolutionName));
            if (technicalLogo == null || technicalLogo.SpriteName == null)
            {
                return null;
            }

            // Shares the Resolution logo folder with the plain resolution helper.
            return @"component/Themes/Logos/Resolution/" + technicalLogo.SpriteName;
        }

        private static string GetImagePathForHDR(TechnicalInfo technicalInfo)
        {
            var name = SplitAndCleanup(technicalInfo.HDR);

            // Whitespace-only or empty names are rejected before the lookup, and below, an entry
            // with a blank SpriteName counts as no match.
            if (string.IsNullOrWhiteSpace(name))
            {
                return null;
            }

            var technicalLogo = MediaDictionary.HDRList.Values.FirstOrDefault(k => k.Match(name));
            if (technicalLogo == null || string.IsNullOrWhiteSpace(technicalLogo.SpriteName))
            {
                return null;
            }

            return @"component/Themes/Logos/HDR/" + technicalLogo.SpriteName;
        }

        private static string GetImagePathForVideoCodec(TechnicalInfo technicalInfo)
        {
            var name = SplitAndCleanup(technicalInfo.VideoCodec);

            // Only null is rejected here, so an empty cleaned name still reaches the table lookup.
            if (name == null)
            {
                return null;
            }

            // Any codec name starting with "divx" is reduced to "divx", e.g. "DivX 5" → "divx5" →
            // "divx", so every DivX version shares one entry.
            if (name.StartsWith("divx"))
            {
                name = "divx";
            }

            var technicalLogo = MediaDictionary.CodecVideoList.Values.FirstOrDefault(k => k.Match(name));



            if (technicalLogo == null || technicalLogo.SpriteName == null)
            {
                return null;
            }

            return @"component/Themes/Logos/VideoCodec/" + technicalLogo.SpriteName;
        }

        private static string GetImagePathForAudioCodec(TechnicalInfo technicalInfo)
        {
            // Codec and profile are merged first so DTS variants can map to distinct logos. The
            // following cleanup leaves an already cleaned value unchanged and only carries null
            // through.
            var name = GetBestAudioCodecMatch(technicalInfo.AudioCodec, technicalInfo.AudioFormatProfile);
            name = SplitAndCleanup(name);

            if (name == null)
            {
                return null;
            }

            var technicalLogo = MediaDictionary.CodecAudioList.Values.FirstOrDefault(k => k.Match(name));

            if (technicalLogo == null || technicalLogo.SpriteName == null)
            {
                return null;
            }

            return @"component/Themes/Logos/AudioCodec/" + technicalLogo.SpriteName;
        }

        private static string GetImagePathForContainer(TechnicalInfo technicalInfo)
        {
            var name = SplitAndCleanup(technicalInfo.Container);

            if (name == null)
            {
                return null;
            }

            var technicalLogo = MediaDictionary.ContainerList.Values.FirstOrDefault(k => k.Match(name));

            if (technicalLogo == null || technicalLogo.SpriteName == null)
            {
                return null;
            }

            return @"component/Themes/Logos/Container/" + technicalLogo.SpriteName;
        }

        private static string GetImagePathForVideoFramerate(TechnicalInfo technicalInfo)
        {
            var name = SplitAndCleanup(technicalInfo.VideoFramerate);

            if (name == null)
            {
                return null;
            }

            var technicalLogo = MediaDictionary.FramerateList.Values.FirstOrDefault(k => k.Match(name));

            if (technicalLogo == null || technicalLogo.SpriteName == null)
            {
                return null;
            }

            return @"component/Themes/Logos/Framerate/" + technicalLogo.SpriteName;
        }

        private static string GetImagePathForVideoResolution(TechnicalInfo technicalInfo)
        {
            var name = SplitAndCleanup(technicalInfo.VideoDefinition);

            if (name == null)
            {
                return null;
            }

            // Same 4K collapse as the combined resolution and HDR helper, so "4K UHD" and "4k"
            // find the same entry.
            if (name.StartsWith("4k"))
            {
                name = "4k";
            }

            var technicalLogo = MediaDictionary.ResolutionList.Values.FirstOrDefault(k => k.Match(name));

            if (technicalLogo == null || technicalLogo.SpriteName == null)
            {
                return null;
            }

            return @"component/Themes/Logos/Resolution/" + technicalLogo.SpriteName;
        }

        private static string GetImagePathForAudioChannels(TechnicalInfo technicalInfo)
        {
            var name = SplitAndCleanup(technicalInfo.AudioChannels);

            // Null or empty channel text means no channel logo.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            TechnicalLogo technicalLogo;

            // Object-based layouts all share the key "x", e.g. "Object Based" → "objectbased" →
            // "x".
            if (name.Contains("object"))
            {
                name = "x";
            }
            else
            {
                // The integer part before the first '.' decides: "7.1" gives 7 and is kept as
                // "7.1", while "9.1.6" gives 9 and becomes "x". When parsing fails, TryParse
                // leaves nb at 0, so text such as "stereo" is looked up unchanged.
                var nb = 0;
                int.TryParse(name.Split('.')[0], out nb);
                if (nb > 8)
                {
                    name = "x";
                }
            }

            technicalLogo = MediaDictionary.ChannelsList.Values.FirstOrDefault(k => k.Match(name));

            if (technicalLogo == null || technicalLogo.SpriteName == null)
            {
                return null;
            }

            return @"component/Themes/Logos/AudioChannels/" + technicalLogo.SpriteName;
        }

        /// <summary>
        /// Resolution takes precedence over container: a matching 4K or UHD definition returns the
        /// Uhd3d header whatever the container is.
        /// </summary>
        public static string GetHeaderRessourcePath(string container, string videoDefinition)
        {
            if (videoDefinition != null)
            {
                // Whole upper-cased strings are compared, not cleaned ones, so only these four
                // exact spellings count in any letter case; "4K UHD", for example, falls through
                // to the container.
                var videoResolution = videoDefinition.ToUpper();
                if (videoResolution == "2160P" || videoResolution == "UHD" || videoResolution == "4K HDR" || videoResolution == "4K")
                {
                    return @"component/Themes/Headers/" + MediaDictionary.AdditionalItemTypeList[AdditionalItemType.Uhd3d.ToString()].SpriteName;
                }
            }

            // Without a 4K match, a null container means no header.
            if (container == null) return null;

            container = container.ToLowerInvariant();
            // Spaces become hyphens here instead of being removed as in SplitAndCleanup, e.g. "blu
            // ray" → "blu-ray".
            container = container.Replace(' ', '-');

            // "m2ts" and "vob" are replaced by the AdditionalItemType member names Iso3d and Dvd
            // before the key lookup; other containers are looked up as they are.
            switch (container)
            {
                case "m2ts":
                    container = AdditionalItemType.Iso3d.ToString();
                    break;
                case "vob":
                    container = AdditionalItemType.Dvd.ToString();
                    break;
            }

            // A known key yields that entry's SpriteName. An unknown container still yields a path
            // built from its own text, e.g. "mkv" → "component/Themes/Headers/mkv", so a non-null
            // container never produces null here.
            return MediaDictionary.AdditionalItemTypeList.ContainsKey(container) ?
                @"component/Themes/Headers/" + MediaDictionary.AdditionalItemTypeList[container].SpriteName :
                "component/Themes/Headers/" + container;
        }

        public static string GetSynopsisImagePathFromSeenState(SeenState state)
        {
            String resourceSeenPath = null;

            // Header and Unseen share the Unseen image. Any other state leaves the path null,
            // which the check below returns.
            switch (state)
            {
                case SeenState.Seen:
                    resourceSeenPath = @"component/Themes/Synopsis/Seen";
                    break;
                case SeenState.Ongoing:
                    resourceSeenPath = @"component/Themes/Synopsis/Ongoing";
                    break;
                case SeenState.Header:
                case SeenState.Unseen:
                    resourceSeenPath = @"component/Themes/Synopsis/Unseen";
                    break;
            }

            if (String.IsNullOrEmpty(resourceSeenPath))
            {
                return null;
            }

            return resourceSeenPath;
        }

        public static Sprite GetRenvetecExplorerFileLogoFromExtension(string extension, ExplorerTheme explorerTheme)
        {
            // A null or empty extension is treated as a folder entry and gets the folder icon.
            if (string.IsNullOrEmpty(extension))
            {
                return explorerTheme.IconFolder;
            }

            // "dvd" and "bdmv" are matched without a dot, while the ".iso" case expects the dot
            // included.
            switch (extension.ToLowerInvariant())
            {
                case "dvd":
                case "bdmv":
                    return explorerTheme.IconStructure;

                case ".iso":
                    return explorerTheme.IconIso;

                // For other extensions the ScanConst checks run in the order video, music,
                // picture, APK, and the first that accepts wins. They receive the extension as
                // passed, not lowercased.
                default:
                    if (ScanConst.IsVideoFile(extension))
                    {
                        return explorerTheme.IconVideo;
                    }

                    break;
            }

            if (ScanConst.IsMusicFile(extension))
            {
                return explorerTheme.IconAudio;
            }

            if (ScanConst.IsPictureFile(extension))
            {
                return explorerTheme.IconPhoto;
            }

            if (ScanConst.IsApkFile(extension))
            {
                return explorerTheme.IconApk;
            }

            // Unrecognised extensions get no icon.
            return null;
        }

        /// <summary>
        /// Device and ManualDevice share the network icon, and unlisted button types return null.
        /// </summary>
        public static Sprite GetRenvetecExplorerFileLogo(RenvetecExplorerButtonTypes type, ExplorerTheme explorerTheme)
        {
            switch (type)
            {
                case RenvetecExplorerButtonTypes.ManualDevice:
                case RenvetecExplorerButtonTypes.Device:
                    return explorerTheme.IconNetwork;

                case RenvetecExplorerButtonTypes.ShareFolder:
                    return explorerTheme.IconNetworkFolder;

                case RenvetecExplorerButtonTypes.Folder:
                    return explorerTheme.IconFolder;

                case RenvetecExplorerButtonTypes.Back:
                    return explorerTheme.IconBack;

                case RenvetecExplorerButtonTypes.RenvetecPlayer4K:
                    return explorerTheme.IconZappitiPlayer;

                case RenvetecExplorerButtonTypes.Usb:
                    return explorerTheme.IconUsb;

                case RenvetecExplorerButtonTypes.AddDevice:
                    return explorerTheme.IconNetworkAdd;

                case RenvetecExplorerButtonTypes.File:
                    return explorerTheme.IconFile;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Thumbnail counterpart of the icon mapping; here Back shares the folder thumbnail instead
        /// of having its own sprite.
        /// </summary>
        public static Sprite GetRenvetecExplorerFileThumbnailFromButtonType(RenvetecExplorerButtonTypes type, ExplorerTheme explorerTheme)
        {
            switch (type)
            {
                case RenvetecExplorerButtonTypes.ManualDevice:
                case RenvetecExplorerButtonTypes.Device:
                    return explorerTheme.ThumbnailNetwork;

                case RenvetecExplorerButtonTypes.Back:
                case RenvetecExplorerButtonTypes.Folder:
                    return explorerTheme.ThumbnailFolder;

                case RenvetecExplorerButtonTypes.ShareFolder:
                    return explorerTheme.ThumbnailNetworkFolder;

                case RenvetecExplorerButtonTypes.RenvetecPlayer4K:
                    return explorerTheme.ThumbnailZappitiPlayer;

                case RenvetecExplorerButtonTypes.Usb:
                    return explorerTheme.ThumbnailUsb;

                case RenvetecExplorerButtonTypes.AddDevice:
                    return explorerTheme.ThumbnailNetwokAdd;

                case RenvetecExplorerButtonTypes.File:
                    return explorerTheme.ThumbnailFile;

                default:
                    return null;
            }
        }

        public static Sprite GetRenvetecExplorerFileThumbnailFromExtension(string extension, ExplorerTheme explorerTheme)
        {
            // A null or empty extension returns the IconBack sprite, not a thumbnail; the checks
            // below follow the same order as the extension icon lookup.
            if (string.IsNullOrEmpty(extension))
            {
                return explorerTheme.IconBack;
            }

            switch (extension.ToLowerInvariant())
            {
                case ".iso":
                    return explorerTheme.ThumbnailIso;

                case "dvd":
                case "bdmv":
                    return explorerTheme.ThumbnailStructure;

                default:
                    if (ScanConst.IsVideoFile(extension))
                    {
                        return explorerTheme.ThumbnailVideo;
                    }
                    break;
            }

            if (ScanConst.IsMusicFile(extension))
            {
                return explorerTheme.ThumbnailAudio;
            }

            if (ScanConst.IsPictureFile(extension))
            {
                return explorerTheme.ThumbnailPhoto;
            }

            if (ScanConst.IsApkFile(extension))
            {
                return explorerTheme.ThumbnailApk;
            }

            return null;
        }

        /// <summary>
        /// Builds the audio codec key from the cleaned format, appending the cleaned profile only
        /// for DTS. Example: format "DTS" with profile "MA / Core" gives "dts" + "ma" = "dtsma",
        /// while "AC-3" with any profile gives "ac3". A null format gives null, and a null or empty
        /// profile leaves the cleaned format alone.
        /// </summary>
        public static string GetBestAudioCodecMatch(string format, string formatProfile)
        {
            string audioCodec = SplitAndCleanup(format);

            if (audioCodec == null)
            {
                return null;
            }

            if (String.IsNullOrEmpty(formatProfile))
            {
                return audioCodec;
            }

            if (audioCodec == "dts")
            {
                string channels = SplitAndCleanup(formatProfile);
                return $"{audioCodec}{channels}";
            }

            return audioCodec;
        }

        #endregion
    }
}
