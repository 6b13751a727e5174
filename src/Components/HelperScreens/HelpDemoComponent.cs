/*
 * A MonoBehaviour whose empty Start and Update give it no behavior.
 */
using UnityEngine;
using UnityEngine.Video;

namespace Assets.Scripts.Components.HelperScreens
{
    public class HelpDemoComponent : MonoBehaviour
    {
        void Start()
        {

        }

        void Update()
        {

        }
    }
}
