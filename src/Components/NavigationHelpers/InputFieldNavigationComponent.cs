/*
 * Lets a view that holds an input field keep focus on Submit and Cancel, and release focus only
 * when editing ends. Start turns off the view's unfocus flags and hooks the field's onEndEdit to
 * FocusOut. If there is no ViewComponent or no child InputField, nothing is changed.
 */
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.NavigationHelpers
{
    public class InputFieldNavigationComponent : MonoBehaviour {

        public ViewComponent _view;
        private InputField _input;

        // Use this for initialization
        void Start () {

            _view = GetComponent<ViewComponent>();
            if (_view != null)
            {
                _view.UnFocusOnCancel = false;
                _view.UnFocusOnSubmit = false;

                _input = GetComponentInChildren<InputField>();
                if (_input != null)
                {
                    _input.onEndEdit.AddListener((string value) => { _view.FocusOut(); });
                }
            }
        }
	
        // Update is called once per frame
        void Update () {
		
        }
    }
}
