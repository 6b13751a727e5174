/*
 * Shows a sprite in an Image, matches the fitter to the texture's aspect ratio and makes the group
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.RenvetecExplorer
{
    public class ThumbnailComponent : MonoBehaviour
    {
        public AspectRatioFitter AspectRatioFitter;
        public Image Picture;
        public CanvasGroup MyCanvasGroup;

        public void SetPicture(Sprite sprite)
        {
            // A null sprite leaves the previous picture and alpha unchanged.
            if (sprite == null)
            {
                return;
            }

            // The float cast avoids integer division: 1920 by 1080 gives about 1.78, not 1.
            AspectRatioFitter.aspectRatio = (float)sprite.texture.width / sprite.texture.height;
            Picture.sprite = sprite;
            MyCanvasGroup.alpha = 1f;
        }
    }
}
