/*
 * A MonoBehaviour whose Start and Update methods are both empty, so it does nothing.
 */
using UnityEngine;
using UnityEngine.Video;

namespace Assets.Scripts.Components.HelperScreens
{
    public class HelpConfigRenvetecComponent : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
