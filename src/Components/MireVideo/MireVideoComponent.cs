/*
 * Holds a fixed media URL prefix exposed through the static GetPrefix, plus instance fields for a
 * path, a root MireVideoElement and a focus-lost flag.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.MireVideo;
using Assets.Scripts.Controllers;
using UnityEngine;

namespace Assets.Scripts.Components.MireVideo
{
    public class MireVideoComponent : MonoBehaviour
    {
        private static string _prefix = "https://media-storage.example/";

        private string _path;

        private MireVideoElement _rootElement;

        private bool _applicationFocusLost;

        public static string GetPrefix()
        {
            return _prefix;
        }
    }
}
