/*
 * Puts a hand-made Settings on the business singleton and runs its CleanFolderDuplicates through
 * reflection. It then checks which folders remain and restores the earlier settings afterwards.
 */
using System;
using Renvetec.Api.Common;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Library folders received from the server: a folder listed twice with the same location
    /// and credentials is kept once, in first-seen order.
    /// </summary>
    [Collection("Engine")]
    public class LibrarySettingsRulesTests
    {
        [Fact]
        public void DuplicateFoldersAreDroppedButFoldersDifferingInAnyFieldStay()
        {
            var business = RulesTestEnvironment.Business;
            var settingsProperty = business.GetType().GetProperty("Settings");
            var before = settingsProperty.GetValue(business);
            var id = Guid.NewGuid();
            // moviesAgain repeats every field of movies and driveAgain repeats drive's Path and
            // StorageId, so both must go. moviesOtherUser differs only by UserName and otherDrive
            // only by StorageId, so both stay.
            var movies = new Folder { Path = @"\\nas\movies", Host = "nas", UserName = "bob", Type = FolderType.Movies };
            var moviesAgain = new Folder { Path = @"\\nas\movies", Host = "nas", UserName = "bob", Type = FolderType.Movies };
            var moviesOtherUser = new Folder { Path = @"\\nas\movies", Host = "nas", UserName = "eve", Type = FolderType.Movies };
            var drive = new Folder { Path = "Movies", StorageId = id };
            var otherDrive = new Folder { Path = "Movies", StorageId = Guid.NewGuid() };
            var driveAgain = new Folder { Path = "Movies", StorageId = id };
            try
            {
                var settings = new Settings { Folders = new[] { movies, moviesAgain, moviesOtherUser, drive, otherDrive, driveAgain } };
                settingsProperty.SetValue(business, settings);

                RulesTestEnvironment.Call(business, "CleanFolderDuplicates");

                // Comparing whole arrays also checks that the survivors keep their first-seen
                // order.
                Assert.Equal(new[] { movies, moviesOtherUser, drive, otherDrive }, settings.Folders);
            }
            finally
            {
                settingsProperty.SetValue(business, before);
            }
        }
    }
}
