/*
 * Turns on StopRaycast on the TouchReceiverButton that RequireComponent guarantees on the same
 * object, once at Start.
 */
using UnityEngine;

namespace Assets.Scripts.Components.PopupComponents
{
	[RequireComponent(typeof(TouchReceiverButton))]
	public class BlockActionBehindPopUp : MonoBehaviour
	{
		private TouchReceiverButton _touchReceiverButton;

		private void Awake()
		{
			_touchReceiverButton = GetComponent<TouchReceiverButton>();
		}

		private void Start()
		{
			_touchReceiverButton.StopRaycast = true;
		}

		private void OnDestroy()
		{
		}
	}
}
