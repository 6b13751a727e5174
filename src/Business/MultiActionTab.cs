/*
 * Settable data only: a header and icon, flags for visible choices and default tab, UiElement
 * actions and a callback that takes a choice string.
 */
using System;
using Assets.Scripts.Components.Elements;

namespace Assets.Scripts.Business
{
    public class MultiActionTab
    {
        public string Header { get; set; }
        public string Icon { get; set; }
        public bool IsChoicesVisible { get; set; }
        public Action<string> OnSelectChoiceAction { get; set; }
        public UiElement[] ActionElements { get; set; }
        public bool IsDefaultTab { get; set; }
    }
}
