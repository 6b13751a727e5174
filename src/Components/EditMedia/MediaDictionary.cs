/*
 * Holds static lookup tables of technical labels for media (aspect ratio, frame rate, container,
 * resolution, audio and video codec, channels, HDR and additional item types), plus one lookup
 * method that turns a raw name into a display name. Each table is built once, during static
 * initialisation, from an array of TechnicalLogo.Create results that ToDictionary keys by
 * FriendlyName. If two entries in one array share a FriendlyName, ToDictionary throws, and the
 * first use of this class then fails with a type initialisation error. The fields are readonly,
 * but the dictionaries can still be changed, so any caller that adds or removes entries changes
 * them for every other caller. GetBestOrDefault works on any of these tables and depends on no
 * shared state.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.LoadMedia;

namespace Assets.Scripts.Components.EditMedia
{
    /// <summary>
    /// Defines a MediaDictionary
    /// </summary>
    public static class MediaDictionary
    {
        /// <summary>
        /// Gets the friendly name of the first matching item, or the name itself
        /// </summary>
        /// <param name="list">The items</param>
        /// <param name="name">The name to search</param>
        /// <returns>The friendly name</returns>
        public static string GetBestOrDefault(Dictionary<string, TechnicalLogo> list, string name)
        {
            // A null name is handled before any matching, so neither SplitAndCleanup nor any Match
            // call ever sees null. The list argument is not checked, and a null list throws
            // NullReferenceException when Values is read.
            if (name == null)
            {
                // A null input returns an empty string rather than null, so callers can display or
                // compare the result without a null check. An empty but non-null name does not
                // take this branch. It goes through the normal matching below.
                return string.Empty;
            }

            // The search scans the dictionary's values and never looks up keys, so an exact
            // FriendlyName is found only if that entry's Match accepts it. SplitAndCleanup sits
            // inside the lambda, so it runs again for every entry tested until one matches, not
            // once per call. FirstOrDefault stops at the first entry whose Match returns true. If
            // several entries would accept the same input, the winner depends on the order in
            // which Dictionary.Values yields them, so adding or reordering entries can change the
            // result.
            var methodMatch = list.Values.FirstOrDefault(k => k.Match(Converter.SplitAndCleanup(name)));

            // FirstOrDefault gives null when no entry matches or when the dictionary is empty.
            // That null is the signal to fall back to the input.
            if (methodMatch != null)
            {
                // The stored FriendlyName is returned, not the input, so differently written
                // inputs accepted by one entry all come back as the same display name.
                return methodMatch.FriendlyName;
            }

            // With no match, the caller's string comes back unchanged and is not cleaned up.
            // Unknown values therefore pass through as given instead of becoming empty.
            return name;
        }

        /// <summary>
        /// Gets the ratio list
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> RatioList = new[]
        {
            TechnicalLogo.Create("", "", new string[0]),
            TechnicalLogo.Create("1.33:1", null, new string[0]),
            TechnicalLogo.Create("1.66:1", null, new string[0]),
            TechnicalLogo.Create("1.78:1", null, new string[0]),
            TechnicalLogo.Create("1.85:1", null, new string[0]),
            TechnicalLogo.Create("2.20:1", null, new string[0]),
            TechnicalLogo.Create("2.35:1", null, new string[0]),
            TechnicalLogo.Create("2.39:1", null, new string[0]),
            TechnicalLogo.Create("2.40:1", null, new string[0])
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Gets the framerate list
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> FramerateList = new[]
        {
            TechnicalLogo.Create("", "", new string[0]),
            TechnicalLogo.Create("23.976 Hz", "23-976-hz", "23.97", "23.976"),
            TechnicalLogo.Create("24 Hz", "24-000-hz", "24", "24.00", "24.000"),
            TechnicalLogo.Create("25 Hz", "25-000-hz", "25", "25.00", "25.000"),
            TechnicalLogo.Create("29.97 Hz", "29-97-hz", "29.97", "29.970"),
            TechnicalLogo.Create("50 Hz", "50-000-hz", "50", "50.00", "50.000"),
            TechnicalLogo.Create("59.94 Hz", "59-94-hz", "59.94", "59.940"),
            TechnicalLogo.Create("60 Hz", "60-000-hz", "60", "60.00", "60.000")
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Gets the container list
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> ContainerList = new[]
        {
            TechnicalLogo.Create("", "", new string[0]),
            TechnicalLogo.Create("AVI", "avi", new string[0]),
            TechnicalLogo.Create("Blu-ray", "blu-ray", "m2ts", "bluray", "4kultrahd"),
            TechnicalLogo.Create("Blu-ray 3D", "blu-ray-3d", new string[0]),
            TechnicalLogo.Create("DivX", "divx", new string[0]),
            TechnicalLogo.Create("DVD", "dvd", "vob", "dvd"),
            TechnicalLogo.Create("HD DVD", "hd-dvd", "hddvd"),
            TechnicalLogo.Create("MKV", "mkv"),
            TechnicalLogo.Create("MOV", "mov"),
            TechnicalLogo.Create("MP4", "mp4")
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Gets the resolution list
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> ResolutionList = new[]
        {
            TechnicalLogo.Create("", "", new string[0]),
            TechnicalLogo.Create("UHD", "uhd", new string[0]),
            TechnicalLogo.Create("4K", "4k", new string[0]),
            TechnicalLogo.Create("1080p", "1080p", "1080"),
            TechnicalLogo.Create("1080i", "1080i", new string[0]),
            TechnicalLogo.Create("720p", "720p", "720"),
            TechnicalLogo.Create("SD", "sd", new string[0]),
            TechnicalLogo.Create("PAL", "720x576", "pal"),
            TechnicalLogo.Create("NTSC", "720x480-640x480", "ntsc")
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Gets the codec audio list
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> CodecAudioList = new[]
        {
            TechnicalLogo.Create("", "", new string[0]),
            TechnicalLogo.Create("AAC", "aac", new string[0]),
            TechnicalLogo.Create("Dolby Atmos", "dolby-atmos", "dolbyatmos","atmos"),
            TechnicalLogo.Create("Dolby Digital", "dolby-digital", "ac3", "dolbydigital"),
            TechnicalLogo.Create("Dolby Digital Ex", "dolby-digital-ex", "dolbydigitalex"),
            TechnicalLogo.Create("Dolby Digital Plus", "dolby-digital-plus", "dd+", "eac3", "dolbydigitalplus"),
            TechnicalLogo.Create("Dolby Digital TrueHD", "dolby-truehd", "truehd", "dolbytruehd", "dolbydigitaltruehd"),
            TechnicalLogo.Create("DTS", "dts", new string[0]),
            TechnicalLogo.Create("DTS-ES", "dts-es", "dtses"),
            TechnicalLogo.Create("DTS-HD HRA", "dts-hd-hra", "dtshra", "dtshdhra"),
            TechnicalLogo.Create("DTS-HD MA", "dts-hd-ma", "dtsma", "dtshdma"),
            TechnicalLogo.Create("DTS-X", "dts-x", "dtsx"),
            TechnicalLogo.Create("FLAC", "flac", new string[0]),
            TechnicalLogo.Create("MP3", "mp3", new string[0]),
            TechnicalLogo.Create("PCM", "pcm", new string[0]),
            TechnicalLogo.Create("WMA", "wma", new string[0])
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Gets the channels list
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> ChannelsList = new[]
        {
            TechnicalLogo.Create("", "", new string[0]),
            TechnicalLogo.Create("1.0", "1-0", new string[0]),
            TechnicalLogo.Create("2.0", "2-0", new string[0]),
            TechnicalLogo.Create("2.1", "2-1", new string[0]),
            TechnicalLogo.Create("5.0", "5-0", new string[0]),
            TechnicalLogo.Create("5.1", "5-1", "6"),
            TechnicalLogo.Create("6.1", "6-1", "7"),
            TechnicalLogo.Create("7.1", "7-1", "8"),
            TechnicalLogo.Create("Object based", "x", "objectbased"),
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Gets the codec video list
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> CodecVideoList = new[]
        {
            TechnicalLogo.Create("", "", new string[0]),
            TechnicalLogo.Create("DivX", "divx", new string[0]),
            TechnicalLogo.Create("H.264 AVC", "h264-avc", "x.264", "avc", "h264avc","h264","x264", "h.264", "h.264avc"),
            TechnicalLogo.Create("H.265 HEVC", "hevc", "h265hevc","h.265hevc","x265","h265","hevc"),
            TechnicalLogo.Create("H.265 HEVC 8 bits", "hevc-8-bit", "hevc8","hevc8bit"),
            TechnicalLogo.Create("H.265 HEVC 10 bits", "hevc-10-bit", "hevc10","hevc10bit"),
            TechnicalLogo.Create("MP4", "mp4", new string[0]),
            TechnicalLogo.Create("MPEG-2", "mpeg2", new string[0]),
            TechnicalLogo.Create("MPEG-4", "mpeg4", "mpeg4visual"),
            TechnicalLogo.Create("VC-1", "vc-1", "vc1"),
            TechnicalLogo.Create("VP9", "vp9", new string[0]),
            TechnicalLogo.Create("WMV9", "wmv9", "wmvhd"),
            TechnicalLogo.Create("XviD", "xvid", new string[0])
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Gets the resolution hdr list
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> ResolutionHDRList = new[]
        {
            TechnicalLogo.Create("", "", new string[0]),
            TechnicalLogo.Create("4K UHD HDR", "hdr-uhd", "4k-hdr","uhd-hdr"),
            TechnicalLogo.Create("4K UHD HLG", "hlg-uhd", "uhd-hlg","4k-hlg"),
            TechnicalLogo.Create("4K UHD HDR 10+", "hdr10plus-uhd", "uhd-hdr-10+","uhd-hdr-10-plus","4k-hdr-10+","4k-hdr-10-plus"),
            TechnicalLogo.Create("4K UHD Dolby Vision", "dolby-vision-uhd", "uhd-dolby-vision","4k-dolby-vision")
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Gets the hdr list
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> HDRList = new[]
        {
            TechnicalLogo.Create("", "", new string[0]),
            TechnicalLogo.Create("Dolby Vision", "dolby-vision", new string[0]),
            TechnicalLogo.Create("HDR 10+", "hdr10plus", new string[0]),
            TechnicalLogo.Create("HDR", "hdr10", "hdr-10"),
            TechnicalLogo.Create("HLG", "hlg", new string[0])
        }.ToDictionary(k => k.FriendlyName, k => k);

        /// <summary>
        /// Gets the additional item type list
        /// </summary>
        public static readonly Dictionary<string, TechnicalLogo> AdditionalItemTypeList = new[]
        {
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.None.ToString(), null, new string[0]),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.NetworkProtocolNfs.ToString(), null, new string[0]),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.NetworkProtocolWebDav.ToString(), null, new string[0]),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item3D, "3D", "3d"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4k, "4K", "4k"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHd, "4K UHD", "4k-ultra-hd"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdClassicsRemastered, "4K UHD Classics Remastered", "4k-ultra-hd-classics-remastered"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdDirectorsCut, "4K UHD Director's Cut", "4k-ultra-hd-director-s-cut"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdExtendedEdition, "4K UHD Extended Edition", "4k-ultra-hd-extended-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdHdr10DolbyVision, "4K UHD HDR10 Dolby Vision", "4k-ultra-hd-hdr10-dolby-vision"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdHdr10DolbyVisionHdr10Plus, "4K UHD HDR10 Dolby Vision HDR10+", "4k-ultra-hd-hdr10-dolby-vision-hdr10plus"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdHdr10Hdr10Plus, "4K UHD HDR10 HDR10+", "4k-ultra-hd-hdr10-hdr10plus"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdSpecialEdition, "4K UHD Special Edition", "4k-ultra-hd-special-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdTheatricalCut, "4K UHD Theatrical Cut", "4k-ultra-hd-theatrical-cut"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdUltimateCollectorsEdition, "4K UHD Ultimate Collector's Edition", "4k-ultra-hd-ultimate-collector-s-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdUnrated, "4K UHD Unrated Special Edition", "4k-ultra-hd-unrated-special-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item8kUltraHd, "8K UHD", "8k-ultra-hd"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.BluRay, "Blu-ray", "blu-ray"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.BluRay3d, "Blu-ray 3D", "blu-ray-3d"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.BluRayClassicsRemastered, "Blu-ray Classics Remastered", "blu-ray-classics-remastered"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.BluRayExtendedEdition, "Blu-ray Extended Edition", "blu-ray-extended-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.BluRayLimitedEdition, "Blu-ray Limited Edition", "blu-ray-limited-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.BluRayUnratedEdition, "Blu-ray Unrated Edition", "blu-ray-unrated-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Dvd, "DVD", "dvd"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.DvdLimitedEdition, "DVD Limited Edition", "dvd-limited-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Fhd, "Full HD", "full-hd"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Hd, "HD", "hd"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Imax, "IMAX", "imax"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Imax3d, "IMAX 3D", "imax-3d"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.ImaxEnhanced, "IMAX Enhanced", "imax-enhanced"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Sd, "SD", "sd"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionBlackAndWhite, "Black and White Version", "black-and-white-version"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionClassicsRemastered, "Classics Remastered", "classics-remastered"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionColorized, "Colorized Version", "colorized-version"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionDirector, "Director's Cut", "director-s-cut"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionExtendedDirector, "Extended Director's Cut", "extended-director-s-cut"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionExtendedEdition, "Extended Edition", "extended-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionExtreme, "Extreme Cut", "extreme-cut"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionFinal, "Final Cut", "final-cut"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionInternational, "International Theatrical Cut", "international-theatrical-cut"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionLimitedCollectorsEdition, "Limited Collector's Edition", "limited-collector-s-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionOriginal, "Original Cut", "original-cut"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionOriginalTheatrical, "Original Theatrical Version", "original-theatrical-version"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionOriginalUnrated, "Original Unrated Cut", "original-unrated-cut"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionOriginalUnratedEdition, "Original Unrated Edition", "original-unrated-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionSpecialCollectorsEdition, "Special Collector's Edition", "special-collector-s-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionSpecialEdition, "Special Edition", "special-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionThx, "THX", "thx"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionUltimate, "Ultimate Cut", "ultimate-cut"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionUltimateEdition, "Ultimate Edition", "ultimate-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionUncut, "Uncut", "uncut"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionUnratedDirector, "Unrated Director's Cut", "unrated-director-s-cut"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionUnrated, "Unrated Edition", "unrated-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionUnratedExtreme, "Unrated Extreme Edition", "unrated-extreme-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionUnratedProducer, "Unrated Producer's Cut", "unrated-producer-s-cut"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionUnratedSpecialEdition, "Unrated Special Edition", "unrated-special-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.VersionUsTheatricalCut, "US Theatrical Cut", "us-theatrical-cut"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Disc2CollectorsEdition, "2 Discs Collector's Edition", "2-disc-collector-s-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHd2DiscsCollectorsEdition, "4K Ultra HD 2 Discs Collector's Edition", "4k-ultra-hd-2-disc-collector-s-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdDisc1CollectorsEdition, "4K Ultra HD Disc 1 Collector's Edition", "4k-ultra-hd-disc-1-collector-s-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdDisc2CollectorsEdition, "4K Ultra HD Disc 2 Collector's Edition", "4k-ultra-hd-disc-2-collector-s-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdDisc1ExtendedEdition, "4K Ultra HD Disc 1 Extended Edition", "4k-ultra-hd-disc-1-extended-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdDisc2ExtendedEdition, "4K Ultra HD Disc 2 Extended Edition", "4k-ultra-hd-disc-2-extended-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdDisc1LimitedEdition, "4K Ultra HD Disc 1 Limited Edition", "4k-ultra-hd-disc-1-limited-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Item4kUltraHdDisc2LimitedEdition, "4K Ultra HD Disc 2 Limited Edition", "4k-ultra-hd-disc-2-limited-edition"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.BlurRayDisc1BonusEdition, "Blu-ray Bonus Disc 1", "blu-ray-bonus-disc-1"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.BlurRayDisc2BonusEdition, "Blu-ray Bonus Disc 2", "blu-ray-bonus-disc-2"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Disc1, "Disc 1", "disc-1"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Disc2, "Disc 2", "disc-2"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Disc3, "Disc 3", "disc-3"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Disc4, "Disc 4", "disc-4"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Disc5, "Disc 5", "disc-5"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Disc6, "Disc 6", "disc-6"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Disc7, "Disc 7", "disc-7"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Disc8, "Disc 8", "disc-8"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Disc9, "Disc 9", "disc-9"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Disc10, "Disc 10", "disc-10"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Featurette, "Bonus", "bonus"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Featurette1, "Bonus Disc 1", "bonus-disc-1"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Featurette2, "Bonus Disc 2", "bonus-disc-2"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Featurette3, "Bonus Disc 3", "bonus-disc-3"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Featurette4, "Bonus Disc 4", "bonus-disc-4"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Featurette5, "Bonus Disc 5", "bonus-disc-5"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Featurette6, "Bonus Disc 6", "bonus-disc-6"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Featurette7, "Bonus Disc 7", "bonus-disc-7"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingSixPlay, "6 Play", "6play"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingAmazonPrimeVideo, "Amazon Prime Video", "amazon-prime-video"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingAppleTvPlus, "Apple TV Plus", "apple-tv-plus"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingArte, "Arte TV", "arte-tv"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingBbc, "BBC", "bbc"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingBinge, "Binge", "binge"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingCbsAllAccess, "CBS All Access", "cbs-all-access"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingDisneyPlus, "Disney Plus", "disney-plus"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingEpix, "Epix", "epix"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingEspn, "ESPN", "espn"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingFranceTvPluzz, "France TV Pluzz", "france-tv-pluzz"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingHboMax, "HBO MAX", "hbo-max"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingHulu, "Hulu", "hulu"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingMyCanal, "My Canal", "my-canal"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingMyTf1, "MyTF1", "my-tf1"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingNetflix, "Netflix", "netflix"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingParamountPlus, "Paramount Plus", "paramount-plus"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingPeacock, "Peacock", "peacock"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingShowtime, "Showtime", "showtime"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingSling, "Sling", "sling"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingStan, "Stan", "stan"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingStar, "Star", "star"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingVudu, "Vudu", "vudu"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StreamingYouTube, "YouTube", "youtube"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.Studio20StCenturyFox, "20th Century Fox", "20st-century-fox"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioCoinDeMire, "Coin de Mire", "coin-de-mire"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioColumbiaPictures, "Columbia Pictures", "columbia-pictures"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioCriterion, "Criterion", "criterion"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioDc, "DC", "dc"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioDisney, "Disney", "disney"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioDreamworks, "Dreamworks", "dreamworks"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioEuropaCorp, "Europa Corp", "europa-corp"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioFocus, "Focus", "focus"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioHollywoodPictures, "Hollywood Pictures", "hollywood-pictures"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioLionsgate, "Lionsgate", "lionsgate"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioMagnoliaPictures, "Magnolia Pictures", "magnolia-pictures"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioMarvel, "Marvel", "marvel"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioMgm, "MGM", "mgm"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioMiramax, "Miramax", "miramax"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioNationalGeographic, "National Geographic", "national-geographic"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioNewLineCinema, "New Line Cinema", "new-line-cinema"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioOverture, "Overture", "overture"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioParamount, "Paramount", "paramount"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioPixar, "Pixar", "pixar"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioSonyPictures, "Sony Pictures", "sony-pictures"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioStarWars, "Star Wars", "star-wars"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioTheWeinsteinCompany, "The Weinstein Company", "the-weinstein-company"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioTouchstone, "Touchstone", "touchstone"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioTristarPictures, "Tristar Pictures", "tristar-pictures"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioUnitedArtists, "United Artists", "united-artists"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioUniversal, "Universal", "universal"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.StudioWarner, "Warner", "warner"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilm8mm, "8 mm", "8-mm"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilm16mm, "16 mm", "16-mm"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilm35mm, "35 mm", "35-mm"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilm70mm, "70 mm", "70mm"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmCinemascope, "CinemaScope", "cinemascope"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmCinemascope55, "CinemaScope 55", "cinemascope-55"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmCinerama, "Cinerama", "cinerama"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmDimension150, "Dimension 150", "dimension-150"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmGrandeur70, "Grandeur 70", "grandeur-70"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmMetroscope, "Metroscope", "metroscope"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmMgmCamera65, "MGM Camera 65", "mgm-camera-65"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmPanavision, "Panavision", "panavision"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmPanoramascope, "Panoramascope", "panoramascope"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmPolyvision, "Polyvision", "polyvision"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmSawScope, "SawScope", "saw-scope"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmSuper8, "Super 8", "super-8"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmSuper16, "Super 16", "super-16"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmSuper35, "Super 35", "super-35"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmSuperPanavision70, "Super Panavision 70", "super-panavision-70"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmSuperscope, "Superscope", "superscope"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmSuperTechnirama, "Super Technirama", "super-technirama"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmTechnirama, "Technirama", "technirama"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmTechniscope, "Techniscope", "techniscope"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmTechniscope2, "Techniscope 2", "techniscope-2"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmToddAo, "Todd-AO", "todd-ao"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmUltraPanavision70, "Ultra Panavision 70", "ultra-panavision-70"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmVistavision, "VistaVision", "vistavision"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechFilmKinopanorama, "Кинопанорама", "кинопанорама"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoAvchd, "AVCHD", "avchd"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoBlurayPureAudio, "Blu-ray Pure Audio", "blu-ray-pure-audio"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoClips, "Clips", "clips"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoConcert, "Concert", "concert"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoDemo, "Demo", "demo"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoDivx, "DivX", "divx"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoDocumentary, "Documentary", "documentary"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoHdDvd, "HD DVD", "hd-dvd"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoHdv, "HDV", "hdv"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoLaserDisc, "LaserDisc", "laserdisc"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoMakingOf, "Making-Of", "making-of"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoMkv, "MKV", "mkv"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoOneManShow, "One Man Show", "one-man-show"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoPersonalMovie, "Personal Movie", "personal-movie"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoTheater, "Theater", "theater"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoTrailer, "Trailer", "trailer"),
            TechnicalLogo.Create(Renvetec.Api.Common.AdditionalItemType.TechVideoWmvHd, "WMVHD", "wmv-hd")
        }.ToDictionary(k => k.FriendlyName, k => k);
    }
}
