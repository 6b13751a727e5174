/*
 * Places this RectTransform at the mouse cursor, anchored to the top-left, and flips its pivot so
 * it stays on screen.
 */
using Assets.Scripts.Components.CanvasScalers;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class SetAnchroredPositionToMouseCoord : MonoBehaviour
    {
        Vector2 _sizeDelta;

        void Start()
        {
        }

        void OnEnable()
        {
        }

        /// <summary>
        /// Meant to run as a coroutine; waits one frame before reading layout, and restores the
        /// first non-zero sizeDelta it saw on every call.
        /// </summary>
        public IEnumerator ResetPosition()
        {
            yield return null;

            RectTransform rectt = transform as RectTransform;

            if (rectt != null)
            {
                if (_sizeDelta == Vector2.zero)
                {
                    _sizeDelta = rectt.sizeDelta;
                }

                // Moves the origin to the top-left with y negative downward: mouse y 1000 on a
                // 1080-pixel screen gives -80.
                Vector2 mousePos = new Vector2(Input.mousePosition.x, -(Screen.height - Input.mousePosition.y));

                rectt.pivot = new Vector2(0, 1);

                // Height times CanvasZoomFactor is the height in screen pixels; if the rect would
                // pass the bottom edge it is pinned there with a bottom pivot so it grows upward.
                if (mousePos.y - (rectt.rect.height * ScreenDensityCanvasScaler.CanvasZoomFactor) < -Screen.height)
                {
                    mousePos.y = -Screen.height;
                    rectt.pivot = new Vector2(rectt.pivot.x, 0);
                }
                if (mousePos.x + (rectt.rect.width * ScreenDensityCanvasScaler.CanvasZoomFactor) > Screen.width)
                {
                    rectt.pivot = new Vector2(1, rectt.pivot.y);
                }

                rectt.anchorMin = new Vector2(0, 1);
                rectt.anchorMax = new Vector2(0, 1);

                // Converts pixels to canvas units.
                mousePos.x = mousePos.x / ScreenDensityCanvasScaler.CanvasZoomFactor;
                mousePos.y = mousePos.y / ScreenDensityCanvasScaler.CanvasZoomFactor;
                rectt.anchoredPosition = mousePos;

                rectt.sizeDelta = _sizeDelta;
            }
        }
    }
}
