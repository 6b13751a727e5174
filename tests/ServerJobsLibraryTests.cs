/*
 * Runs library reads and edits against a MediaServerFixture. A new fixture is created for each
 * test instance and disposed through IDisposable. Client functions are called by name through
 * server.Client<T>, with T the result type to expect. The Guid fields pick fixed items of the
 * example library. Titles reads a menu the way the views do, turning its buttons into their texts,
 * so each change is checked by reading it back and not only by the write's own result.
 */
using System;
using System.Linq;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs that read and change the library, signed in on the example library's "Home"
    /// collection: each through ZappitiClient's request, read back the way the views read it.
    /// </summary>
    [Collection("Engine")]
    public class ServerJobsLibraryTests : IDisposable
    {
        private static readonly Guid HarbourLights = new Guid("43863188-8728-4f58-b086-4d7366b5400f");
        private static readonly Guid PaperKites = new Guid("e4f43109-6522-43e6-86e6-f77572ded3dc");
        private static readonly Guid Season2 = new Guid("dfc7da88-da4b-4780-8b85-1d2671a54892");
        private static readonly Guid StormLog = new Guid("e4646eff-83a4-4973-9199-b7893a3f541d");
        private static readonly Guid Dawn = new Guid("edf7eadf-f73c-4851-9cbb-2eb442c6a021");
        private static readonly Guid Favourites = new Guid("4612bea4-9996-4d87-95aa-70b98b101945");

        private readonly MediaServerFixture server = new MediaServerFixture();

        public void Dispose()
        {
            this.server.Dispose();
        }

        /// <summary>
        /// menu is an object because GetMenu is called both with a MenuName and with a Guid (a
        /// button, a group or a season). Parental control defaults to off, so only the test that
        /// passes true is filtered.
        /// </summary>
        private string[] Titles(object menu, bool isParentalControlActive = false)
        {
            var result = this.server.Client<MenuResult>("GetMenu", menu, MenuType.Default, isParentalControlActive);
            return result.Menu.Buttons.Select(b => b.Text).ToArray();
        }

        private Media Media(Guid id)
        {
            return this.server.Client<MediaResult>("GetMedia", id).MediaInfo;
        }

        [Fact]
        public void HomeMenuByNameOpensTheMoviesMenuById()
        {
            // The main menu is asked for by name. Its first button, "Movies" per the first
            // assertion, then opens the Movies list by its Id.
            var home = this.server.Client<MenuResult>("GetMenu", MenuName.MainMenu, MenuType.Slide, false).Menu;

            Assert.Equal(new[] { "Movies", "TV shows", "Collection", "A to Z", "Recently added", "Sagas", "Favourites", "Family night", "New category" }, home.Buttons.Select(b => b.Text));
            // Sequences are compared element by element, so the order of the titles is part of the
            // rule.
            Assert.Equal(new[] { "Harbour Lights", "Paper Kites", "The Long Orbit", "The Long Orbit: Return" }, this.Titles(home.Buttons[0].Id));
        }

        [Fact]
        public void MediaDetailsCarryPeopleAndTechnicalInfo()
        {
            var media = this.Media(HarbourLights);

            Assert.Equal("Harbour Lights", media.Title);
            Assert.Equal(new[] { "Maren Holt", "Ivo Castell" }, media.Actors);
            Assert.Equal(new[] { "Ada Brenner" }, media.Directors);
            Assert.Equal(SeenState.Seen, media.SeenState);
            Assert.Equal(6240, media.TechnicalInfo.Runtime);
        }

        [Fact]
        public void MarkingAnEpisodeSeenIsReadBack()
        {
            // The change is confirmed twice: by the call's ErrorCode and by reading the episode
            // again.
            var result = this.server.Client<SetSeenStateResult>("ChangeState", StormLog, SeenState.Seen, false);

            Assert.Equal(ErrorCode.Success, result.ErrorCode);
            Assert.Equal(SeenState.Seen, this.Media(StormLog).SeenState);
        }

        [Fact]
        public void SearchFindsMoviesByTitle()
        {
            var result = this.server.Client<SearchResult>("Search", "orbit", SearchType.Movie);

            // Single() requires exactly one result group for a Movie search. Both titles
            // containing "Orbit" come back in it, even though the search text is lower case.
            Assert.Equal(new[] { "The Long Orbit", "The Long Orbit: Return" }, result.Items.Single().values.Select(v => v.Title));
        }

        [Fact]
        public void NewGroupHoldsWhatIsAddedAndLosesWhatIsRemoved()
        {
            // CreateGroup takes its first member along with the title. The returned GroupId then
            // works as a menu id, so Titles lists the members in the order they were added.
            var created = this.server.Client<PutGroupResult>("CreateGroup", "Kites and lights", PaperKites);
            this.server.Client<PutGroupResult>("AddToGroup", created.GroupId, HarbourLights);
            Assert.Equal(new[] { "Paper Kites", "Harbour Lights" }, this.Titles(created.GroupId));

            this.server.Client<PutGroupResult>("RemoveFromGroup", created.GroupId, PaperKites);
            // After the removal the new group is listed for Paper Kites but not for Harbour
            // Lights, which it still holds. So the list for a media leaves out the groups it is
            // already in.
            Assert.Equal(new[] { "The Long Orbit", "Kites and lights" }, this.server.Client<AllGroupResult>("GetAllActivatedGroups", PaperKites).ListGroup.Select(g => g.Title));
            Assert.Equal(new[] { "The Long Orbit" }, this.server.Client<AllGroupResult>("GetAllActivatedGroups", HarbourLights).ListGroup.Select(g => g.Title));
        }

        [Fact]
        public void CategoriesLinkedToAMediaReplaceItsOldOnes()
        {
            // The two existing categories, in this order, before any links change.
            Assert.Equal(new[] { "Favourites", "Family night" }, this.server.Client<CategoriesResult>("GetCategories").ListOfCategories.Select(c => c.Name));

            // The read-back holds only Favourites, which shows this call sets the whole list of
            // links for the media.
            this.server.Client<EditCategoryLinksResult>("SetAssociatedCategories", PaperKites, new[] { Favourites });

            Assert.Equal(new[] { Favourites }, this.server.Client<ItemCategoriesResult>("GetAssociatedCategories", PaperKites, ItemType.Movie).AssociatedCategories);
        }

        [Fact]
        public void ParentalControlHidesMediaNotAllowedForChildren()
        {
            // With parental control on, the Movies menu shows only titles allowed for children.
            Assert.Equal(new[] { "Harbour Lights", "Paper Kites" }, this.Titles(MenuName.Movies, true));

            this.server.Client<SetAllowedForChildrenResult>("UpdateAllowForChildrenValue", PaperKites, false);

            Assert.Equal(new[] { "Harbour Lights" }, this.Titles(MenuName.Movies, true));
            // Without the filter all four movies still show, so the flag only hides media and
            // removes nothing.
            Assert.Equal(4, this.Titles(MenuName.Movies).Length);
        }

        [Fact]
        public void EditedMediaIsReadBack()
        {
            // The media is read, edited in place and sent back whole, so fields left alone go back
            // as they were read.
            var media = this.Media(PaperKites);
            media.Title = "Paper Kites (extended)";
            media.Actors = new[] { "Lia Fontane" };

            Assert.Equal(ErrorCode.Success, this.server.Client<ErrorCodeResult>("SaveEditMedia", media).ErrorCode);
            var read = this.Media(PaperKites);
            Assert.Equal("Paper Kites (extended)", read.Title);
            Assert.Equal(new[] { "Lia Fontane" }, read.Actors);
        }

        [Fact]
        public void DeletedEpisodeLeavesItsSeason()
        {
            // After deletion GetMedia answers with ErrorCode.Failed rather than throwing, and the
            // season's menu lists only the remaining episodes.
            Assert.Equal(ErrorCode.Success, this.server.Client<DeleteItemResult>("Delete", Dawn, DeleteType.Media).ErrorCode);

            Assert.Equal(ErrorCode.Failed, this.server.Client<MediaResult>("GetMedia", Dawn).ErrorCode);
            Assert.Equal(new[] { "Spare Bulbs", "The Storm Log" }, this.Titles(Season2));
        }
    }
}
