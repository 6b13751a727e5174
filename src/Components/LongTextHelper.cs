/*
 * Keeps a Text that is wider than its parent readable. When its scaled width overflows, it is
 * either parked at a fixed offset or scrolled to the left in a loop, and a material built from
 * ShaderUsed receives fade parameters. When it fits, it is centred and the fade is switched off.
 * Update re-checks overflow every frame, so changes in text length or scale are picked up.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class LongTextHelper : MonoBehaviour
    {
        public Shader ShaderUsed;
        public float Speed = 100f;
        public float FadeOutSize = 150f;
        public bool AnimationActive = false;
        public bool FadeOutActive = true;
        private RectTransform _parentRect;
        private RectTransform _textRectT;
        private float TextRectWidth
        {
            get
            {
                // Multiplied by the local x scale so that a scaled text is measured at its
                // displayed width.
                return _textRectT.rect.width * _textRectT.transform.localScale.x;
            }
        }

        private bool _restart;
        private float _animValue;
        private Material _fadeOutMaterial;


        private void Start()
        {
            _parentRect = transform.parent.GetComponent<RectTransform>();
            _textRectT = GetComponent<RectTransform>();
            _restart = true;
            // Each component gets its own material, so the fade values set below do not affect
            // other texts.
            _fadeOutMaterial = new Material(ShaderUsed);
            var textComponent = GetComponent<Text>();
            if(_fadeOutMaterial != null && textComponent != null)
                textComponent.material = _fadeOutMaterial;
        }

        private void Update()
        {
            if(CheckIfOverflow())
            {
                ApplyFadeOut();
                if(AnimationActive)
                {
                    DoAnimation();
                }
                else
                {
                    // Resetting _restart makes a later switch to animation start from this same
                    // position.
                    _restart = true;
                    // Example: parent 200 wide, text 300 gives x = 50; with centred anchors and
                    // pivots this lines up the text's left edge with the parent's.
                    _textRectT.anchoredPosition = new Vector2(-(_parentRect.rect.width - TextRectWidth) / 2, 0);
                }
            }
            else
            {
                _textRectT.anchoredPosition = Vector2.zero;
                DeactivateFadeOut();
            }
        }

        private void DoAnimation()
        {
            if(_restart)
            {
                _animValue = -(_parentRect.rect.width - TextRectWidth) / 2;
                _restart = false;
            }

            _animValue -= Time.deltaTime * Speed;
            // With the same sizes the text starts at 50 and moves left by Speed units per second;
            // once it falls below -250 its right edge has passed the parent's left edge.
            if(_animValue < -(_parentRect.rect.width - TextRectWidth) / 2 - TextRectWidth)
            {
                // It then jumps to 250, so that with centred pivots its left edge sits on the
                // parent's right edge and it scrolls in again.
                _animValue = (_parentRect.rect.width + TextRectWidth) / 2;
            }

            _textRectT.anchoredPosition = new Vector2(_animValue, 0);
        }

        private void ApplyFadeOut()
        {
            if(FadeOutActive)
            {
                ActivateFadeOut();
            }
            else
            {
                DeactivateFadeOut();
            }
        }

        private void ActivateFadeOut()
        {
            _fadeOutMaterial.SetFloat("_SizeLerp", FadeOutSize);
            var v = new Vector3[4];
            _parentRect.GetWorldCorners(v);
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so v[2].x is
            // the world x of the parent's right edge.
            _fadeOutMaterial.SetFloat("_EndLerp", v[2].x);
        }

        private void DeactivateFadeOut()
        {
            _fadeOutMaterial.SetFloat("_SizeLerp", 0);
        }

        private bool CheckIfOverflow()
        {
            return TextRectWidth > _parentRect.rect.width;
        }
    }
}
