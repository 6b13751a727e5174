/*
 * Holds the Text showing a result tab's header; Start and Update are empty, so the text is set
 * from outside.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Search
{
    public class ResultTabComponent : MonoBehaviour
    {
        public Text HeaderValue;

        // Use this for initialization
        void Start()
        {
        }

        void Update()
        {
        }
    }
}
