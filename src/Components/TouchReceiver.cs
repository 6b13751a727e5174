/*
 * Exposes touch callbacks that other code assigns, and on initialisation creates a fully
 * transparent "Touch Collider" object through GUIHelper, which serves as the raycast target. The
 * collider's rect is stretched over its parent and kept out of any layout group. HasFocus defaults
 * to asking NavigationController whether ParentView has focus.
 */
using System;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class TouchReceiver : MonoBehaviour
    {
        [CanBeNull] public Action<Touch> OnTouchBegin;
        [CanBeNull] public Action<Touch> OnTouchEnd;
        [CanBeNull] public Action<Touch> OnTouchStationary;
        [CanBeNull] public Action<Touch> onTouchCancelled;
        [CanBeNull] public Action<Touch> OnFingerOut;
        [CanBeNull] public Action<Touch> OnTouchMove;

        public bool StopRaycast;
        public ViewComponent ParentView;

        bool _receiveRaycasts = true;

        public GameObject Collider { get; private set; }
        Image _colliderImage;
        bool _isInit;

        /// <summary>
        /// The default is set in Init only when nothing was assigned first.
        /// </summary>
        public Func<bool> HasFocus;

        void Start()
        {
            Init();
        }

        /// <summary>
        /// _isInit makes repeated calls harmless. It is protected so subclasses can run it from
        /// their own Start, as TouchReceiverButton does.
        /// </summary>
        protected void Init()
        {
            if (_isInit)
            {
                return;
            }

            if (HasFocus == null)
            {
                HasFocus = () => NavigationController.Instance.HasFocus(ParentView);
            }
            Collider = GUIHelper.Instanciate(gameObject);
            Collider.transform.SetAsFirstSibling();
            Collider.name = "Touch Collider";
            _colliderImage = Collider.AddComponent<Image>();
            // Alpha zero keeps the image invisible while it can still receive raycasts.
            _colliderImage.color = new Color(1f, 1f, 1f, 0f);
            // Applies any ReceiveRaycasts call made before Init.
            _colliderImage.raycastTarget = _receiveRaycasts;

            var rectTransform = Collider.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = Vector3.zero;
            // Zero sizeDelta with anchors from 0 to 1 makes the rect exactly fill its parent.
            rectTransform.sizeDelta = Vector2.zero;
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.pivot = new Vector2(0.5f, 0.5f);

            // When this object has a LayoutGroup, the collider is marked ignoreLayout so the group
            // does not position it.
            if (gameObject.GetComponent<LayoutGroup>())
            {
                Collider.AddComponent<LayoutElement>().ignoreLayout = true;
            }

            Collider.tag = "Collider";
            
            _isInit = true;
        }


        /// <summary>
        /// Before Init only the flag is stored; Init applies it to the new image.
        /// </summary>
        public void ReceiveRaycasts(bool enable)
        {
            _receiveRaycasts = enable;
            if (_isInit)
            {
                _colliderImage.raycastTarget = _receiveRaycasts;
            }
        }
    }
}
