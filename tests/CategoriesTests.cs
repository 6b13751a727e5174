using System;
using Xunit;
using static Tests.GroupsTests;

namespace Tests
{
    /// <summary>
    /// Custom categories from the Options menu, against the media server stand-in: the home menu's
    /// categories and its entry to create one, the name and icon popups, the placer, and a movie's
    /// categories.
    /// </summary>
    [Collection("Player")]
    public class CategoriesTests
    {
        [Fact]
        public void ANewCategoryIsNamedGivenAnIconAndShownOnTheHomeMenu()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("New category\n> [field] (Name of the category)\n", Screens(session.Send(Lines(Rights(8), Option(11)))));
            Assert.Contains("Icon of the category\n  Choose an icon\n> family\n  favourites\n  popcorn\n", Screens(session.Send("type Kids", "Return", "Down", "Submit")));
            string created = Screens(session.Send("Submit", "Down", "Submit"));
            Assert.Contains("Category created", created);
            Assert.Contains("  Favourites\n  Family night\n  Kids\n  New category\n", created);
        }

        /// <summary>
        /// A name that a category already has is refused.
        /// </summary>
        [Fact]
        public void ACategoryNameAlreadyTakenIsRefused()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            string refused = Screens(session.Send(Lines(Rights(8), Option(11), "type Favourites", "Return", "Down", "Submit", "Submit", "Down", "Submit")));
            Assert.Contains("The category could not be created", refused);
            Assert.Contains("  Favourites\n  Family night\n> New category\n", refused.Substring(refused.LastIndexOf("---", StringComparison.Ordinal)));
        }

        /// <summary>
        /// A category is renamed (keeping its icon), moved before the one ahead of it, and deleted;
        /// a reset brings back the library's categories, and with the server stopped says it failed.
        /// </summary>
        [Fact]
        public void ACategoryIsRenamedMovedAndDeletedAndAResetBringsBackTheDefaults()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("Rename Favourites\n> [field] Favourites\n", Screens(session.Send(Lines(Rights(6), Option(8)))));
            Assert.Contains("Icon of Favourite\n", Screens(session.Send("Backspace", "Return", "Down", "Submit")));
            Assert.Contains("  Sagas\n  Favourite\n  Family night\n", Screens(session.Send("Down", "Submit")));

            Assert.Contains("  Sagas\n  Family night\n  Favourite\n", Screens(session.Send(Lines(Rights(7), Option(10), "LeftArrow"))));
            Assert.Contains("Category moved", session.Send("Submit"));

            string deleted = Screens(session.Send(Lines(Rights(6), Option(9), "Up", "Submit")));
            Assert.Contains("Category deleted", deleted);
            Assert.Contains("  Sagas\n  Favourite\n  New category\n", deleted);

            string reset = Screens(session.Send(Lines(Rights(6), Option(11), "Up", "Submit")));
            Assert.Contains("Categories reset", reset);
            Assert.Contains("  Sagas\n  Favourites\n  Family night\n  New category\n", reset);

            session.StopServer();
            Assert.Contains("The categories could not be reset", session.Send(Lines(Rights(6), Option(11), "Up", "Submit")));
        }

        /// <summary>
        /// A movie's categories list those that show it first; the one chosen then shows it.
        /// </summary>
        [Fact]
        public void AMovieLinkedToACategoryShowsInIt()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("Categories of the media\n  Choose the categories that show it\n> Family night\n  Favourites\n", Screens(session.Send(Lines("Submit", "Right", Option(17)))));
            Assert.Contains("Categories changed", session.Send("Right", "Submit", "Down", "Submit"));
            Assert.Contains("> Harbour Lights\n  Paper Kites\n", Screens(session.Send(Lines("Cancel", Rights(6), "Submit"))));
        }
    }
}
