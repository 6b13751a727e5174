/*
 * Describes one menu bar panel: its title, icon resource, items, and flags for initial focus and
 * contextual use.
 */
namespace Assets.Scripts.Models.MenuBar
{
    public class MenuBarPanelContext
    {
        public string Title { get; set; }
        public string IconResources { get; set; }
        public MenuBarItem[] Items { get; set; }
        public bool HasFocusOnStart { get; set; }
        public bool IsContextualPanel { get; set; }
    }
}
