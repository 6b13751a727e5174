/*
 * Collects a fixed-length numeric PIN from two sources. Digit buttons defined in Unity's input
 * manager are polled every frame, and on-screen key presses arrive through ReceiveDigitalPress.
 * Both paths funnel into ReactToPinPress, which fills the next slot and advances the index. When
 * the last slot is filled, the whole code is handed to the completion callback. Init must run
 * first, since Update does nothing until it has. PinReset clears the slots for a new entry.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.PinCode;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Assets.Scripts.Components.PinCode
{
	public class PinCodeComponent : Selectable
	{
		public GameObject PinDisplayerPrefab;

		public GameObject PinContainer;

        private UnityAction<string> _onCodeComplete;

        private int _currentPinIndex;

		private PinDisplayerComponent[] _pins;

		private bool _isInit;

		private int _pinLenght;

		public char[] _currentCode;

		private bool _isSelected;

        private ViewComponent _parentView;

		/// <summary>
		/// Each call instantiates pinlenght new displayers under PinContainer and does not remove
		/// displayers from earlier calls.
		/// </summary>
		public void Init(int pinlenght, ViewComponent parentView, UnityEngine.Events.UnityAction<string> OnCodeComplete)
		{
            _onCodeComplete = OnCodeComplete;
			_parentView = parentView;
			_pinLenght = pinlenght;
			_currentPinIndex = 0;
			_currentCode = new char[_pinLenght];
			_pins = new PinDisplayerComponent[_pinLenght];
			for (int i = 0; i < _pinLenght; i++)
			{
				_pins[i] = GUIHelper.Instanciate(PinDisplayerPrefab, PinContainer).GetComponent<PinDisplayerComponent>();
				_pins[i].SetFilled(false);
				// Only the first slot starts highlighted as the one awaiting input.
				_pins[i].SetActive(i == 0);
			}
			_isInit = true;
		}

		private void Update()
		{
			if (!_isInit)
			{
				return;
			}
			// Input is polled every frame, whether or not this control is the selected UI element.
			DealWithPinInput();
			_isSelected = (EventSystem.current.currentSelectedGameObject == base.gameObject);
			// Re-highlights the slot at _currentPinIndex. Once all slots are filled the index
			// equals the length, so no slot is highlighted.
			UpdatePinsSelectionState();
		}

		private void UpdatePinsSelectionState()
		{
			for (int i = 0; i < _pinLenght; i++)
			{
				_pins[i].SetActive(i == _currentPinIndex);
			}
		}

		private void DealWithPinInput()
		{
			// A space means no digit button was released this frame. At most one digit is taken
			// per frame, and key_0 is checked first.
			char charpressed = ' ';
			// GetButtonUp looks up buttons named after the enum members, so the input manager must
			// define buttons with exactly those names, otherwise Unity raises an error.
			if (Input.GetButtonUp(InputEnum.key_0.ToString()))
			{
				charpressed = '0';
			}
			else if (Input.GetButtonUp(InputEnum.key_1.ToString()))
			{
				charpressed = '1';
			}
			else if (Input.GetButtonUp(InputEnum.key_2.ToString()))
			{
				charpressed = '2';
			}
			else if (Input.GetButtonUp(InputEnum.key_3.ToString()))
			{
				charpressed = '3';
			}
			else if (Input.GetButtonUp(InputEnum.key_4.ToString()))
			{
				charpressed = '4';
			}
			else if (Input.GetButtonUp(InputEnum.key_5.ToString()))
			{
				charpressed = '5';
			}
			else if (Input.GetButtonUp(InputEnum.key_6.ToString()))
			{
				charpressed = '6';
			}
			else if (Input.GetButtonUp(InputEnum.key_7.ToString()))
			{
				charpressed = '7';
			}
			else if (Input.GetButtonUp(InputEnum.key_8.ToString()))
			{
				charpressed = '8';
			}
			else if (Input.GetButtonUp(InputEnum.key_9.ToString()))
			{
				charpressed = '9';
			}
			if (charpressed != ' ')
			{
				ReactToPinPress(charpressed);
			}
		}

		public void UpdateOnComplete(UnityEngine.Events.UnityAction<string> onCodeComplete)
		{
			_onCodeComplete = onCodeComplete;
		}

		public void ReceiveDigitalPress(InputEnum keypressed)
		{
			// Any value other than key_0 to key_9 leaves the space, and the press is ignored.
			char charpressed = ' ';
			switch (keypressed)
			{
                case InputEnum.key_0:
                    charpressed = '0';
                    break;
                case InputEnum.key_1:
                    charpressed = '1';
                    break;
                case InputEnum.key_2:
                    charpressed = '2';
                    break;
                case InputEnum.key_3:
                    charpressed = '3';
                    break;
                case InputEnum.key_4:
                    charpressed = '4';
                    break;
                case InputEnum.key_5:
                    charpressed = '5';
                    break;
                case InputEnum.key_6:
                    charpressed = '6';
                    break;
                case InputEnum.key_7:
                    charpressed = '7';
                    break;
                case InputEnum.key_8:
                    charpressed = '8';
                    break;
                case InputEnum.key_9:
                    charpressed = '9';
                    break;
			}
			if (charpressed != ' ')
			{
				ReactToPinPress(charpressed);
			}
		}

		private void ReactToPinPress(char pin)
		{
			// Both input paths report this control and its parent view to NavigationController
			// before the digit is stored.
			NavigationController.Instance.SetCurentlyActive(_parentView, base.gameObject);
			_currentCode[_currentPinIndex] = pin;
			_pins[_currentPinIndex].SetFilled(true);
			// Example with length 4: the fourth digit makes the index 4 and triggers CheckCodeOk.
			// After completion, PinReset must be called before more digits arrive, because the
			// index then equals the array length.
			_currentPinIndex++;
			if (_currentPinIndex >= _pinLenght)
			{
				CheckCodeOk();
			}
		}

		private void CheckCodeOk()
		{
			// The callback fires only once every slot has been written, so the string always has
			// the full PIN length.
			string code = new string(_currentCode);
			if (_onCodeComplete != null)
			{
				_onCodeComplete(code);
			}
		}

		public void PinReset()
		{
            for (int i = 0; i < _pinLenght; i++)
			{
				_pins[i].SetFilled(false);
				_pins[i].SetActive(i == 0);
				// Old digits are overwritten with spaces so a later code cannot carry them over.
				_currentCode[i] = ' ';
			}
			_currentPinIndex = 0;
		}
	}
}
