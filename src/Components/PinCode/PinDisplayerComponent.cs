/*
 * Shows one PIN slot. A filled mark replaces the border once a digit is entered, and the border
 * colour switches between Selected and Normal to mark the slot awaiting input.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.PinCode
{
	public class PinDisplayerComponent : MonoBehaviour
	{
		public Image IsFilledImage;

		public Image BorderImage;

		public Selectable Selectable;

		public Color Selected;

		public Color Normal;

		private void Start()
		{
		}

		private void Update()
		{
		}

		public void SetFilled(bool isFilled)
		{
			IsFilledImage.gameObject.SetActive(isFilled);
			BorderImage.enabled = !isFilled;
		}

		public void SetActive(bool isActive)
		{
            BorderImage.color = isActive ? Selected : Normal;
		}
	}
}
