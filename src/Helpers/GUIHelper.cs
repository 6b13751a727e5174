/*
 * Instantiates prefabs and bare UI objects under a parent and loads Resources assets by theme.
 * Each themed load looks under the current theme's folder and falls back to the "Default" theme.
 * Load failures come back as null instead of exceptions.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    internal class GUIHelper
    {
        /// <summary>
        /// Theme folder name used whenever the current theme lacks an asset.
        /// </summary>
        const string Default = "Default";
        /// <summary>
        /// A null prefab gives null. Parent must be non-null.
        /// </summary>
        public static GameObject Instanciate(GameObject prefab, GameObject parent)
        {
            if (prefab == null)
            {
                return null;
            }
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            // Passing false keeps the prefab's local position, rotation and scale, which UI
            // layouts rely on.
            go.transform.SetParent(parent.transform, false);
            return go;
        }
        /// <summary>
        /// Returns default(T) for a null prefab. Otherwise it returns GetComponent&lt;T&gt; on the
        /// new instance.
        /// </summary>
        public static T Instanciate<T>(GameObject prefab, GameObject parent)
        {
            if (prefab == null)
            {
                return default(T);
            }
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            go.transform.SetParent(parent.transform, false);
            return go.GetComponent<T>();
        }

        /// <summary>
        /// Creates an empty UI object with a RectTransform and CanvasRenderer, already placed under
        /// the parent.
        /// </summary>
        public static GameObject Instanciate(GameObject parent)
        {
            GameObject target = new GameObject();
            target.AddComponent<RectTransform>();
            target.AddComponent<CanvasRenderer>();
            target.transform.SetParent(parent.transform, false);
            return target;
        }

        /// <summary>
        /// Looks in Themes/&lt;AssetsPackageName&gt;/Prefabs and then Themes/Default/Prefabs. It
        /// returns null when both miss, and also when reading the theme throws, which is logged.
        /// </summary>
        public static GameObject GetThemedPrefab(string prefab)
        {
            string path = String.Empty;
            try
            {
                path = string.Format("Themes/{0}/Prefabs/{1}", Business.ZappitiBusiness.Instance.ThemeSettings.AssetsPackageName, prefab);
                var go = Resources.Load<GameObject>(path);
                if (go == null)
                {
                    path = string.Format("Themes/{0}/Prefabs/{1}", Default, prefab);
                    go = Resources.Load<GameObject>(path);
                }
                return go;
            }
            catch (Exception)
            {
                Debug.Log("Unable to find " + path);
                return null;
            }
        }
        public static TextAsset GetThemedTextAsset(string textAsset)
        {
            string path = String.Empty;
            try
            {
                // The theme folder here comes from Settings.Theme, not from
                // ThemeSettings.AssetsPackageName as in GetThemedPrefab.
                path = string.Format("Themes/{0}/ThemeSettings/{1}", Business.ZappitiBusiness.Instance.Settings.Theme, textAsset);
                var obj = Resources.Load<TextAsset>(path);
                if (obj == null)
                {
                    path = string.Format("Themes/{0}/ThemeSettings/{1}", Default, textAsset);
                    obj = Resources.Load<TextAsset>(path);
                }
                return obj;
            }
            catch (Exception)
            {
                Debug.Log("Unable to find " + path);
                return null;
            }

        }
        public static TextAsset[] GetThemedTextAssets()
        {
            string path = String.Empty;
            try
            {
                path = string.Format("Themes/{0}/ThemeSettings", Business.ZappitiBusiness.Instance.Settings.Theme);
                var obj = Resources.LoadAll<TextAsset>(path);
                // An empty theme folder also falls back to Default, not only a null result.
                if (obj == null || obj.Length == 0)
                {
                    path = string.Format("Themes/{0}/ThemeSettings", Default);
                    obj = Resources.LoadAll<TextAsset>(path);
                }
                return obj;
            }
            catch (Exception)
            {
                Debug.Log("Unable to find " + path);
                return null;
            }

        }

        /// <summary>
        /// Loads from Resources/Prefabs with no theme lookup and no fallback.
        /// </summary>
        public static GameObject GetPrefab(string prefab)
        {
            string path = String.Empty;
            try
            {
                path = string.Format("Prefabs/{0}", prefab);
                var go = Resources.Load<GameObject>(path);
                return go;
            }
            catch (Exception)
            {
                Debug.Log("Unable to find " + path);
                return null;
            }
        }
    }
}
