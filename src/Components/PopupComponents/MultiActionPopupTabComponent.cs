/*
 * Displays one tab of a multi-action popup. Init stores the tab data and its owner. Start loads
 * the tab's icon sprite from an asset bundle. SetTabActive swaps the background and icon colours
 * between the active and inactive look.
 */
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.PopupComponents
{
	public class MultiActionPopupTabComponent : MonoBehaviour
	{
		public Button OnClickButton;

		public Image IconImage;

		public Image TabBackground;

		private bool _isInit;

		private MultiActionPopup _parent;

		public MultiActionTab TabData { get; private set; }

		public void Init(MultiActionTab multiActionTab, MultiActionPopup parent)
		{
			TabData = multiActionTab;
			_parent = parent;
			_isInit = true;
		}

		private void Start()
		{
			// A tab that was never initialised has no TabData, and it destroys its own GameObject.
			if (!_isInit)
			{
				Object.Destroy(base.gameObject);
			}
			StartCoroutine(LoadSprite());
		}

		private IEnumerator LoadSprite()
		{
			Sprite loadedSprite = null;
			yield return StartCoroutine(ZappitiBusiness.Instance.GetSpriteFromBundle(TabData.Icon, (Sprite sprite) => loadedSprite = sprite));
			// The icon keeps its previous sprite when the bundle lookup returns nothing.
			if (loadedSprite != null)
			{
				IconImage.sprite = loadedSprite;
			}
		}

		public void SetTabActive(bool isActive)
		{
			// An active tab gets a light grey background and a dark grey icon. An inactive tab
			// gets a fully transparent background and a light grey icon.
			TabBackground.color = isActive ? new Color32(229, 229, 229, 255) : new Color32(0, 0, 0, 0);
			IconImage.color = isActive ? new Color32(91, 91, 91, 255) : new Color32(229, 229, 229, 255);
		}
	}
}
