/*
 * Exposes an error Text and a device name field, and quits the application when its OnSubmit
 * handler runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class BadDeviceComponent : MonoBehaviour
    {
        public Text msgError;
        public string Devicename;
        public void Start()
        {

        }

        public void OnSubmit()
        {
            Application.Quit();
        }

        public void About()
        {

        }

        public void Acquire()
        {

        }
    }
}
