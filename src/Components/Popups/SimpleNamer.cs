/*
 * A naming popup with a text field. OK invokes OnSubmit and then destroys the popup, and Cancel
 * only destroys it. WaitForClose lets a coroutine wait until the popup is gone.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Popups
{
	public class SimpleNamer : MonoBehaviour
	{
		public Text Title;

		public Text PlaceHolder;

		public UnityEvent OnSubmit;

		public InputField Input;

		private bool _isDisposed;

		private void Start()
		{
			Input.onValidateInput = InputFieldExtension.ValidateNoNewLine;
		}

		private void Update()
		{
		}

		public void OnOk()
		{
			if (OnSubmit != null)
			{
				OnSubmit.Invoke();
			}
			// Destruction is deferred to the end of the frame, so OnSubmit listeners can still
			// read Input.text.
			Object.Destroy(base.gameObject);
		}

		public void OnCancel()
		{
			Object.Destroy(base.gameObject);
		}

		private void OnDestroy()
		{
			_isDisposed = true;
		}

		public IEnumerator WaitForClose()
		{
			while (!_isDisposed)
			{
				yield return null;
			}
		}
	}
}
