/*
 * Collects an email address, passes it to the parent share view's share request on submit, then
 * destroys the enclosing popup.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Settings
{
    public class AddShareMobileComponent : MonoBehaviour
    {
        public ShareViewComponent parent;
        public PopupNoScrollViewComponent parentPopup;
        public InputField emailInput;

        public void Start()
        {

        }

        public void OnSubmit()
        {
            parent.MakeShareRequestCoroutine(emailInput.text);
            parentPopup.Destroy();
        }
    }
}
