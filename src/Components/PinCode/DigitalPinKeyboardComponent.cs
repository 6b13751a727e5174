/*
 * Initialises each on-screen key in array order with rising InputEnum values starting at key_1,
 * using the text of the key's own child Label.
 */
using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.PinCode
{
	public class DigitalPinKeyboardComponent : MonoBehaviour
	{
        public DigitalKeyComponent[] DigitalKeys;

        public System.Action<InputEnum> OnKeyPress;

        private void Start()
        {
            var key = InputEnum.key_1;
            for (var i = 0; i < DigitalKeys.Length; i++)
            {
                // The OnKeyPress delegate is copied into each key here, so it must be set before
                // this Start runs. key++ advances the enum's underlying value by one, so the array
                // order decides which value each key sends.
                DigitalKeys[i].Init(OnKeyPress, key, DigitalKeys[i].transform.Find("Label").GetComponent<Text>().text);
                key++;
            }
        }

		private void Update()
		{
		}
	}
}
