/*
 * Provides a scene-wide singleton component that holds prefab references set in the Inspector and
 * loads more prefabs and sprites by path from Resources through coroutines that return results
 * through callbacks. Loaded prefabs are kept in a name-keyed dictionary, so each one is requested
 * from Resources once. InstanciateAssetBundleView chains that prefab load with instantiation under
 * a parent and returns a component of the requested type. Awake must run before any loader starts,
 * because it creates the dictionaries.
 */
using Assets.Scripts.Helpers;

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
    public class Prefabs : MonoBehaviour
    {
        /// <summary>
        /// Maps a resource path to its loaded prefab; a failed load is stored as null, so later
        /// requests for that path return null without loading again.
        /// </summary>
        private Dictionary<string, GameObject> _cachedPrefabs;
        private Dictionary<string, Sprite> _cachedSprites;

        public GameObject ZappitiExplorerController;
        public GameObject ZappitiMediaCenterController;
        public GameObject BadDeviceController;
        public GameObject UpdateController;
        public GameObject PopupValue;
        public GameObject PopupHeader;
        public GameObject ScreenSaver;
        public GameObject AnimatedBackground;
        public GameObject Notifications;
        public GameObject ShareWith;

        private static Prefabs _instance;

        public static Prefabs Instance
        {
            get
            {
                return _instance;
            }
        }

        void Awake()
        {
            // Set without checking for an existing instance, so if several Prefabs components
            // wake, the last one becomes Instance; before any Awake the property returns null.
            _instance = this;
            _cachedPrefabs = new Dictionary<string, GameObject>();
            _cachedSprites = new Dictionary<string, Sprite>();
        }

        /// <summary>
        /// Callers must run this with StartCoroutine; onResult gets the prefab when loading
        /// finishes, or null if Resources has no GameObject at that path. A null onResult ends the
        /// coroutine without loading anything.
        /// </summary>
        public IEnumerator GetPrefabFromAssetBundle(string prefabName, Action<GameObject> onResult)
        {
            if (onResult == null)
            {
                yield break;
            }

            GameObject prefab = null;
            if (!_cachedPrefabs.ContainsKey(prefabName))
            {
                var assetBundleRequest = Resources.LoadAsync<GameObject>(prefabName);

                yield return assetBundleRequest;

                prefab = assetBundleRequest.asset as GameObject;
                if (prefab == null)
                {
                    Debug.LogError(string.Format("Unable to get prefab {0}.", prefabName));
                }

                // Checked again after the yield, because another coroutine for the same path may
                // have finished in the meantime, and Dictionary.Add would throw on the duplicate
                // key.
                if (!_cachedPrefabs.ContainsKey(prefabName))
                {
                    _cachedPrefabs.Add(prefabName, prefab);
                }
            }
            else
            {
                _cachedPrefabs.TryGetValue(prefabName, out prefab);
            }
            onResult(prefab);
        }

        /// <summary>
        /// Loads a Sprite by Resources path and calls onResult with it, or with null when no sprite
        /// is found; a null onResult ends the coroutine at once.
        /// </summary>
        public IEnumerator GetSpriteFromBundle(string spriteName, Action<Sprite> onResult)
        {
            if (onResult == null)
            {
                yield break;
            }

            Sprite sprite = null;
            if (!_cachedPrefabs.ContainsKey(spriteName))
            {
                var assetBundleRequest = Resources.LoadAsync<Sprite>(spriteName);

                yield return assetBundleRequest;

                sprite = assetBundleRequest.asset as Sprite;
                if (sprite == null)
                {
                    Debug.LogError(string.Format("Unable to get sprite {0}", spriteName));
                }

                if (sprite != null && sprite.texture.width + sprite.texture.height < 1024 && _cachedSprites.ContainsKey(spriteName))
                {
                    _cachedSprites.Add(spriteName, sprite);
                }
            }
            else
            {
                _cachedSprites.TryGetValue(spriteName, out sprite);
            }

            onResult(sprite);
        }

        public IEnumerator InstanciateAssetBundleView<T>(string identity, GameObject destinationParent, Action<T> onResult = null)
        {
            GameObject prefab = null;
            // Runs the prefab load as a nested coroutine and waits for it, so prefab has been set
            // by the callback before instantiation goes on.
            yield return StartCoroutine(GetPrefabFromAssetBundle(identity, delegate (GameObject result)
            {
                prefab = result;
            }));

            var instance = GUIHelper.Instanciate(prefab, destinationParent);
            if (instance == null)
            {
                Debug.LogError("Unable to instanciate " + identity);
                yield break;
            }

            // onResult is called only when both instantiation and GetComponent succeed; on either
            // failure an error is logged and the callback never fires, so callers must not wait on
            // it.
            var t = instance.GetComponent<T>();
            if (t == null)
            {
                Debug.LogError("Unable to Get Component " + typeof(T));
                yield break;
            }

            if (onResult != null)
            {
                onResult(t);
            }
        }
    }
}
