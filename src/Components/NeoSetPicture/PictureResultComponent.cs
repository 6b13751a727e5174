/*
 * Displays one candidate picture in a picker. SetIdentity stores a PictureResult, shows the loader
 * and resets the image to a grey placeholder; SetSprite later fills in the image, fits the aspect
 * ratio and hides the loader. Clicking the button passes the identity's Uri and PictureResultType
 * to Parent.SelectPictureRequest, so Parent and CurrentIdentity must be set before any click. The
 * ZappitiDbOverlay marks results whose source is ZappitiDb.
 */
using System;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components.NeoSetPicture
{
    public class PictureResultComponent : MonoBehaviour
    {
        [SerializeField]
        public Image TargetImage;
        [SerializeField]
        public AspectRatioFitter AspectFitter;
        [SerializeField]
        public Button Button;
        [SerializeField]
        public LayoutElement LayoutElement;
        [SerializeField]
        public PictureResultType PictureResultType;
        [SerializeField]
        public GameObject Loader;

        [SerializeField] public Image ZappitiDbOverlay;

        public PictureResult CurrentIdentity { get; set; }

        public NeoSetPictureComponent Parent { get; set; }

        private void Start()
        {
            Init();
            // The lambda reads CurrentIdentity at click time, so an identity set by a later
            // SetIdentity is the one used.
            Button.onClick.AddListener(() => Parent.SelectPictureRequest(CurrentIdentity.Uri, null, PictureResultType));            
        }

        void Init()
        {
            // With no identity set, the overlay keeps whatever state it had.
            if (CurrentIdentity != null)
            {
                if (CurrentIdentity.PictureSource == ScraperName.ZappitiDb)
                {
                    ZappitiDbOverlay.gameObject.SetActive(true);
                }
                else
                {
                    ZappitiDbOverlay.gameObject.SetActive(false);
                }
            }
            TargetImage.sprite = null;
            // Semi-transparent grey placeholder that stays until SetSprite replaces it.
            TargetImage.color = new Color(0.56f, 0.56f, 0.56f, 0.39f);
        }

        public void SetIdentity(PictureResult pictureResult)
        {
            Loader.SetActive(true);
            CurrentIdentity = pictureResult; 
            Init();
        }

        /// <summary>
        /// Toggles the children rather than this object, so the component itself stays active;
        /// IsActive only records the last value passed in.
        /// </summary>
        public void SetActive(bool enable)
        {
            foreach (Transform t in transform)
            {
                t.gameObject.SetActive(enable);
            }
            IsActive = enable;
        }

        public bool IsActive { get; set; }

        public void SetSprite(Sprite sprite)
        {
            TargetImage.sprite = sprite;
            if (sprite != null && sprite.texture != null)
            {
                // The float cast avoids integer division: a 1920×1080 texture gives 1.777… rather
                // than 1.
                AspectFitter.aspectRatio = sprite.texture.width / (float) sprite.texture.height;
            }
            // The color is reset and the loader hidden even when the sprite is null.
            TargetImage.color = Color.white;
            Loader.SetActive(false);
        }
    }
}
