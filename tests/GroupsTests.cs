using System;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Groups and sagas from the Options menu, against the media server stand-in: the group
    /// chooser and the namer, a group's members and picture, and the Sagas menu's groups.
    /// </summary>
    [Collection("Player")]
    public class GroupsTests
    {
        [Fact]
        public void AMovieJoinsANewGroupThatTheSagasMenuLists()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            Assert.Contains("Choose a group\n> New group\n  The Long Orbit\n", Screens(session.Send(Lines("Submit", "Right", Option(18)))));
            Assert.Contains("Group created", session.Send("Submit", "type Kites", "Return", "Down", "Submit"));
            Assert.Contains("> The Long Orbit\n  Kites\n", Screens(session.Send(Lines("Cancel", Rights(5), "Submit"))));
        }

        /// <summary>
        /// The chooser offers a new group, then the group chosen last, then the other groups that
        /// the movie may join; a new group named as one that exists adds the movie to that group.
        /// </summary>
        [Fact]
        public void TheChooserOffersTheLastGroupFirstAndATakenNameJoinsThatGroup()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            session.Send(Lines("Submit", "Right", Option(18), "Submit", "type Kites", "Return", "Down", "Submit"));
            string chooser = Screens(session.Send(Lines("Left", Option(18))));
            Assert.Contains("Choose a group\n> New group\n  Kites\n  The Long Orbit\n", chooser);

            string joined = session.Send("Submit", "type The Long Orbit", "Return", "Down", "Submit");
            Assert.Contains("Added to the group The Long Orbit", joined);
            Assert.Contains("> The Long Orbit\n  The Long Orbit: Return\n  Harbour Lights\n", Screens(session.Send(Lines("Cancel", Rights(5), "Submit", "Submit"))));
        }

        /// <summary>
        /// In a group, a member becomes its picture; the saga picture needs a member of a saga, and
        /// its chooser takes one of the saga's pictures; a member leaves the group, and the group
        /// that it empties leaves the Sagas menu.
        /// </summary>
        [Fact]
        public void AGroupsMemberBecomesItsPictureOrLeavesIt()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            session.Send(Lines("Submit", "Right", Option(18), "Submit", "type Kites", "Return", "Down", "Submit"));
            Assert.Contains("> Paper Kites\n", Screens(session.Send(Lines("Cancel", Rights(5), "Submit", "Right", "Submit"))));
            Assert.Contains("No saga for this media", session.Send(Option(18)));
            Assert.Contains("Picture set", session.Send(Option(19)));
            Assert.Contains("Removed from the group", session.Send(Option(21)));
            Assert.Contains("> The Long Orbit\n  [field]", Screens(session.Send("Cancel")));

            string chooser = Screens(session.Send(Lines("Submit", Option(18))));
            Assert.Equal(2, chooser.Split("From a file").Length - 1);
            string chosen = Screens(session.Send("Right", "Submit"));
            Assert.DoesNotContain("From a file", chosen.Substring(chosen.LastIndexOf("---", StringComparison.Ordinal)));
        }

        /// <summary>
        /// A group of the Sagas menu is renamed from its title (an empty name is refused), then
        /// deleted.
        /// </summary>
        [Fact]
        public void AGroupIsRenamedAndDeleted()
        {
            using PlayerSession session = PlayerSession.SignedIn();
            string namer = Screens(session.Send(Lines(Rights(5), "Submit", Option(9))));
            Assert.Contains("Rename the group\n> [field] The Long Orbit\n", namer);
            Assert.Contains("The group could not be renamed\n> The Long Orbit\n", Screens(session.Send(Lines(Enumerable.Repeat("Backspace", 14).ToArray(), "Return", "Down", "Submit"))));
            Assert.Contains("Group renamed\n> The Long Orbits\n", Screens(session.Send(Lines(Option(9), "type s", "Return", "Down", "Submit"))));
            string deleted = Screens(session.Send(Option(10)));
            Assert.DoesNotContain("The Long Orbits", deleted.Substring(deleted.LastIndexOf("---", StringComparison.Ordinal)));
        }

        /// <summary>The Options menu opened and its item that many steps down chosen.</summary>
        internal static string[] Option(int downs)
        {
            return Lines("Options", Enumerable.Repeat("Down", downs).ToArray(), "Submit");
        }

        internal static string[] Rights(int count)
        {
            return Enumerable.Repeat("Right", count).ToArray();
        }

        internal static string[] Lines(params object[] parts)
        {
            return parts.SelectMany(part => part as string[] ?? new[] { (string)part }).ToArray();
        }

        internal static string Screens(string printed)
        {
            return printed.Replace("\r", string.Empty);
        }
    }
}
