using System.Collections.Generic;

namespace Assets.Scripts.Theme
{
    /// <summary>
    /// Represents uiPrefabs.xml (= list of prefabs used in application)
    /// </summary>
    internal class ApplicationUIPrefabs
    {
        
        /// <summary>
        /// List of available button prefabs for each menu
        /// </summary>
        public List<ApplicationUIPrefab> ButtonPrefabs { get; set; }

        /// <summary>
        /// List of available background prefabs for each menu
        /// </summary>
        public List<ApplicationUIPrefab> BorderPrefabs { get; set; }


        /// <summary>
        /// List of available shadow prefabs for each menu
        /// </summary>
        public List<ApplicationUIPrefab> ShadowPrefabs { get; set; }
    }

    /// <summary>
    /// Represent a list of prefab for a specific menu
    /// Each prefab has a name (representing icon, position in menu etc)
    /// </summary>
    public class ApplicationUIPrefab
    {
        /// <summary>
        /// Apk name of the various menu (example: ShowcaseMenu, TVShowControllerView...)
        /// </summary>
        public string MenuCode { get; set; }

        /// <summary>
        /// List of all available variants for Menu (Musics, Movies,...)
        /// </summary>
        public List<ApplicationUIPrefabMenuVariant> MenuVariants { get; set; }
    }

    /// <summary>
    /// Represent the various variants of a ApplicationUIPrefab
    /// (example: if ApplicationUIPrefab is ShowcaseMenu, variant can be MUSICS,
    /// MOVIES, TVSHOWS...)
    /// </summary>
    public class ApplicationUIPrefabMenuVariant
    {
        /// <summary>
        /// Variant name for a ApplicationUIPrefab
        /// </summary>
        public string VariantName { get; set; }

        /// <summary>
        /// Name of the prefabs associated with VariantName
        /// </summary>
        public string PrefabName { get; set; }
    }
}
