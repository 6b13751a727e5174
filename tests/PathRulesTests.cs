/*
 * Checks the static path helpers on AbstractPathHelper and the folder lookup of the helper that
 * PathHelperFactory creates. It also runs the business GetHash on a disc folder made under the
 * temp path.
 */
using System;
using System.Collections;
using System.IO;
using Assets.Scripts.Helpers.PathHelpers;
using Renvetec.Api.Common;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Library paths: removable drives are stored relative to the drive, database paths find
    /// their configured folder, and disc folders are handled through their largest file.
    /// </summary>
    [Collection("Engine")]
    public class PathRulesTests
    {
        /// <summary>
        /// Drive letters and the /Volumes/&lt;disk&gt;, /storage/&lt;id&gt; and
        /// /mnt/media_rw/&lt;card&gt; roots are stripped, and the rest uses backslashes. A path
        /// under none of them comes back unchanged.
        /// </summary>
        [Theory]
        [InlineData(@"E:\Movies\A", @"Movies\A")]
        [InlineData("/Volumes/Disk/Movies/A", @"Movies\A")]
        [InlineData("/storage/1234-ABCD/Movies", "Movies")]
        [InlineData("/mnt/media_rw/sdcard1/Movies/A", @"Movies\A")]
        [InlineData("/home/user/Movies", "/home/user/Movies")]
        public void RemovableDrivePathIsStoredRelativeToTheDriveRoot(string path, string expected)
        {
            Assert.Equal(expected, AbstractPathHelper.ConvertAmoviblePathToDatabasePath(path));
        }

        [Fact]
        public void DatabasePathFindsItsFolderByStorageIdOrByUncPrefix()
        {
            var business = RulesTestEnvironment.Business;
            var settingsProperty = business.GetType().GetProperty("Settings");
            var settingsBefore = settingsProperty.GetValue(business);
            // A removable folder is matched by the <StorageId> prefix of the path. The two shares
            // differ only in that one name is a prefix of the other.
            var removable = new Folder { StorageId = Guid.NewGuid(), Path = "Movies" };
            var shareA = new Folder { Path = @"\\srv\a" };
            var shareAb = new Folder { Path = @"\\srv\ab\" };
            try
            {
                settingsProperty.SetValue(business, new Settings { Folders = new[] { removable, shareA, shareAb } });
                var helper = PathHelperFactory.Create();

                Assert.Same(removable, helper.GetFolderFromDatabasePath("<" + removable.StorageId + @">\Film.mkv"));
                // \\srv\ab\Film.mkv must map to shareAb and not shareA, even though it begins with
                // \\srv\a. Matching is case-sensitive, so \\SRV gives null, as do an unknown
                // StorageId and a path under no folder.
                Assert.Same(shareAb, helper.GetFolderFromDatabasePath(@"\\srv\ab\Film.mkv"));
                Assert.Same(shareA, helper.GetFolderFromDatabasePath(@"\\srv\a\Film.mkv"));
                Assert.Null(helper.GetFolderFromDatabasePath(@"\\SRV\a\Film.mkv"));
                Assert.Null(helper.GetFolderFromDatabasePath("<" + Guid.NewGuid() + @">\Film.mkv"));
                Assert.Null(helper.GetFolderFromDatabasePath("/local/Film.mkv"));
            }
            finally
            {
                settingsProperty.SetValue(business, settingsBefore);
            }
        }

        [Fact]
        public void DiscFolderIsHashedThroughItsLargestFile()
        {
            var disc = Path.Combine(Path.GetTempPath(), "rules-disc-" + Guid.NewGuid().ToString("N"));
            var videoTs = Directory.CreateDirectory(Path.Combine(disc, "VIDEO_TS")).FullName;
            try
            {
                // The 300000-byte VOB is the largest of the three files, so it must be the one
                // chosen for the disc. Its bytes come from Random seeded with 1, so every run
                // writes the same content.
                File.WriteAllBytes(Path.Combine(videoTs, "VTS_01_0.IFO"), new byte[100]);
                var largest = Path.Combine(videoTs, "VTS_01_1.VOB");
                var bytes = new byte[300000];
                new Random(1).NextBytes(bytes);
                File.WriteAllBytes(largest, bytes);
                File.WriteAllBytes(Path.Combine(videoTs, "VTS_01_2.VOB"), new byte[200000]);

                Assert.Equal(largest, AbstractPathHelper.GetFilepathInStructureIso(disc));
                Assert.NotNull(Hash(largest));
                // Hashing the disc folder must give the hash of that largest file.
                Assert.Equal(Hash(largest), Hash(disc));
            }
            finally
            {
                Directory.Delete(disc, true);
            }
        }

        /// <summary>
        /// GetHash returns an IEnumerator and reports through a callback. Here it is run to the end
        /// by MoveNext alone, without engine frames, and result stays null if the callback is never
        /// called.
        /// </summary>
        private static string Hash(string path)
        {
            string result = null;
            var run = (IEnumerator)RulesTestEnvironment.Call(RulesTestEnvironment.Business, "GetHash", path, (Action<string>)(r => result = r));
            while (run.MoveNext())
            {
            }

            return result;
        }
    }
}
