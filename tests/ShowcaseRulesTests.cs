/*
 * Checks which module entries the Options menu shows by building a bare showcase home on a fresh
 * GameObject. It is made of a disabled controller set as the singleton through its private static
 * _instance field, a showcase component with a view, a focused module and a showcased module, and
 * Settings on the shared business object. Visible sets the showcase's focus area by reflection and
 * asks each entry's option whether it is visible. The finally block undoes each piece of global
 * state so later tests in the Engine collection see the originals.
 */
using System;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Business.MenuBarOptions;
using Assets.Scripts.Components;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers.Applications;
using Renvetec.Api.Common;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Which module entries the Options menu offers: only in the showcase home's variation and
    /// outside read-only, the module entries while a module has the focus, the showcased module's
    /// while the showcase has it, and removing from Continue watching only when that is the
    /// showcased module.
    /// </summary>
    [Collection("Engine")]
    public class ShowcaseRulesTests
    {
        /// <summary>
        /// Used to reach the components' private instance fields by reflection.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        /// <summary>
        /// Each name is both the prefix of an option class (name + "Option") and a MenuBarItemsEnum
        /// member, so Visible builds both from one string.
        /// </summary>
        private static readonly string[] Entries = { "DisableModule", "MoveModule", "SelectShowcasedModule", "AddModule", "ResetModules", "DeleteFromNextModule" };
        /// <summary>
        /// A static field, which is why it is read and written with a null target.
        /// </summary>
        private static readonly FieldInfo ControllerInstance = typeof(ZappitiController).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);

        [Fact]
        public void ModuleEntriesShowOnTheShowcaseHomeWhereTheFocusIs()
        {
            var business = RulesTestEnvironment.Business;
            var settings = business.GetType().GetProperty("Settings");
            var behaviour = business.GetType().GetProperty("CurrentBehaviour");
            var settingsBefore = settings.GetValue(business);
            var controllerBefore = ControllerInstance.GetValue(null);
            var host = new GameObject("ShowcaseRules");
            try
            {
                var controller = host.AddComponent<ZappitiController>();
                // Disabled so Unity sends it no Update calls while it only fills the singleton
                // slot.
                controller.enabled = false;
                ControllerInstance.SetValue(null, controller);
                var showcase = host.AddComponent<ShowcaseMenuComponent>();
                ShowcaseMenuComponent.Instance = showcase;
                showcase.View = host.AddComponent<ViewComponent>();
                // The view's selection is set to the host so that it is not null.
                showcase.View.SelectedElement = host;
                showcase.ShowcaseModuleReference = host.AddComponent<ShowcaseModuleComponent>();
                var module = host.AddComponent<ScrollListElementModules>();
                module.Model = new ModulesElement { Module = new ModuleButton() };
                // The last focused module element is private state, so it is injected by
                // reflection. Its model carries a ModuleButton.
                typeof(ShowcaseMenuComponent).GetField("_lastModuleElementFocused", Private).SetValue(showcase, module);
                // The variation is stored as the enum's name, and only Showcase turns the module
                // entries on.
                settings.SetValue(business, new Settings { MainMenuVariation = MainMenuVariation.Showcase.ToString() });

                // With the modules focused, every entry shows except DeleteFromNextModule.
                Assert.Equal(new[] { "DisableModule", "MoveModule", "SelectShowcasedModule", "AddModule", "ResetModules" }, Visible(showcase, AreaFocus.Modules));
                Assert.Equal(new[] { "SelectShowcasedModule" }, Visible(showcase, AreaFocus.Showcase));
                // Giving the showcased module a menu named NextMenu is what makes
                // DeleteFromNextModule appear under the showcase focus.
                typeof(ShowcaseModuleComponent).GetField("_menu", Private).SetValue(showcase.ShowcaseModuleReference, new Menu { Name = MenuName.NextMenu });
                Assert.Equal(new[] { "SelectShowcasedModule", "DeleteFromNextModule" }, Visible(showcase, AreaFocus.Showcase));

                // The behaviour enum is parsed from the property's own type. In ReadOnly no module
                // entry shows, and ResetBehaviour restores the behaviour before the next check.
                behaviour.SetValue(business, Enum.Parse(behaviour.PropertyType, "ReadOnly"));
                Assert.Empty(Visible(showcase, AreaFocus.Modules));
                RulesTestEnvironment.Call(business, "ResetBehaviour");

                // With the Slider variation nothing shows for either focus.
                settings.SetValue(business, new Settings { MainMenuVariation = MainMenuVariation.Slider.ToString() });
                Assert.Empty(Visible(showcase, AreaFocus.Modules));
                Assert.Empty(Visible(showcase, AreaFocus.Showcase));
            }
            finally
            {
                // Called again here so a failed assertion between setting ReadOnly and the reset
                // cannot leave the business read-only.
                RulesTestEnvironment.Call(business, "ResetBehaviour");
                settings.SetValue(business, settingsBefore);
                ShowcaseMenuComponent.Instance = null;
                UnityEngine.Object.DestroyImmediate(host);
                // The previous controller is put back only after the host and its components are
                // destroyed.
                ControllerInstance.SetValue(null, controllerBefore);
            }
        }

        private static string[] Visible(ShowcaseMenuComponent showcase, AreaFocus focus)
        {
            typeof(ShowcaseMenuComponent).GetField("_currentAreaFocus", Private).SetValue(showcase, focus);
            // Where keeps the order of Entries, so the expected arrays are written in that order.
            return Entries.Where(entry =>
            {
                var option = (IMenuBarOption)Activator.CreateInstance(RulesTestEnvironment.Internal("Assets.Scripts.Business.MenuBarOptions." + entry + "Option"));
                // IsVisible returns a delegate, which the trailing () invokes at once; the context
                // is always MainMenuModules here.
                return option.IsVisible(MenuBarContextsEnum.MainMenuModules, Enum.Parse<MenuBarItemsEnum>(entry))();
            }).ToArray();
        }
    }
}
