using System;
using Assets.Scripts.Components.RescrapView;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What an identification searches for: the file's name with its separators made spaces and
    /// the excluded words taken out (or cut at the first of them), and for an episode the season
    /// and episode that the name gives in one of four forms.
    /// </summary>
    [Collection("Engine")]
    public class IdentifyRulesTests
    {
        [Theory]
        [InlineData("lighthouse keepers s02e04", "2", "4", "s02e04")]
        [InlineData("Keepers 3x012 or S03E12", "3", "12", "S03E12")]
        [InlineData("Keepers 1e05", "1", "5", "1e05")]
        [InlineData("Keepers - 1 05 - Fog", "1", "05", " - 1 05 - ")]
        public void TheSeasonAndEpisodeOfAFileNameAreFoundOnceInTheFirstFormThatGivesThem(string name, string season, string episode, string found)
        {
            var numbers = SeasonEpisodeNumber.ParseNumbers(name);

            Assert.Equal(new[] { season, episode, found }, new[] { numbers[0].Season, numbers[0].Episode, numbers[0].DataFound });
            Assert.Single(numbers);
            Assert.Empty(SeasonEpisodeNumber.ParseNumbers("Harbour Lights (2011)"));
        }

        [Fact]
        public void AFileNameBecomesItsSearchTitleWithoutTheExcludedWords()
        {
            var cleaner = Activator.CreateInstance(RulesTestEnvironment.Internal("Assets.Scripts.Components.RescrapView.TitleCleaner"));
            Func<string, bool, string, string> clean = (excluded, cutAtFirst, name) =>
            {
                RulesTestEnvironment.Call(cleaner, "InitExclusionList", excluded, cutAtFirst);
                return (string)RulesTestEnvironment.Call(cleaner, "CleanMovieTitle", name);
            };

            Assert.Equal("night ferry 2016", clean(null, false, "night.ferry_2016"));
            Assert.Equal("night ferry 2016", clean("720p [x264]", false, "night.ferry-720p.2016.x264"));
            Assert.Equal("night ferry", clean("720p x264", true, "night.ferry.720p.2016.x264"));
            Assert.Equal("night ferry 2016", clean("C++ H.264", false, "night.ferry.C++.H.264.2016"));
        }
    }
}
