/*
 * Draws a mirror reflection under an actor button. At start it attaches its own rectangle to the
 * button's bottom edge and gives it the button's height. Refresh copies the button image's texture
 * and UV rect into a RawImage that uses the mirror material. It passes the material the poster
 * height, the reflection height, a vertical flag, and the theme colour as a tint.
 */
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.ShadersControl
{
    public class ReflectControl : MonoBehaviour
    {
        public RawImage ReflectedImage;
        public ActorButtonComponent ActorButtonComponent;
        private RectTransform _rectTransform;
        private RectTransform _buttonRectTransform;
        private float _height;

        public bool IsReflectingImage { get; set; }
        private void Start()
        {
            // Destroy is deferred to the end of the frame, so the setup below still runs for a
            // theme with no mirror height or colour.
            if (ActorButtonComponent.MenuSettings.MirrorEffectHeight == 0f || string.IsNullOrEmpty(ActorButtonComponent.MenuSettings.MirrorEffectColor))
            {
                Destroy(gameObject);
            }
            _rectTransform = GetComponent<RectTransform>();
            _buttonRectTransform = ActorButtonComponent.gameObject.GetComponent<RectTransform>();
            _height = ActorButtonComponent.MenuSettings.ButtonHeight;
            // The anchors span the bottom edge and the pivot sits at bottom centre. With
            // ButtonHeight 200, the reflection is 200 tall and its bottom is at -198, so it
            // overlaps the button by 2 units.
            _rectTransform.anchorMin = new Vector2(0f, 0f);
            _rectTransform.anchorMax = new Vector2(1f, 0f);
            _rectTransform.pivot = new Vector2(.5f, 0);
            _rectTransform.anchoredPosition = new Vector2(0f, -_height + 2f);
            _rectTransform.sizeDelta = new Vector2(0f, _height);
        }

        private void Update()
        {
        }

        public void Refresh()
        {
            Rect uv = ActorButtonComponent.Image.uvRect;
            ReflectedImage.texture = ActorButtonComponent.Image.texture;
            ReflectedImage.material = ActorButtonComponent.MirrorEffectMaterial;
            ReflectedImage.uvRect = uv;
            // The image now uses the button's MirrorEffectMaterial object, so these SetFloat calls
            // change that material for everything that uses it.
            ReflectedImage.material.SetFloat("posterHeight", ActorButtonComponent.GetHeightWithSpacing());
            ReflectedImage.material.SetFloat("height", ActorButtonComponent.MenuSettings.MirrorEffectHeight);
            ReflectedImage.material.SetFloat("_IsVertical", 1f);
            ReflectedImage.color = ColorExtensionHelper.HexToColor(ActorButtonComponent.MenuSettings.MirrorEffectColor);
            // Marks the material dirty so the canvas rebuilds the graphic with the new parameters.
            ReflectedImage.SetMaterialDirty();
        }
    }
}
