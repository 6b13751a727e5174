using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.EditMedia
{
    /// <summary>
    /// One option line of the media editor: a custom button with the option's icon and its
    /// "name : value" text.
    /// </summary>
    public class EditMediaOptionButton : CustomButton
    {
        [SerializeField]
        private Image _image;

        private string _logo;
        private bool _isImageSet;

        public void SetImage(string logo)
        {
            _logo = logo;
            _isImageSet = false;
            InitOption();
        }

        /// <summary>
        /// Called each time the option's tab is shown. It loads the icon if it is not shown yet.
        /// The load runs on the root controller, because the buttons of a hidden tab are inactive
        /// and cannot run coroutines.
        /// </summary>
        public void InitOption()
        {
            if (_isImageSet || string.IsNullOrEmpty(_logo))
            {
                return;
            }
            RootController.Instance.StartCoroutine(LoadImage(_logo));
        }

        private IEnumerator LoadImage(string logo)
        {
            Sprite sprite = null;
            yield return ZappitiBusiness.Instance.GetSpriteFromBundle(logo, s => sprite = s);

            // A later SetImage may have replaced the logo while this one was loading.
            if (sprite != null && logo == _logo)
            {
                _image.sprite = sprite;
                _isImageSet = true;
            }
        }
    }
}
