/*
 * An empty MonoBehaviour whose Start and Update methods do nothing.
 */
using UnityEngine;

namespace Assets.Scripts.Components.HelperScreens
{
    public class HelpConfigFolderComponent : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
