using System;

namespace Assets.Scripts
{
    /// <summary>
    /// Names one sprite field of ExplorerTheme, chosen in the inspector.
    /// </summary>
    [Serializable]
    public class ExplorerThemeProperty
    {
        public string Name;
    }
}
