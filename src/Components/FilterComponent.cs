/*
 * Connects three watched-state toggles and their panel to the application's filter. Each toggle
 * change passes the state's name and its new on/off value to ZappitiController, and the Tick
 * methods flip the toggles from code.
 */
using System.Runtime.CompilerServices;
using Assets.Scripts.Controllers.Applications;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;

namespace Assets.Scripts.Components
{
    public class FilterComponent : MonoBehaviour
    {

        #region Public Members
        public Toggle SeenToggle;
        public Toggle UnseenToggle;
        public Toggle OngoingToggle;
        public GameObject TogglePanel;
        #endregion

        #region Events
        public void ShowTogglesPanel()
        {
            TogglePanel.SetActive(!TogglePanel.activeSelf);
        }
        public void SeenValueChanged()
        {
            // Skipped when no controller instance exists, so the toggle changes but no filter is
            // applied.
            if (ZappitiController.Instance != null)
                ZappitiController.Instance.OnFilterChanged(SeenState.Seen.ToString(), SeenToggle.isOn);
        }

        public void UnseenValueChanged()
        {
            if (ZappitiController.Instance != null)
                ZappitiController.Instance.OnFilterChanged(SeenState.Unseen.ToString(), UnseenToggle.isOn);
        }

        public void OngoingValueChanged()
        {
            if (ZappitiController.Instance != null)
                ZappitiController.Instance.OnFilterChanged(SeenState.Ongoing.ToString(), OngoingToggle.isOn);
        }
        #endregion

        #region UserFunctions
        /// <summary>
        /// Setting isOn raises the toggle's onValueChanged event, so any handler bound to it runs
        /// just as it would for a click.
        /// </summary>
        public void TickSeen()
        {
            SeenToggle.isOn = !SeenToggle.isOn;
        }
        public void TickUnseen()
        {
            UnseenToggle.isOn = !UnseenToggle.isOn;
        }
        public void TickOngoing()
        {
            OngoingToggle.isOn = !OngoingToggle.isOn;
        }

        /// <summary>
        /// Returns the panel's own active flag, not whether the panel is visible in the hierarchy.
        /// </summary>
        public bool isActive()
        {
            return TogglePanel.activeSelf;
        }
        #endregion


        #region Methods

        // Update is called once per frame
        void Update()
        {

        }
        #endregion
    }
}
