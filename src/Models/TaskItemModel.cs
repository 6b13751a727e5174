/*
 * Progress record for a client task: id, info text, current and maximum values, its UI element,
 * and the Canceled flag that ClientTask.Cancel sets.
 */
using Assets.Scripts.Components.Elements;

namespace Assets.Scripts.Models
{
    public class TaskItemModel
    {
        public string Id { get; set; }
        public string Info { get; set; }
        public int ValueActuel { get; set; }
        public int ValueMax { get; set; }
        public UiElement UiElement { get; set; }
        public bool Canceled { get; set; }
    }
}
