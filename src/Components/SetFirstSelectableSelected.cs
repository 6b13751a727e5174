/*
 * A component with empty Start and Update methods that does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components
{
    public class SetFirstSelectableSelected : MonoBehaviour {

        void Start()
        {
        }

        void Update()
        {
        }
    }
}
