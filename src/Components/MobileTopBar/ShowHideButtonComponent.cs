/*
 * Shows or hides ElementToHide and tracks its state in _isVisible, which starts false, so Start
 * hides the element. OnClick flips the state, Show and Hide force it, and each of them applies the
 * state to the element again.
 */
using UnityEngine;

namespace Assets.Scripts.Components.MobileTopBar
{
    public class ShowHideButtonComponent : MonoBehaviour
    {
        [SerializeField] public GameObject ElementToHide;

        private bool _isVisible;

        // Use this for initialization
        void Start ()
        {
            // If Show ran before Start, _isVisible is already true and the element stays visible.
            ElementToHide.SetActive(_isVisible);
        }
	
        // Update is called once per frame
        void Update () {
		
        }

        public void OnClick()
        {
            _isVisible = !_isVisible;

            ElementToHide.SetActive(_isVisible);
        }

        public void Show()
        {
            if (!_isVisible)
            {
                _isVisible = true;
            }
            ElementToHide.SetActive(_isVisible);
        }

        public void Hide()
        {
            if (_isVisible)
            {
                _isVisible = false; 
            }
            ElementToHide.SetActive(_isVisible);
        }
    }
}
