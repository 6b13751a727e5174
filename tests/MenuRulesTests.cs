/*
 * Hosts a disabled ZappitiController and a menu component on one GameObject, and calls the menu's
 * SortButtons and the controller's UpdateButton directly. The first test registers the controller
 * as the static singleton before setting its Filters, and restores the earlier singleton
 * afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Controllers.Applications;
using Renvetec.Api.Common;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The order and filter a menu shows its buttons in (MenuComponent.SortButtons): the server's
    /// order is taken as the name order, and the seen-state filter keeps a button unless its state
    /// is switched off; and the place that a changed button comes back at.
    /// </summary>
    [Collection("Engine")]
    public class MenuRulesTests
    {
        /// <summary>
        /// Reflection handle on the private static singleton field.
        /// </summary>
        private static readonly FieldInfo ControllerInstance = typeof(ZappitiController).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);

        [Fact]
        public void NameOrderIsTheServersOrderAndTheFilterLeavesOutTheStatesSwitchedOff()
        {
            var before = ControllerInstance.GetValue(null);
            var host = new GameObject("MenuRules");
            try
            {
                var controller = host.AddComponent<ZappitiController>();
                controller.enabled = false;
                ControllerInstance.SetValue(null, controller);
                // Seen is switched off and Unseen on, while Ongoing has no entry at all. Apple,
                // which is Ongoing, is still shown, so a state without an entry is kept.
                controller.Filters = new Dictionary<string, bool> { { SeenState.Seen.ToString(), false }, { SeenState.Unseen.ToString(), true } };
                var menu = host.AddComponent<PageMenuComponent>();
                menu.Menu = new Menu
                {
                    Buttons = new[]
                    {
                        new Button { Text = "Zebra", SeenState = SeenState.Unseen, Rating100 = 50 },
                        new Button { Text = "Apple", SeenState = SeenState.Ongoing, Rating100 = 90 },
                        new Button { Text = "Mango", SeenState = SeenState.Seen, Rating100 = 70 },
                    },
                };

                // ByNameDESC still yields Apple before Zebra, because the server's order is taken
                // as the name order; Mango is left out as Seen.
                menu.SortMethod = "ByNameDESC";
                menu.SortButtons();
                Assert.Equal(new[] { "Apple", "Zebra" }, menu.CurrentOrdering.Select(b => b.Text));

                // With Seen switched on, all three show, and ByRatingDESC orders them by 90, 70
                // and 50.
                menu.SortMethod = "ByRatingDESC";
                controller.Filters[SeenState.Seen.ToString()] = true;
                menu.SortButtons();
                Assert.Equal(new[] { "Apple", "Mango", "Zebra" }, menu.CurrentOrdering.Select(b => b.Text));
            }
            finally
            {
                Object.DestroyImmediate(host);
                ControllerInstance.SetValue(null, before);
            }
        }

        /// <summary>
        /// A changed episode comes back (ZappitiController.UpdateButton) at the place of its
        /// number, so a season's list keeps its episode order.
        /// </summary>
        [Fact]
        public void AChangedEpisodeKeepsItsPlaceInTheSeason()
        {
            var host = new GameObject("EpisodeRules");
            try
            {
                var controller = host.AddComponent<ZappitiController>();
                controller.enabled = false;
                var menu = host.AddComponent<PerspectiveMenuComponent>();
                menu.enabled = false;
                // Each episode is sent back with its number, 1 to 3. After every call the list
                // must still read 2x01, 2x02, 2x03, so the changed button lands at its number's
                // place.
                var episodes = new[] { "2x01", "2x02", "2x03" };
                menu.Menu = new Menu { Code = MenuCode.Episodes, Buttons = episodes.Select(e => new Button { Id = System.Guid.NewGuid(), Episode = e }).ToArray() };

                for (int number = 1; number <= episodes.Length; number++)
                {
                    // The replacement carries the existing Id, so it stands for the same episode.
                    controller.UpdateButton(new Button { Id = menu.Menu.Buttons.Single(b => b.Episode == episodes[number - 1]).Id, Episode = episodes[number - 1] }, menu, number);
                    Assert.Equal(episodes, menu.Menu.Buttons.Select(b => b.Episode));
                }
            }
            finally
            {
                Object.DestroyImmediate(host);
            }
        }
    }
}
