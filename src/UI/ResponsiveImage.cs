/*
 * Scales the Image's RectTransform between its authored size and that size divided by
 * ScreenSpaceFactor, at Start and on each device change.
 */
using Assets.Scripts.Components.CanvasScalers;
using Assets.Scripts.Helpers.ScreenHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    [RequireComponent(typeof(Image))]
    public class ResponsiveImage : ResponsiveBase
    {        

        public void Start ()
        {
            _rectTransform = GetComponent<RectTransform>();
            if(_rectTransform == null)
                return;

            _originalSizeDelta = _rectTransform.sizeDelta;
            Refresh();            
        }

        private RectTransform _rectTransform;
        private Vector2 _originalSizeDelta;

        // Update is called once per frame
        private void Update()
        {
            RefreshIfDeviceChanged();
        }
        
        /// <summary>
        /// Takes the midpoint of the original size and original/ScreenSpaceFactor, so 200x100 with
        /// a factor of 2 becomes 150x75. It works from the size captured in Start, so repeated
        /// calls don't compound.
        /// </summary>
        public override void Refresh()
        {   
           _rectTransform.sizeDelta = Vector2.Lerp(_originalSizeDelta, _originalSizeDelta / ScreenSpaceFactor, 0.5f);
        }
    }
}
