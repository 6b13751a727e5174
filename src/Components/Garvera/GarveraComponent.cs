/*
 * Keeps a URL prefix in a static field and returns it from the static GetPrefix, so callers read
 * it without needing a component instance.
 */
using UnityEngine;

namespace Assets.Scripts.Components.Garvera
{
    public class GarveraComponent : MonoBehaviour
    {
        private static string _prefix = "https://cloudstorage.example/";

        #region Private fields and properties

        private string _path;
        private Business.Garvera.GarveraVideoElement _rootElement;
        private bool _applicationFocusLost;
        #endregion

        #region
        public static string GetPrefix()
        {
            return _prefix;
        }
        #endregion
    }
}
