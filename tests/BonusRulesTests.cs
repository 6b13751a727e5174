using System;
using System.Globalization;
using System.Reflection;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Youtube;
using Assets.Scripts.Framework;
using Renvetec.Api.Common;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The score of a video found for a title's bonus videos (SearchBonusComponent): a category
    /// term and a word of the title are needed, an excluded term scores nothing, and each term,
    /// title word and the year add one.
    /// </summary>
    [Collection("Engine")]
    public class BonusRulesTests
    {
        private const string Xml =
            "<Dictionary CultureName=\"ia\" EnglishName=\"Interlingua\">" +
            "<Value Id=\"BonusSearchTerms\" Bloopers=\"bloopers,gag reel\" ExcludedTerms=\"review\"/>" +
            "</Dictionary>";

        [Fact]
        public void AVideoScoresWithACategoryTermAndATitleWordUnlessAnExcludedTermIsIn()
        {
            var dictionary = new RessourceLanguageDictionnary(Xml);
            dictionary.Load();
            var culture = CultureInfo.GetCultureInfo(dictionary.CultureName);
            LanguageDictionary.RegisterDictionary(culture, dictionary);
            var rate = typeof(SearchBonusComponent).GetMethod("CalculateRating", BindingFlags.NonPublic | BindingFlags.Static);
            Func<string, int> score = title => (int)rate.Invoke(null, new object[] { new[] { "Harbour Lights" }, new DateTime(2011, 9, 14), title, culture, YoutubeBonusType.Bloopers });

            Assert.Equal(5, score("Harbour Lights (2011) bloopers and gag reel"));
            Assert.Equal(2, score("Harbour bloopers"));
            Assert.Equal(0, score("Harbour Lights (2011) bloopers review"));
            Assert.Equal(0, score("Harbour Lights (2011) trailer"));
            Assert.Equal(0, score("The bloopers of 2011"));
        }
    }
}
