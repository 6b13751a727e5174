using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Custom button used as a tab; the selection marker shows which tab is the current one,
    /// whatever has the focus.
    /// </summary>
    public class CustomTabButton : CustomButton
    {
        [SerializeField]
        private GameObject _tabSelection;

        public void SetTabSelection(bool isSelected)
        {
            _tabSelection.SetActive(isSelected);
        }
    }
}
