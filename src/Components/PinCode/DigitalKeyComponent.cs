/*
 * Binds an on-screen key button to a callback so each click reports the key's InputEnum value, and
 * sets the visible label.
 */
using System;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.PinCode
{
	public class DigitalKeyComponent : MonoBehaviour
	{
		public Button Button;

		public Text Label;

        private Action<InputEnum> _onPress;

        private InputEnum _key;

		public void Init(Action<InputEnum> OnPressAction, InputEnum key, string label)
		{
			_onPress = OnPressAction;
			_key = key;
			Label.text = label;
            // Replacing the click event drops listeners from earlier Init calls or the inspector,
            // so calling Init again does not make one click fire twice.
            Button.onClick = new Button.ButtonClickedEvent();
			Button.onClick.AddListener(OnClick);
        }

		public void OnClick()
		{
			// Clicks before Init, or with a null callback, do nothing.
			if (_onPress != null)
			{
				_onPress(_key);
			}
		}
	}
}
