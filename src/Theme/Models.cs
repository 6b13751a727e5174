/*
 * Plain data types for layouts (named definitions with a type and a list of name/value entries)
 * and for themes (per-menu backgrounds, synopsis vertical positions and showcase selector
 * multipliers). They hold no logic: every member is an auto-property with a public getter and
 * setter, so whatever fills them decides the values, and nothing here checks for null lists or
 * arrays.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Assets.Scripts.Theme
{
    public class LayoutFile
    {
        public List<LayoutDefinition> Layout { get; set; }
    }

    public class LayoutDefinition
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public List<LayoutData> Data { get; set; }
    }

    public class LayoutData 
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }

    internal class ThemeDefinition
    {
        public string Name { get; set; }
        /// <summary>
        /// Each entry pairs a menu code with a background name; nothing here enforces one entry per
        /// menu code.
        /// </summary>
        public ThemeDefinitionBackground[] Backgrounds { get; set; }
        public SynopsisProperties MovieSynopsis { get; set; }
        public SynopsisProperties TvShowSynopsis { get; set; }
        public ShowcaseProperties ShowcaseMenu { get; set; }


    }

    public class SynopsisProperties
    {
        public string VerticalPosition { get; set; }
    }

    public class ShowcaseProperties
    {
        public float ShowcaseSelectorPixelPerUnitMultiplier { get; set; }
        public float ModulesSelectorPixelPerUnitMultiplier { get; set; }
    }

    internal class ThemeDefinitionBackground
    {
        public string MenuCode { get; set; }

        public string Background { get; set; }
    }
}
