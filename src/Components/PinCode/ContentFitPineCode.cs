/*
 * Sizes two sibling layout panels once at startup. The pin buttons panel gets three quarters of
 * its own height as its width. That width is capped so the other panel keeps at least 440 units,
 * or 360 when the host is under 639 wide.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.PinCode
{
	public class ContentFitPineCode : MonoBehaviour
	{
		public GameObject PinButtonsLayout;

		public GameObject TextPlusButtonsLayout;

		private IEnumerator Start()
		{
			// Waits one frame so RectTransform sizes reflect the finished layout.
			yield return null;
			int textSize = 440;
			float width = GetComponent<RectTransform>().rect.width;
			if (width < 639f)
			{
				textSize = 360;
			}
			float buttonsSize = PinButtonsLayout.GetComponent<RectTransform>().rect.height * 0.75f;
			// Example: a width of 600 gives textSize 360, and a button height of 400 gives 300.
			// Since 600 - 300 < 360, the buttons shrink to 240.
			if (width - buttonsSize < (float)textSize)
			{
				buttonsSize = width - (float)textSize;
			}
			PinButtonsLayout.GetComponent<LayoutElement>().preferredWidth = buttonsSize;
			TextPlusButtonsLayout.GetComponent<LayoutElement>().preferredWidth = width - buttonsSize;
		}
	}
}
