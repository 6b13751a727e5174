/*
 * Only Start does work: it sets PlayerText to the translated "Update.UpdateStandalone" text, puts
 * MediaCenterLogo on Logo and resets Logo's tint to opaque white so the sprite shows in its own
 * colours.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Update
{
    public class UpdatePopupComponent : MonoBehaviour
    {
        public Text PlayerText;
        public Image Logo;
        public Sprite MediaCenterLogo;
        public Sprite ExplorerLogo;
        public Button UpdateButton;

        private void Start()
        {
            PlayerText.text = LocalizationComponent.TranslateText("Update.UpdateStandalone");
            this.Logo.sprite = this.MediaCenterLogo;
            this.Logo.color = new Color(1, 1, 1, 1);
        }

        private void Update()
        {

        }
    }
}
