/*
 * Sets this object's AspectRatioFitter to EnvelopeParent and holds ApplyOverscan, which shifts the
 * RectTransform by the configured top overscan. With Top = 20 it sets anchoredPosition to (0,
 * -20), which also zeroes x. ApplyOverscan returns early when there is no overscan config or no
 * RectTransform, and OnDestroy removes it from the root controller's refresh event.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers.UpdateHelpers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class AspectRatioOverscan : MonoBehaviour
    {

        IEnumerator Start()
        {
            GetComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;
            Destroy(this);

            yield return new WaitUntil(() => RootController.Instance != null);

            RootController.Instance.OnRefreshOverscan += ApplyOverscan;
        }

        void ApplyOverscan()
        {
            OverscanConfig overscanConfig = ZappitiBusiness.Instance.Configuration.OverscanConfig;
            if (overscanConfig == null)
                return;

            RectTransform transformOverscan = GetComponent<RectTransform>();
            if (transformOverscan == null)
                return;

            transformOverscan.anchoredPosition = new Vector2(0, -overscanConfig.Top);
        }

        void OnDestroy()
        {
            RootController.Instance.OnRefreshOverscan -= ApplyOverscan;
        }
    }
}
