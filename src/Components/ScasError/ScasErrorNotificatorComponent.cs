/*
 * Shows a banner with the number of media Scas errors, reading
 * ZappitiController.MediaScasErrorCount about once a second. ShowScasLoader opens the error list
 * through the controller. RestrictModeComponent, in the same file, adds two key-sequence catchers
 * that switch the business mode to Integrator or Standard.
 */
using UnityEngine;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using UnityEngine.UI;

namespace Assets.Scripts.Components.ScasError
{
    public class ScasErrorNotificatorComponent : MonoBehaviour
    {
        public GameObject Container;
        public Text text;
        /// <summary>
        /// Seconds gathered since the last poll. It is reset to zero after each check.
        /// </summary>
        private float CurrTime;

        void Start()
        {
            // The banner stays hidden, showing the loading text, until the first poll finds a
            // non-zero count.
            Container.SetActive(false);

            text.text = LocalizationComponent.TranslateText("MainToScrap.Loading");
        }

        public void ShowScasLoader()
        {
            ZappitiController.Instance.ScasErorLoaderShow();
        }

        void Update()
        {
            CurrTime += Time.deltaTime;
            // Skips polling until more than one second has built up in CurrTime.
            if (CurrTime <= 1f)
                return;

            int mediaScasErrorCount = ZappitiController.Instance.MediaScasErrorCount;

            Container.SetActive(false);

            if (mediaScasErrorCount != 0)
            {
                Container.SetActive(true);
                // The translated text receives the error count as its format argument.
                text.text = string.Format(LocalizationComponent.TranslateText("MainToScrap.Text"),
                    mediaScasErrorCount);
            }
            else
            {
                Container.SetActive(false);
            }

            CurrTime = 0;
        }
    }
}

namespace Assets.Scripts.Components.RestrictMode
{
    public class RestrictModeComponent : MonoBehaviour
    {
        void Start()
        {
            InitAdminCodeCatchers();
        }

        /// <summary>
        /// Each KceeHelper gets its own key sequence and a fresh UnityEvent. Entering that sequence
        /// runs the listener, which changes ZappitiBusiness's current mode.
        /// </summary>
        void InitAdminCodeCatchers()
        {
            KceeHelper integratorCco = gameObject.AddComponent<KceeHelper>();
            integratorCco.keycodes = KceeHelper.GetIntegratorCode();
            integratorCco.onKc = new UnityEngine.Events.UnityEvent();
            integratorCco.onKc.AddListener(delegate { ZappitiBusiness.Instance.ChangeCurrentMode(RenvetecBehaviourModeEnum.Integrator); });

            KceeHelper standardCco = gameObject.AddComponent<KceeHelper>();
            standardCco.keycodes = KceeHelper.GetStandardCode();
            standardCco.onKc = new UnityEngine.Events.UnityEvent();
            standardCco.onKc.AddListener(delegate { ZappitiBusiness.Instance.ChangeCurrentMode(RenvetecBehaviourModeEnum.Standard); });

        }
    }
}
