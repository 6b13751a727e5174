/*
 * Classifies a file extension as video, music, picture or APK by membership in fixed lists. The
 * three public properties build a new array on every read. The static constructor copies them once
 * into hash sets, which the Is* checks search after lowering the input, so callers must pass the
 * extension with its leading dot.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Business
{
    public class ScanConst
    {
        /// <summary>
        /// Each read allocates a new array, so the lookup checks use the cached sets instead.
        /// </summary>
        public static IEnumerable<string> VideoExtension => new[]
        {
            ".avi", ".mkv", ".mk3d", ".mpg", ".divx", ".mpeg", ".wmv", ".ts", ".svi", ".asx", ".asf", ".wmx", ".wmv", ".wm", ".wmp",
            ".mpe", ".vob", ".m1v", ".m2v", ".tp", ".trp", ".dmb", ".mp4", ".mp2", ".m4v", ".m",
            ".mvb", ".ogv", ".flv", ".mqv", ".mov", ".ps", ".qt", ".iso", ".m2ts",
            ".mts", ".wtv", ".m2t"
        };

        public static IEnumerable<string> MusicExtension => new[]
        {
            ".aac", ".dts", ".flac", ".ogg", ".wav", ".wma", ".aiff", ".mp3", ".ape", ".pcm", ".m4a", ".mpa",
            ".ac3", ".a52", ".dff", ".dft", ".dfn", ".dtshd", ".3ga", ".zab", ".arf", ".cda", ".trm", ".aa",".ocdf",
            ".rec", ".mus", ".moi", ".aax", ".wem", ".mv3", ".wv", ".amr", ".xkr", ".nmf", ".ajp", ".fsb", ".wrf",
            ".adts", ".ram", ".cdfs", ".aaf", ".oma", ".sng", ".fls", ".asx", ".ses", ".vdj", ".2ch", ".mka", ".mp4a", ".au",
            ".nmsv", ".elastik", ".caf", ".m4r", ".vox", ".nki", ".mogg", ".dkd", ".bmw", ".spx", ".voc", ".thd", ".ap4",
            ".i3pack", ".snd", ".muk", ".midi", ".stem.mp4", ".ulaw", ".kux", ".uax", ".sdx", ".tak", ".asf", ".aud", ".rip",
            ".gig", ".m4b", ".nsmp", ".w02", ".kar", ".mx6", ".wax", ".seq", ".swa", ".smf", ".aif", ".sps", ".rtm",
            ".shn", ".hma", ".opus", ".ra", ".rms", ".rfl", ".aob", ".adg", ".h2p", ".mid", ".sts", ".acd", ".acm",
            ".bvf", ".jam", ".sd2f", ".mpc", ".aa3", ".fla", ".cpa", ".dva", ".tsh", ".son", ".zax", ".nist", ".mfb",
            ".rsn", ".cdda", ".rma", ".smfmf", ".s48", ".w64", ".sw", ".cdr", ".at3", ".aria", ".aifc", ".mx4", ".sa1", ".brstm",
            ".mgb", ".ima4", ".zaf", ".imf", ".mmm", ".wave", ".m2a", ".sfz", ".sonic", ".mf3", ".dma", ".mo3", ".pttune",
            ".alac", ".raw", ".rmp", ".msa", ".dat", ".vig", ".mp2", ".rel", ".mjf", ".obw", ".vqf", ".esu", ".wa!", ".rmj",
            ".ppcx", ".laa", "._02", ".fc14", ".wm", ".brr", ".mp1", ".sg2", ".mkw", ".cmo", ".mp3a", ".sy_", ".msq", ".da",
            ".mpga", ".ast", ".mpg3", ".la", ".dw", ".g723", ".rso", ".nak", ".minigsf", ".dcm", ".mus", ".dig", ".mlp", ".iaf",
            ".a3s", ".m2s"
        };

        public static IEnumerable<string> ImageExtension => new[]
        {
            ".jpg", ".png", ".bmp", ".gif"
        };

        /// <summary>
        /// Built once in the static constructor; entries repeated in the source lists, such as
        /// ".wmv", collapse to one.
        /// </summary>
        private static HashSet<string> musicExtensions;
        private static HashSet<string> videoExtensions;
        private static HashSet<string> pictureExtensions;

        /// <summary>
        /// Runs before the first use of any static member, so the sets are ready before any Is*
        /// call.
        /// </summary>
        static ScanConst()
        {

            musicExtensions = new HashSet<string>(MusicExtension);
            videoExtensions = new HashSet<string>(VideoExtension);
            pictureExtensions = new HashSet<string>(ImageExtension);
        }

        public static bool IsVideoFile(string extension)
        {
            try
            {
                // Lookup is by exact string after ToLowerInvariant, so ".MKV" matches but "mkv"
                // without the dot does not. A null extension throws on the lowering call, and the
                // catch turns that into false.
                if (videoExtensions != null && videoExtensions.Contains(extension.ToLowerInvariant()))
                {
                    return true;
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return false;
        }

        public static bool IsMusicFile(string extension)
        {
            try
            {
                // Extensions present in both lists, such as ".asx", ".asf", ".wm" and ".mp2",
                // return true here and in IsVideoFile alike.
                if (musicExtensions != null && musicExtensions.Contains(extension.ToLowerInvariant()))
                {
                    return true;
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return false;
        }
        public static bool IsPictureFile(string extension)
        {
            try
            {
                // Only four extensions count as pictures; ".jpeg", for example, gives false.
                if (pictureExtensions != null && pictureExtensions.Contains(extension.ToLowerInvariant()))
                {
                    return true;
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return false;
        }

        public static bool IsApkFile(string extension)
        {
            try
            {
                // Unlike the other checks, this compares without lowering, so ".APK" gives false;
                // a null extension simply fails the comparison instead of throwing.
                if (extension == ".apk")
                {
                    return true;
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return false;
        }
    }
}
