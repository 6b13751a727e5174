using UnityEngine;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// Context menu view opened with the Options key. ButtonSource is what the menu was opened on:
    /// a Button, a selected showcase model, or the menu or showcase component itself.
    /// </summary>
    public class ContextMenuComponent : MonoBehaviour
    {
        public object ButtonSource { get; set; }
    }
}
