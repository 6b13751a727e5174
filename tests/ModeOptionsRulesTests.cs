/*
 * Sets the business singleton's CurrentBehaviour and the configuration's offline flag, creates
 * each Options item from its class name and asks whether it is visible. The visible names are
 * returned joined by spaces. The finally block calls ResetBehaviour and restores the offline flag.
 */
using System;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Options menu items that a behaviour mode hides: ReadOnly the settings and the cache and
    /// support items, Integrator the settings and what leaves the collection; Administrator shows
    /// what Standard shows; offline hides what needs the server or the cloud.
    /// </summary>
    [Collection("Engine")]
    public class ModeOptionsRulesTests
    {
        private static readonly string[] Options = { "Settings", "Disconnect", "SwitchCollection", "CacheManager", "ContactSupport", "RestrictMode" };

        private static string Visible(RenvetecBehaviourModeEnum mode, bool offline)
        {
            var business = RulesTestEnvironment.Business;
            var configuration = RulesTestEnvironment.Configuration;
            bool offlineBefore = configuration.IsOffline;
            try
            {
                business.GetType().GetProperty("CurrentBehaviour").SetValue(business, mode);
                configuration.IsOffline = offline;
                return string.Join(" ", Options.Where(name =>
                {
                    // Class names are built as MenuBarOptions.<name>Option, so every entry in
                    // Options needs a class with that name.
                    object option = Activator.CreateInstance(RulesTestEnvironment.Internal("Assets.Scripts.Business.MenuBarOptions." + name + "Option"));
                    // IsVisible returns a Func<bool>, which is called at once here. Every option
                    // is passed the same context and item.
                    return ((Func<bool>)RulesTestEnvironment.Call(option, "IsVisible", MenuBarContextsEnum.MenuView, MenuBarItemsEnum.CollectionStat))();
                }));
            }
            finally
            {
                RulesTestEnvironment.Call(business, "ResetBehaviour");
                configuration.IsOffline = offlineBefore;
            }
        }

        [Fact]
        public void EachModeHidesItsOptions()
        {
            string all = string.Join(" ", Options);
            Assert.Equal(all, Visible(RenvetecBehaviourModeEnum.Standard, false));
            Assert.Equal(all, Visible(RenvetecBehaviourModeEnum.Administrator, false));
            // Expected strings follow the order of Options, since Where keeps it.
            Assert.Equal("Disconnect SwitchCollection RestrictMode", Visible(RenvetecBehaviourModeEnum.ReadOnly, false));
            Assert.Equal("CacheManager ContactSupport RestrictMode", Visible(RenvetecBehaviourModeEnum.Integrator, false));
            Assert.Equal("Disconnect RestrictMode", Visible(RenvetecBehaviourModeEnum.Standard, true));
        }
    }
}
