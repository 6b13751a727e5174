/*
 * Swaps the shared business object's Settings through reflection and checks that
 * NeoOptionsView.GetAvailableThemes offers only the "Default" key, first with an empty purchase
 * list, then with one holding "MediaCenter".
 */
using System.Linq;
using Assets.Scripts.Components.Settings;
using Renvetec.Api.Common;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The options tab offers a theme beyond Default only for a purchase it knows, and no purchase
    /// is ever made.
    /// </summary>
    [Collection("Engine")]
    public class SettingsRulesTests
    {
        [Fact]
        public void WithoutAKnownPurchaseOnlyTheDefaultThemeIsOffered()
        {
            var business = RulesTestEnvironment.Business;
            var settingsProperty = business.GetType().GetProperty("Settings");
            // Kept so the finally block can put it back even when an assertion fails, leaving the
            // business as other tests found it.
            var before = settingsProperty.GetValue(business);
            try
            {
                settingsProperty.SetValue(business, new Settings { PurchaseList = new string[0] });
                Assert.Equal(new[] { "Default" }, NeoOptionsView.GetAvailableThemes().Keys.ToArray());

                settingsProperty.SetValue(business, new Settings { PurchaseList = new[] { "MediaCenter" } });
                Assert.Equal(new[] { "Default" }, NeoOptionsView.GetAvailableThemes().Keys.ToArray());
            }
            finally
            {
                settingsProperty.SetValue(business, before);
            }
        }
    }
}
