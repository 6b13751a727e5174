/*
 * Sizes four edge bars of a canvas to the configured overscan margins. Start disables the canvas,
 * applies the current values, waits until the root controller exists, then subscribes to its
 * overscan refresh event so later changes are reapplied; OnDestroy removes that subscription.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers;
using Assets.Scripts.Components;

public class OverscanBars : MonoBehaviour {

    #region Bars

    [SerializeField]
    private RectTransform _topBar;

    [SerializeField]
    private RectTransform _rightBar;

    [SerializeField]
    private RectTransform _bottomBar;

    [SerializeField]
    private RectTransform _leftBar;

    #endregion

    private IEnumerator Start()
    {
        //
        // Disable Canvas while loading
        gameObject.GetComponent<Canvas>().enabled = false;

        //
        // Init with overscan values
        ApplyOverscan();

        // Checked once per frame, so the subscription is deferred until the controller exists.
        yield return new WaitUntil(() => RootController.Instance != null);

        RootController.Instance.OnRefreshOverscan += ApplyOverscan;
    }

    private void ApplyOverscan()
    {
        OverscanConfig overscan = ZappitiBusiness.Instance.Configuration.OverscanConfig;
        // Without an overscan config the bars keep whatever size they had.
        if (overscan == null)
        {
            return;
        }

        // Top and bottom bars get only a height and side bars only a width, e.g. Top = 20 yields a
        // 20-unit tall strip.
        _topBar.sizeDelta = new Vector2(0, overscan.Top);
        _rightBar.sizeDelta = new Vector2(overscan.Right, 0);
        _bottomBar.sizeDelta = new Vector2(0, overscan.Bottom);
        _leftBar.sizeDelta = new Vector2(overscan.Left, 0);
    }

    private void OnDestroy()
    {
        // The controller may already be gone when this object is destroyed.
        if (RootController.Instance != null)
        {
            RootController.Instance.OnRefreshOverscan -= ApplyOverscan;
        }
    }
}
