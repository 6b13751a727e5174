/*
 * Stretches this RectTransform over its parent and insets it by the saved overscan margins
 * whenever the root controller raises its overscan refresh event. Start removes the component when
 * overscan is disabled in Config; otherwise it waits for the root controller to exist before
 * subscribing, and OnDestroy unsubscribes.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.CanvasScalers;
using Assets.Scripts.Controllers;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class OverscanApplicatorComponent : MonoBehaviour
    {
        private IEnumerator Start()
        {
            if (Config.OverscanEnabled == false)
            {
                Destroy(this);
                yield break;
            }

            // The root controller may not exist yet on this object's first frame; waiting avoids
            // subscribing to a null instance.
            yield return new WaitUntil(() => RootController.Instance != null);

            RootController.Instance.OnRefreshOverscan += ApplyOverscan;
        }

        private void ApplyOverscan()
        {
            OverscanConfig overscanConfig = ZappitiBusiness.Instance.Configuration.OverscanConfig;
            if (overscanConfig == null)
            {
                return;
            }

            RectTransform tr = GetComponent<RectTransform>();
            if(tr == null)
            {
                Debug.LogError("Can't apply Overscan on a gameobject without a rect transform");
                return;
            }

            Canvas canvas = GetComponentInParent<Canvas>();
            if(canvas == null)
            {
                Debug.LogError("Auncun canvas trouvé");
                return;
            }

            ScreenDensityCanvasScaler screenDensityCanvasScaler = canvas.GetComponent<ScreenDensityCanvasScaler>();
            float screenScale = 1;
            if (screenDensityCanvasScaler != null)
            {
                // With a density scaler present, the size and position are divided by its zoom factor
                // so margins stay in screen pixels.
                screenScale = ScreenDensityCanvasScaler.CanvasZoomFactor;
            }

            tr.anchorMin = Vector2.zero;
            tr.anchorMax = Vector2.one;
            // With stretch anchors and a centred pivot each edge moves in by its margin: at scale
            // 1, Left 20, Right 10, Top 30, Bottom 0 give position (5, -15) and size change (-30,
            // -30), leaving left and right insets of 20 and 10.
            tr.anchoredPosition = new Vector2(0.5f * overscanConfig.Left - 0.5f * overscanConfig.Right,0.5f * overscanConfig.Bottom -0.5f * overscanConfig.Top) / (screenScale);
            tr.sizeDelta = new Vector2(-overscanConfig.Right - overscanConfig.Left, -overscanConfig.Top - overscanConfig.Bottom) / (screenScale);
        }

        private void OnDestroy()
        {
            if (RootController.Instance != null)
            {
                RootController.Instance.OnRefreshOverscan -= ApplyOverscan;
            }
        }
    }
}
