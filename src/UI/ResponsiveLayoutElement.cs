/*
 * Rescales the sibling LayoutElement's minimum and preferred width and height, moving them from
 * the values read at Start halfway toward those values divided by ScreenSpaceFactor. The new
 * values are reapplied whenever the device changes.
 */
using Assets.Scripts.Components.CanvasScalers;
using Assets.Scripts.Helpers.ScreenHelpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class ResponsiveLayoutElement : ResponsiveBase
    {
        private LayoutElement _layoutElement;

        private float _originalMinWidth;
        private float _originalMinHeight;
        private float _originalPreferredWidth;
        private float _originalPreferredHeight;

        // Use this for initialization
        private void Start()
        {
            // Without a LayoutElement, Start stops before storing or sizing anything.
            _layoutElement = GetComponent<LayoutElement>();
            if (_layoutElement == null)
                return;

            _originalMinWidth = _layoutElement.minWidth;
            _originalMinHeight = _layoutElement.minHeight;
            _originalPreferredWidth = _layoutElement.preferredWidth;
            _originalPreferredHeight = _layoutElement.preferredHeight;
            Refresh();
        }


        /// <summary>
        /// Returns the midpoint of the value and value/ScreenSpaceFactor, so 300 with a factor of
        /// 1.5 gives 250. Working from the stored originals keeps repeated refreshes from
        /// compounding.
        /// </summary>
        private float GetLerpValue(float originalVal)
        {
            return Mathf.Lerp(originalVal, originalVal / ScreenSpaceFactor, 0.5f);
        }

        // Update is called once per frame
        private void Update()
        {
            RefreshIfDeviceChanged();
        }

        public override void Refresh()
        {
            _layoutElement.minWidth = GetLerpValue(_originalMinWidth);
            _layoutElement.minHeight = GetLerpValue(_originalMinHeight);
            _layoutElement.preferredWidth = GetLerpValue(_originalPreferredWidth);
            _layoutElement.preferredHeight = GetLerpValue(_originalPreferredHeight);
        }
    }
}
