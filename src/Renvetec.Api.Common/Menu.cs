/*
 * Plain data for a menu and its Buttons array, which is null until set. It also holds ModuleButton
 * for main-menu module tiles, which carry a short Position and an Action instead of buttons.
 */
using System;

namespace Renvetec.Api.Common
{
    public class Menu
    {
        public Guid Id { get; set; }
        public MenuCode Code { get; set; }
        public MenuName Name { get; set; }
        public string Background { get; set; }
        public Button[] Buttons { get; set; }
    }

    /// <summary>
    /// A module tile of the showcase main menu.
    /// </summary>
    public class ModuleButton
    {
        public Guid Id { get; set; }
        public string Text { get; set; }
        public string Icon { get; set; }
        public short Position { get; set; }
        public ModuleActionType Action { get; set; }
        public bool IsLegacy { get; set; }
        public bool Showcasable { get; set; }
    }
}
