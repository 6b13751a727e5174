using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers.Applications;
using Renvetec.Api.Common;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The order and filter a menu shows its buttons in (MenuComponent.SortButtons): the server's
    /// order is taken as the name order, and the seen-state filter keeps a button unless its state
    /// is switched off.
    /// </summary>
    [Collection("Engine")]
    public class MenuRulesTests
    {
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

                menu.SortMethod = "ByNameDESC";
                menu.SortButtons();
                Assert.Equal(new[] { "Apple", "Zebra" }, menu.CurrentOrdering.Select(b => b.Text));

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
    }
}
