/*
 * Closes the application while the Escape key is held, checking once per frame.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class QuitOnEscape : MonoBehaviour
    {	
        void Update()
        {
            if(Input.GetKey(KeyCode.Escape) == true)
            Application.Quit();
        }

    }
}
