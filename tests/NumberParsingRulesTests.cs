/*
 * Pins two parsers: the Compute extension on theme text and ParseRuntime.ParseRun on runtime text.
 */
using System.Globalization;
using System.Threading;
using Assets.Scripts.Framework;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Numbers read from theme files and runtimes read from media info.
    /// </summary>
    public class NumberParsingRulesTests
    {
        [Theory]
        [InlineData("1.5", 1.5f)]
        [InlineData("-12", -12f)]
        [InlineData("1,234.5", 1234.5f)]
        public void ThemeNumbersUseADecimalPointInEveryLocale(string text, float expected)
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // fr-FR uses a comma as its decimal mark. Passing these cases shows that Compute
                // reads the point and treats the comma as a group separator, as in 1,234.5.
                Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("fr-FR");
                Assert.Equal(expected, text.Compute());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Worked cases: 90 alone is minutes, 5400 s. In 1h30 the 30 is minutes, and in 1h30m15 the
        /// 15 is seconds, so 3600 + 1800 + 15 = 5415. Milliseconds, plain text and null give null.
        /// </summary>
        [Theory]
        [InlineData("90", 5400)]
        [InlineData("1h30", 5400)]
        [InlineData("1 h 20 min", 4800)]
        [InlineData("2h 5m 30s", 7530)]
        [InlineData("1h30m15", 5415)]
        [InlineData("45s", 45)]
        [InlineData("500ms", null)]
        [InlineData("n/a", null)]
        [InlineData(null, null)]
        public void RuntimeIsReadInSecondsWithBareNumbersTakingTheNextSmallerUnit(string runtime, int? expected)
        {
            Assert.Equal(expected, ParseRuntime.ParseRun(runtime));
        }
    }
}
