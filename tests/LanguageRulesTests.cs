/*
 * Registers a small in-memory dictionary for the eo culture and checks what
 * LocalizationComponent.TranslateText returns for present, missing and malformed keys. It then
 * checks that LanguageLoader.SetCultureInfo falls back to English.
 */
using System.Globalization;
using Assets.Scripts.Components;
using Assets.Scripts.Framework;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Translations: "Group.Key" texts come from the language file of the culture, and whatever
    /// is missing falls back to the key itself or to English.
    /// </summary>
    [Collection("Engine")]
    public class LanguageRulesTests
    {
        /// <summary>
        /// Two Value entries share the Id Title. The test expects the first one's Text to win, and
        /// both [br] and [BR] to become a newline.
        /// </summary>
        private const string Xml =
            "<Dictionary CultureName=\"eo\" EnglishName=\"Esperanto\">" +
            "<Value Id=\"Title\" Text=\"Saluton[br]mondo\" Short=\"Sal[BR]\"/>" +
            "<Value Id=\"Title\" Text=\"Second copy\"/>" +
            "</Dictionary>";

        [Fact]
        public void TextComesFromTheFirstValueWithLineBreaksAndMissingTextsShowTheirKey()
        {
            var dictionary = new RessourceLanguageDictionnary(Xml);
            dictionary.Load();
            var culture = CultureInfo.GetCultureInfo(dictionary.CultureName);
            LanguageDictionary.RegisterDictionary(culture, dictionary);

            Assert.Equal("Saluton\nmondo", LocalizationComponent.TranslateText(culture, "Title.Text"));
            Assert.Equal("Sal\n", LocalizationComponent.TranslateText(culture, "Title.Short"));
            // A missing attribute, a missing group, a text with no dot and a culture with no
            // registered dictionary all come back as the text passed in.
            Assert.Equal("Title.Missing", LocalizationComponent.TranslateText(culture, "Title.Missing"));
            Assert.Equal("Other.Text", LocalizationComponent.TranslateText(culture, "Other.Text"));
            Assert.Equal("Not a key", LocalizationComponent.TranslateText(culture, "Not a key"));
            Assert.Equal("Title.Text", LocalizationComponent.TranslateText(CultureInfo.GetCultureInfo("xh-ZA"), "Title.Text"));
        }

        [Fact]
        public void ACultureWithoutALanguageFileFallsBackToEnglish()
        {
            // The global culture is saved and restored so the switch to en-US does not reach other
            // tests.
            var before = LanguageContext.Instance.Culture;
            try
            {
                LanguageLoader.SetCultureInfo(CultureInfo.GetCultureInfo("xh-ZA"));

                Assert.Equal("en-US", LanguageContext.Instance.Culture.Name);
            }
            finally
            {
                LanguageContext.Instance.Culture = before;
            }
        }
    }
}
