/*
 * Checks the technical info GetInfo builds for a path and the definition GetDefinition picks for a
 * frame size. GetInfo gets the byte size, a culture and a media-info reader as arguments, so each
 * test fixes every input. Disc images are judged by size and name, while a real temporary file
 * takes its values from stream details the reader returns.
 */
using System.Globalization;
using System.IO;
using Assets.Scripts.Helpers.AnalyseHelpers;
using Assets.Scripts.Helpers.AnalyseHelpers.MediaInfoHelpers;
using Renvetec.Api.Common;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Technical info of a media file: disc-image placeholders, definition names, and the values
    /// read from the media-info tool.
    /// </summary>
    public class AnalyseRulesTests
    {
        /// <summary>Stands in for the outside media-info tool: returns fixed stream details.</summary>
        private class FixedMediaInfo : AbstractMediaInfoHelper
        {
            /// <summary>
            /// Stays null in the disc-image test; the stream test sets it.
            /// </summary>
            public Assets.Scripts.Helpers.AnalyseHelpers.FileInfo Info;

            public override Assets.Scripts.Helpers.AnalyseHelpers.FileInfo GetFileInfoFromMediaInfo(string filename)
            {
                return Info;
            }
        }

        /// <summary>
        /// Long so sizes stay exact past int range: 20 GiB is 21,474,836,480 bytes.
        /// </summary>
        private const long GiB = 1024L * 1024 * 1024;

        /// <summary>
        /// By size alone, 4 GiB gives a DVD, 20 a 1080p Blu-ray and 60 a 4K one with HDR. UHD or
        /// 2160p in the name takes precedence, and 2160p at 60 leaves HDR null. 3D changes the
        /// container.
        /// </summary>
        [Theory]
        [InlineData("Movie.iso", 4, "DVD", "sd", null)]
        [InlineData("Movie.iso", 20, "Blu-ray", "1080p", null)]
        [InlineData("Movie.iso", 60, "Blu-ray", "4K", "HDR")]
        [InlineData("Movie UHD.iso", 20, "Blu-ray", "UHD", null)]
        [InlineData("Movie 2160p.iso", 60, "Blu-ray", "4K", null)]
        [InlineData("Movie 3D.iso", 20, "Blu-ray 3D", "1080p", null)]
        public void DiscImageGetsAPlaceholderFromItsSizeAndNameHints(string name, long sizeGiB, string container, string definition, string hdr)
        {
            // With the fr-FR culture, the placeholder audio languages are expected as "fr, en".
            var info = Path.Combine("nowhere", name).GetInfo(sizeGiB * GiB, CultureInfo.GetCultureInfo("fr-FR"), new FixedMediaInfo());

            Assert.Equal(container, info.Container);
            Assert.Equal(definition, info.VideoDefinition);
            Assert.Equal(hdr, info.HDR);
            Assert.Equal("fr, en", info.AudioLanguages);
            Assert.Equal(TechnicalInfoTypeEnum.ByMount, info.TechnicalInfoType);
        }

        /// <summary>
        /// 1920×720 gives 720p and 3840×1080 gives 1080p, so those heights beat the width.
        /// Interlaced turns 1080 into 1080i, and width 0 gives null.
        /// </summary>
        [Theory]
        [InlineData(720, 576, null, "sd")]
        [InlineData(1280, 720, null, "720p")]
        [InlineData(1920, 720, null, "720p")]
        [InlineData(1920, 1080, "Interlaced", "1080i")]
        [InlineData(3840, 1080, "Progressive", "1080p")]
        [InlineData(3840, 2160, null, "uhd")]
        [InlineData(4096, 2160, null, "4k")]
        [InlineData(7680, 4320, null, "8k")]
        [InlineData(0, 1080, null, null)]
        public void DefinitionFollowsWidthWith720And1080HeightsWinning(int width, int height, string scanType, string expected)
        {
            Assert.Equal(expected, AnalyseHelper.GetDefinition(width, height, scanType));
        }

        [Fact]
        public void AnalysedFileTakesRuntimeLanguagesAndHdrFromItsStreams()
        {
            // A unique name under the temp folder keeps runs from sharing a file; the finally
            // block removes it.
            var file = Path.Combine(Path.GetTempPath(), "rules-analyse-" + System.Guid.NewGuid().ToString("N") + ".mkv");
            File.WriteAllText(file, "x");
            try
            {
                var details = new StreamDetails();
                details.Videos.Add(new StreamDetailsVideo { Width = "4096", Height = "1716", ColorDepth = "10", Duration = "1h30", Codec = "h264" });
                details.Audios.Add(new StreamDetailsAudio { Language = "fre", Channels = "6", Format = "AC-3" });
                details.Audios.Add(new StreamDetailsAudio { Language = "eng", Channels = "2", Format = "AAC" });
                details.Subtitles.Add(new StreamDetailsSubtitle { Language = "eng" });
                details.Subtitles.Add(new StreamDetailsSubtitle { Language = "fre" });
                details.Subtitles.Add(new StreamDetailsSubtitle { Language = "eng" });
                var reader = new FixedMediaInfo { Info = new Assets.Scripts.Helpers.AnalyseHelpers.FileInfo { StreamDetails = details } };

                var info = file.GetInfo(0, CultureInfo.GetCultureInfo("en-US"), reader);

                Assert.Equal("MKV", info.Container);
                // 1h30 is 90 minutes, so 5400 seconds.
                Assert.Equal(5400, info.Runtime);
                Assert.Equal("4k", info.VideoDefinition);
                Assert.Equal("HDR", info.HDR);
                // 4096 / 1716 ≈ 2.387, shown as 2.39:1.
                Assert.Equal("2.39:1", info.VideoAspectRatio);
                Assert.Equal("FR, EN", info.AudioLanguages);
                // The repeated eng subtitle appears once, and stream codes come out as upper-case
                // two-letter codes.
                Assert.Equal("EN, FR", info.Subtitles);
                Assert.Equal("6", info.AudioChannels);
                Assert.Equal(TechnicalInfoTypeEnum.ByAnalyse, info.TechnicalInfoType);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
