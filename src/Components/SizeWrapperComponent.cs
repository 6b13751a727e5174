/*
 * Each frame, resizes this object's RectTransform to match its first child's width, height or
 * both, as SetWidth and SetHeight choose, keeping the current anchors. When either flag is set,
 * the object needs at least one child.
 */
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class SizeWrapperComponent : MonoBehaviour
    {
        public bool SetWidth;
        public bool SetHeight;

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (SetWidth) {
                ((RectTransform)gameObject.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ((RectTransform)gameObject.transform.GetChild(0)).rect.width);
            }

            if (SetHeight) {
                ((RectTransform)gameObject.transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ((RectTransform)gameObject.transform.GetChild(0)).rect.height);
            }
        }
    }
}
