/*
 * Holds the scene references for a multi-action popup and forwards its own destruction to the
 * MultiActionPopup that owns it. The close button starts hidden.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.PopupComponents
{
	public class MultiActionPopupComponent : MonoBehaviour
	{
		public GameObject MultiActionPopupTabPrefab;

		public GameObject TabContainer;

		public GameObject ButtonContainer;

		public GameObject ActionAndChoiceSeparator;

		public TriggerSelectableComponent OnLeft;

		public TriggerSelectableComponent OnRight;

		public Text Header;

		public GameObject CloseButton;

		public MultiActionPopup Parent;

        private void Start()
        {
            CloseButton.SetActive(false);
        }

        /// <summary>
        /// Clears ButtonContainer through its ClearChilds extension; TabContainer is not touched.
        /// </summary>
        public void ClearChilds()
		{
			ButtonContainer.ClearChilds();
		}

		private void OnDestroy()
		{
			// Parent is called without a null check, so it must be assigned before this object is
			// destroyed.
			Parent.OnDestroy();
		}
	}
}
