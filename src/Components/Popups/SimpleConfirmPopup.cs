/*
 * A yes/no confirmation popup. Refresh rebuilds both button handlers so each runs its optional
 * callback and then destroys the popup, and it gives initial focus to No. CancelEvent prefers
 * OnCancel and falls back to OnNo. WaitForClose lets a coroutine wait until the popup is
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Components;
using Assets.Scripts.Components.NavigationHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Popups
{
	public class SimpleConfirmPopup : MonoBehaviour
	{
		public Text Title;

		public Text Disclaimer;

		public Button YesButton;

		public Button NoButton;

		public UnityEngine.Events.UnityAction OnYes;

		public UnityEngine.Events.UnityAction OnNo;

		public UnityEngine.Events.UnityAction OnCancel;

		private bool _isDisposed;

		private void Start()
		{
			Refresh();
		}

		/// <summary>
		/// Callbacks are added as listeners here, so callbacks assigned after Start need another
		/// Refresh call to take effect.
		/// </summary>
		public void Refresh()
		{
			YesButton.onClick = new Button.ButtonClickedEvent();
			if (OnYes != null)
			{
				YesButton.onClick.AddListener(OnYes);
			}
			// DestroyThis is added after the callback, so the callback runs first.
			YesButton.onClick.AddListener(DestroyThis);
			NoButton.onClick = new Button.ButtonClickedEvent();
			if (OnNo != null)
			{
				NoButton.onClick.AddListener(OnNo);
			}
			NoButton.onClick.AddListener(DestroyThis);
			GetComponent<ViewComponent>().SelectedElement = NoButton.gameObject;
		}

		public void DestroyThis()
		{
			Object.Destroy(base.gameObject);
		}

		private void OnDestroy()
		{
			_isDisposed = true;
		}

		private void Update()
		{
		}

		public void CancelEvent()
		{
			// CancelEvent only runs a callback and does not destroy the popup itself.
			if (OnCancel != null)
			{
				OnCancel();
			}
			else if (OnNo != null)
			{
				OnNo();
			}
		}

		public IEnumerator WaitForClose()
		{
			// Checks once per frame and ends after OnDestroy has set the flag.
			while (!_isDisposed)
			{
				yield return null;
			}
		}
	}
}
