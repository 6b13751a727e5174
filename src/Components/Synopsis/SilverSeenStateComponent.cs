/*
 * Shows a seen state by converting it to an image path, loading that sprite and putting it on
 * SeenImage; an empty path or a missing sprite leaves the current image unchanged.
 */
using Assets.Scripts.Business;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;

namespace Assets.Scripts.Components.Synopsis
{
    public class SilverSeenStateComponent : SeenStateComponent
    {
        /// <summary>
        /// Must be assigned before a sprite loads, since it is dereferenced then.
        /// </summary>
        public Image SeenImage;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public override void SetSeenState(SeenState state)
        {
            SetSeenStateCoroutine(state);
        }

        public void SetSeenStateCoroutine(SeenState state)
        {
            var imagePath = Converter.GetSynopsisImagePathFromSeenState(state);
            if (!string.IsNullOrEmpty(imagePath))
            {
                var sprite = ZappitiBusiness.Instance.GetSpriteFromResource(imagePath);
                // A failed load keeps the previous sprite instead of clearing it.
                if (sprite != null)
                    SeenImage.sprite = sprite;
            }
        }
    }
}
