/*
 * Shows LoadingPrefab while LoadingItem.Compteur is nonzero and hides it at zero. Instance is only
 * set in Start, so items created earlier take effect at the Refresh there.
 */
using UnityEngine;

namespace Assets.Scripts.Components.UI
{
    public class LoadingSingleton : MonoBehaviour
    {
        private static LoadingSingleton _instance;
        public static LoadingSingleton Instance { get { return _instance; } }
        public GameObject LoadingPrefab;

        // Use this for initialization
        void Start()
        {
            _instance = this;
            Refresh();
        }

        // Update is called once per frame
        void Update()
        {
            
        }

        public void Refresh()
        {
            // Only an exact zero hides the prefab.
            if (LoadingItem.Compteur == 0)
            {
                LoadingPrefab.SetActive(false);
                return;
            }

            LoadingPrefab.SetActive(true);

        }
    }
}
