/*
 * Crossfades between two Image slots, A and B, so a new picture fades in over the old one. _slot
 * chooses the active slot: 1 means B, and any other value means A. Start sets it to 1 and hides
 * both images. SetImage loads the new sprite into the inactive slot, fades it in, fades out the
 * active one, then flips _slot. The remaining methods apply shared materials and a _Factor shader
 * value to both slots.
 */
using Assets.Scripts.Business;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.Components.Background
{
    public class ImagesSwapperComponent : MonoBehaviour
    {
        [SerializeField]
        bool _notSliced;
        [SerializeField]
        bool _ignoreSpriteNull = false;
        [SerializeField]
        private GraphicSwapperElement _imageElementA;
        [SerializeField]
        private GraphicSwapperElement _imageElementB;
        
        /// <summary>
        /// Zero until Start runs, which still maps to slot A as active.
        /// </summary>
        private int _slot;
        private Coroutine _fadeInCoroutine;
        private Coroutine _fadeOutCoroutine;

        protected GraphicSwapperElement GetActiveGraphicElement
        {
            get 
            {
                if (_slot == 1)
                    return _imageElementB;
                else
                    return _imageElementA;
            }
        }

        protected GraphicSwapperElement GetInactiveGraphicElement
        {
            get
            {
                if (_slot == 1)
                    return _imageElementA;
                else
                    return _imageElementB;
            }
        }

        private void Start()
        {
            // Makes B active, so the first SetImage draws into A.
            _slot = 1;
            if (_imageElementA != null && _imageElementB != null)
            {
                Image elemA = _imageElementA.Picture;
                Image elemB = _imageElementB.Picture;
                // Both slots start fully transparent, so nothing shows until the first fade-in.
                var col = new Color(0, 0, 0, 0);
                elemB.color = col;
                elemA.color = col;
                _imageElementA.Picture.type = _imageElementB.Picture.type = _notSliced ? Image.Type.Simple : Image.Type.Sliced;
            }
        }

        public void SwitchSlot()
        {
            _slot = (_slot == 1) ? 2 : 1;
        }

        public virtual void SetImage(string name, Sprite source)
        {
            var active = GetActiveGraphicElement;
            var target = GetInactiveGraphicElement;

            if (active == null || target == null)
            {
                return;
            }
            // Asking for the picture already shown does nothing, which avoids a fade to the same
            // image.
            if (name == active.Name)
            {
                return;
            }

            target.Name = name;
            target.Picture.sprite = source;
            // Clears any video or quiz material left on this slot from earlier use.
            target.Picture.material = null;

            this.FadeIn(target.Picture);
            this.FadeOut(active.Picture);

            _slot = _slot == 1 ? 2 : 1;
        }

        public virtual void FadeIn(Image target)
        {
            if (target.sprite == null && !_ignoreSpriteNull)
            {
                return;
            }

            // Only one fade-in runs at a time: a new one stops the previous one, leaving that
            // image at whatever alpha it had reached.
            if (_fadeInCoroutine != null)
            {
                StopCoroutine(_fadeInCoroutine);
            }
            _fadeInCoroutine = StartCoroutine(FadeCoroutine(target, 0, 1f));
        }

        public virtual void FadeOut(Image target)
        {
            if (target.sprite == null && !_ignoreSpriteNull)
            {
                return;
            }

            if (_fadeOutCoroutine != null)
            {
                StopCoroutine(_fadeOutCoroutine);
            }
            _fadeOutCoroutine = StartCoroutine(FadeCoroutine(target, 1f, 0f));
        }

        IEnumerator FadeCoroutine(Image target, float alphaStart, float alphaEnd)
        {
            if (target == null)
                yield break;

            // Each fade lasts a quarter second, measured in frame time.
            float duration = 0.25F;
            
            var timer = 0F;
            while (timer < duration)
            {
                timer += Time.deltaTime;
                // The alpha is written after the yield, so the last step sees timer at or past
                // duration; Mathf.Lerp clamps t to 1, so for example a timer of 0.26 gives the
                // full alphaEnd.
                yield return null;
                // The colour is also reset to white, so any tint on the Image is overwritten.
                target.GetComponent<Image>().color = new Color(1, 1, 1, Mathf.Lerp(alphaStart, alphaEnd, timer / duration));
            }
        }

        public void ResetMaterials()
        {
            GraphicSwapperElement active = GetActiveGraphicElement;
            GraphicSwapperElement target = GetInactiveGraphicElement;

            if (active == null || target == null)
                return;

            active.Picture.material = null;
            target.Picture.material = null;
        }

        public void SetQuizzMaterial(string effect)
        {
            // Resources.Load returns null when no material exists at that path, which leaves both
            // slots on the default material.
            var quizzMaterial = Resources.Load<Material>("Materials/Quizz/" + effect);
            GraphicSwapperElement active = GetActiveGraphicElement;
            GraphicSwapperElement target = GetInactiveGraphicElement;

            if (active == null || target == null)
                return;

            active.Picture.material = quizzMaterial;
            active.Picture.color = new Color(1, 1, 1, 1);
            target.Picture.material = quizzMaterial;
            target.Picture.color = new Color(1, 1, 1, 0);
        }

        public void SetFactorEffect(float factor)
        {
            GraphicSwapperElement active = GetActiveGraphicElement;
            GraphicSwapperElement target = GetInactiveGraphicElement;

            if (active == null || target == null)
                return;

            // Both slots get the same value, keeping them in step if a swap happens mid-effect.
            active.Picture.material.SetFloat("_Factor", factor);
            target.Picture.material.SetFloat("_Factor", factor);
        }
    }
}
