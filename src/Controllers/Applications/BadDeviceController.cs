/*
 * Shows the bad-device panel on start and handles a two-press exit: the first Cancel shows a
 * warning and opens a four-second window, and a second Cancel inside that window calls OnExit.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Business;

namespace Assets.Scripts.Controllers.Applications
{
    public class BadDeviceController : AbstractApplicationController
    {
        public GameObject BadDevicePrefab;
        private bool FirstCancel;
        private float lifetime = 4.0f;

        private void Start()
        {
            //Instancie l'element
            GameObject usb = GUIHelper.Instanciate(BadDevicePrefab, Canvas);
            //Met a jour le text avec le nom du device
            usb.GetComponentInChildren<BadDeviceComponent>().Devicename = "Lumora Box UHD";

            setCanvasRaycasterActive(RootController.Instance.IsMouseEnabled);
        }

        void Update()
        {
            // lifetime counts down the seconds left in the confirmation window, and once it
            // reaches zero the armed state is cleared. Example: Cancel at 0 s arms it, Cancel at 3
            // s exits, but Cancel at 5 s only arms it again.
            if (lifetime > 0.0f)
            {
                lifetime -= Time.deltaTime;
            }
            else if(FirstCancel)
            {
                FirstCancel = false;
            }

            if (Input.GetButtonDown("Cancel") && OnExit != null)
            {
                if (FirstCancel)
                {
                    OnExit();
                }
                else
                {
                    FirstCancel = true;
                    NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.ExitAppli"), NotificationType.Error);
                    lifetime = 4.0f;
                }
            }
        }

        public override void setCanvasRaycasterActive(bool enable)
        {
            Canvas.GetComponent<GraphicRaycaster>().enabled = enable;
        }
    }
}
