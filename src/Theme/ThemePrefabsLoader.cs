/*
 * Resolves prefab names for buttons, borders and shadows from the ApplicationUIPrefabs JSON
 * resource. Each getter finds the entry for the menu code, then the requested variant within it.
 * If the menu entry is missing, the result falls back to the "Any" menu's "Any" variant. If only
 * the variant is missing, it falls back to the same menu's "Any" variant. Null comes back when the
 * fallback entry is also absent.
 */
using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using UnityEngine;
using Renvetec.Api.Common;

namespace Assets.Scripts.Theme
{
    class ThemePrefabsLoader
    {
        public static string GetButtonPrefab(MenuCode menuCode, string variant)
        {
            // Not cached: each call reads and deserializes the whole file again. A missing
            // resource makes json null, and the .text access then throws.
            var json = Resources.Load("Prefabs/ApplicationUIPrefabs") as TextAsset;
            var uiPrefabs = JsonReader.Deserialize<ApplicationUIPrefabs>(json.text);
            
            // SingleOrDefault throws if two entries share this menu code, so menu codes must be
            // unique in each list.
            var possiblePrefabs = uiPrefabs.ButtonPrefabs.Where(k => k.MenuCode == menuCode.ToString()).SingleOrDefault();

            if (possiblePrefabs == null)
            {
                return Fallback(uiPrefabs.ButtonPrefabs);
            }

            var possiblePrefab = possiblePrefabs.MenuVariants.Where(k => k.VariantName == variant).SingleOrDefault();

            if (possiblePrefab == null)
            {
                // For example, menu Home with variant Dark absent resolves to Home's "Any"
                // variant, not the global "Any" menu. It gives null if Home has no "Any" variant.
                return Fallback(uiPrefabs.ButtonPrefabs, menuCode.ToString());
            }

            return possiblePrefab.PrefabName;
        }
        public static string GetBorderPrefab(MenuCode menuCode, string variant)
        {
            var json = Resources.Load("Prefabs/ApplicationUIPrefabs") as TextAsset;
            var uiPrefabs = JsonReader.Deserialize<ApplicationUIPrefabs>(json.text);
            
            var possiblePrefabs = uiPrefabs.BorderPrefabs.Where(k => k.MenuCode == menuCode.ToString()).SingleOrDefault();

            if (possiblePrefabs == null)
            {
                return Fallback(uiPrefabs.BorderPrefabs);
            }

            var possiblePrefab = possiblePrefabs.MenuVariants.Where(k => k.VariantName == variant).SingleOrDefault();

            if (possiblePrefab == null)
            {
                return Fallback(uiPrefabs.BorderPrefabs, menuCode.ToString());
            }

            return possiblePrefab.PrefabName;
        }

        public static string GetShadowPrefab(MenuCode menuCode, string variant)
        {
            var json = Resources.Load("Prefabs/ApplicationUIPrefabs") as TextAsset;
            var uiPrefabs = JsonReader.Deserialize<ApplicationUIPrefabs>(json.text);
            
            var possiblePrefabs = uiPrefabs.ShadowPrefabs.Where(k => k.MenuCode == menuCode.ToString()).SingleOrDefault();

            if (possiblePrefabs == null)
            {
                return Fallback(uiPrefabs.ShadowPrefabs);
            }

            var possiblePrefab = possiblePrefabs.MenuVariants.Where(k => k.VariantName == variant).SingleOrDefault();

            if (possiblePrefab == null)
            {
                return Fallback(uiPrefabs.ShadowPrefabs, menuCode.ToString());
            }

            return possiblePrefab.PrefabName;
        }

        /// <summary>
        /// An empty or whitespace menuCode selects the "Any" menu entry. Within the chosen entry
        /// only the "Any" variant is taken, so an entry lacking it yields null.
        /// </summary>
        private static string Fallback(List<ApplicationUIPrefab> applicationUIPrefabs, string menuCode = "")
        {
            var possiblePrefabs = applicationUIPrefabs.Where(k => k.MenuCode == (string.IsNullOrWhiteSpace(menuCode) ? "Any" : menuCode)).SingleOrDefault();

            if (possiblePrefabs == null)
            {
                return null;
            }

            return possiblePrefabs.MenuVariants.Where(k => k.VariantName == "Any").SingleOrDefault()?.PrefabName;
        }
    }
}
